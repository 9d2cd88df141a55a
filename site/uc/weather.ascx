<%@ Control Language="C#" AutoEventWireup="true" CodeFile="weather.ascx.cs" Inherits="uc_weather" %>
<div class="weather">天气</div>

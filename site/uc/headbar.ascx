<%@ Control Language="C#" AutoEventWireup="true" Src="headbar.ascx.cs" Inherits="uc_headbar" %>
<div class="headbar"><%= topusername %></div>

<%@ Page Language="C#" AutoEventWireup="false" Src="login.aspx.cs" Inherits="counter.login" %>

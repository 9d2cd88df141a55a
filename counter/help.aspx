<%@ Page Language="C#" AutoEventWireup="false" Src="help.aspx.cs" Inherits="counter.help" %>
<html>
<head><meta charset="utf-8" /><title>帮助</title></head>
<body>
<p id="error"><%= Server.HtmlEncode(error) %></p>
<asp:Label ID="msg" runat="server" />
</body>
</html>

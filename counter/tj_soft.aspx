<%@ Page Language="C#" AutoEventWireup="false" Src="tj_soft.aspx.cs" Inherits="counter.tj_soft" %>
<html>
<head><meta charset="utf-8" /><title>客户端软件统计</title></head>
<body>
<p>浏览器</p>
<table>
<tr height="101"><td align="right" valign="top"><%= show_soft_data(0) %><asp:Label ID="lbhigh1" runat="server" /><br /><asp:Label ID="lbhigh2" runat="server" /><br /><asp:Label ID="lbhigh3" runat="server" /><br /><asp:Label ID="lbhigh4" runat="server" /></td><td width="10"></td><%= show_soft_data(1) %></tr>
<tr><td align="right">0</td><td width="10"></td><%= show_soft_data(2) %></tr>
</table>
<p>操作系统</p>
<table>
<tr height="101"><td align="right" valign="top"><%= show_os_data(0) %><asp:Label ID="lbhigh5" runat="server" /><br /><asp:Label ID="lbhigh6" runat="server" /><br /><asp:Label ID="lbhigh7" runat="server" /><br /><asp:Label ID="lbhigh8" runat="server" /></td><td width="10"></td><%= show_os_data(1) %></tr>
<tr><td align="right">0</td><td width="10"></td><%= show_os_data(2) %></tr>
</table>
<p>屏幕宽度</p>
<table>
<%= show_width_data() %>
</table>
</body>
</html>

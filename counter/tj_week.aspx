<%@ Page Language="C#" AutoEventWireup="false" Src="tj_week.aspx.cs" Inherits="counter.tj_week" %>
<html>
<head><meta charset="utf-8" /><title>周统计</title></head>
<body>
<p>最近7天</p>
<table>
<tr height="101"><td align="right" valign="top"><%= show_week_data(0) %><asp:Label ID="lbhigh1" runat="server" /><br /><asp:Label ID="lbhigh2" runat="server" /><br /><asp:Label ID="lbhigh3" runat="server" /><br /><asp:Label ID="lbhigh4" runat="server" /></td><td width="10"></td><%= show_week_data(1) %></tr>
</table>
<p>按星期</p>
<table>
<tr height="101"><td align="right" valign="top"><%= show_week_data(2) %><asp:Label ID="lbhigh5" runat="server" /><br /><asp:Label ID="lbhigh6" runat="server" /><br /><asp:Label ID="lbhigh7" runat="server" /><br /><asp:Label ID="lbhigh8" runat="server" /></td><td width="10"></td><%= show_week_data(3) %></tr>
</table>
</body>
</html>

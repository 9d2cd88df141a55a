<%@ Page Language="C#" AutoEventWireup="false" Src="tj_month.aspx.cs" Inherits="counter.tj_month" %>
<html>
<head><meta charset="utf-8" /><title>月统计</title></head>
<body>
<p>最近12个月</p>
<table>
<tr height="101"><td align="right" valign="top"><%= show_month_data(0) %><asp:Label ID="lbhigh1" runat="server" /><br /><asp:Label ID="lbhigh2" runat="server" /><br /><asp:Label ID="lbhigh3" runat="server" /><br /><asp:Label ID="lbhigh4" runat="server" /></td><td width="10"></td><%= show_month_data(1) %></tr>
</table>
<p>全部按月</p>
<table>
<tr height="101"><td align="right" valign="top"><%= show_month_data(2) %><asp:Label ID="lbhigh5" runat="server" /><br /><asp:Label ID="lbhigh6" runat="server" /><br /><asp:Label ID="lbhigh7" runat="server" /><br /><asp:Label ID="lbhigh8" runat="server" /></td><td width="10"></td><%= show_month_data(3) %></tr>
</table>
<p>按年</p>
<table>
<%= show_month_data(4) %>
</table>
</body>
</html>

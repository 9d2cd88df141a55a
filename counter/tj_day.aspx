<%@ Page Language="C#" AutoEventWireup="false" Src="tj_day.aspx.cs" Inherits="counter.tj_day" %>
<html>
<head><meta charset="utf-8" /><title>日统计</title></head>
<body>
<p>最近31天</p>
<table>
<tr height="101"><td align="right" valign="top"><%= show_day_data(0) %><asp:Label ID="lbhigh1" runat="server" /><br /><asp:Label ID="lbhigh2" runat="server" /><br /><asp:Label ID="lbhigh3" runat="server" /><br /><asp:Label ID="lbhigh4" runat="server" /></td><td width="10"></td><%= show_day_data(1) %></tr>
</table>
<p>每月各日</p>
<table>
<tr height="101"><td align="right" valign="top"><%= show_day_data(2) %><asp:Label ID="lbhigh5" runat="server" /><br /><asp:Label ID="lbhigh6" runat="server" /><br /><asp:Label ID="lbhigh7" runat="server" /><br /><asp:Label ID="lbhigh8" runat="server" /></td><td width="10"></td><%= show_day_data(3) %></tr>
</table>
</body>
</html>

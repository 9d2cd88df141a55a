<%@ Page Language="C#" AutoEventWireup="false" Src="tj_ip.aspx.cs" Inherits="counter.tj_ip" %>
<html>
<head><meta charset="utf-8" /><title>IP统计</title></head>
<body>
<table>
<%= show_ip_data() %>
</table>
</body>
</html>

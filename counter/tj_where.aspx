<%@ Page Language="C#" AutoEventWireup="false" Src="tj_where.aspx.cs" Inherits="counter.tj_where" %>
<html>
<head><meta charset="utf-8" /><title>地区统计</title></head>
<body>
<table>
<%= show_where_data() %>
</table>
</body>
</html>

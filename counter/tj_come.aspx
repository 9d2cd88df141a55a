<%@ Page Language="C#" AutoEventWireup="false" Src="tj_come.aspx.cs" Inherits="counter.tj_come" %>
<html>
<head><meta charset="utf-8" /><title>来路统计</title></head>
<body>
<table>
<%= show_come_data() %>
</table>
</body>
</html>

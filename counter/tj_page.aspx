<%@ Page Language="C#" AutoEventWireup="false" Src="tj_page.aspx.cs" Inherits="counter.tj_page" %>
<html>
<head><meta charset="utf-8" /><title>被访网页统计</title></head>
<body>
<table>
<%= show_page_data() %>
</table>
</body>
</html>

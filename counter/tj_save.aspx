<%@ Page Language="C#" AutoEventWireup="false" Src="tj_save.aspx.cs" Inherits="counter.tj_save" %>
<html>
<head><meta charset="utf-8" /><title>保存检索条件</title></head>
<body>
<%= save_search() %>
</body>
</html>

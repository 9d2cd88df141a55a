<%@ Page Language="C#" AutoEventWireup="true" CodeFile="menucode.aspx.cs" Inherits="admin_menucode" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>栏目模板代码</title></head>
<body>
    <div><%= codetext %></div>
</body>
</html>

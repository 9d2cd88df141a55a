<%@ Page Language="C#" AutoEventWireup="true" Src="index.aspx.cs" Inherits="melrivia_admin_index" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>网站后台</title></head>
<body>
    <h1>网站后台</h1>
    <ul>
        <li><a href="left.aspx">栏目菜单</a></li>
        <li><a href="webmenu.aspx">栏目管理</a></li>
        <li><a href="showcar.aspx">栏目列表</a></li>
        <li><a href="message.aspx">留言管理</a></li>
    </ul>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Src="left.aspx.cs" Inherits="admin_left" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>栏目菜单</title></head>
<body>
    <form id="form1" runat="server">
        <ul>
            <asp:Repeater ID="reWebMenu" runat="server">
                <ItemTemplate>
                    <li><%# Eval("title") %>
                        <a href="showcar.aspx?pid=<%# Eval("id") %>">子栏目</a>
                        <a href="newsadd.aspx?pid=<%# Eval("id") %>">添加新闻</a>
                        <a href="productadd.aspx?pid=<%# Eval("id") %>">添加产品</a>
                        <a href="productuse.aspx?pid=<%# Eval("id") %>">产品列表</a></li>
                </ItemTemplate>
            </asp:Repeater>
        </ul>
    </form>
</body>
</html>

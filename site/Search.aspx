<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Search.aspx.cs" Inherits="_Search" %>
<%@ Register TagPrefix="uc" TagName="top" Src="~/uc/top.ascx" %>
<%@ Register TagPrefix="uc" TagName="footer" Src="~/uc/footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>搜索 - <%= allTitle %></title>
    <meta name="keywords" content="<%= allKeyword %>" />
    <meta name="description" content="<%= allContent %>" />
</head>
<body>
    <form id="form1" runat="server">
    <uc:top ID="top" runat="server" />
    <h1>搜索：<%= Server.HtmlEncode(txt) %></h1>
    <ul class="news">
        <asp:Repeater ID="ReNews" runat="server">
            <ItemTemplate>
                <li><a href="newsview<%# Eval("parent_id") %>_<%# Eval("id") %>.html"><%# Eval("title") %></a> <span><%# Eval("addtime") %></span></li>
            </ItemTemplate>
        </asp:Repeater>
    </ul>
    <ul class="product">
        <asp:Repeater ID="ReProduct" runat="server">
            <ItemTemplate>
                <li><a href="productview<%# Eval("parent_id") %>_<%# Eval("id") %>.html"><%# Eval("title") %></a></li>
            </ItemTemplate>
        </asp:Repeater>
    </ul>
    <uc:footer ID="footer" runat="server" />
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Src="mindex.aspx.cs" Inherits="_mIndex" %>
<%@ Register TagPrefix="uc" TagName="mfooter" Src="~/uc/mfooter.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <meta name="viewport" content="width=device-width, initial-scale=1" />
    <title><%= title %> - <%= allTitle %></title>
    <meta name="keywords" content="<%= allKeyword %>" />
    <meta name="description" content="<%= allContent %>" />
</head>
<body>
    <h1><%= title %></h1>
    <asp:Repeater ID="RepeaterCompany" runat="server">
        <ItemTemplate>
            <h2><a href="mabout.aspx?id=<%# Eval("id") %>"><%# Eval("title") %></a></h2>
            <p><%# GetNewContent(Eval("content").ToString()) %></p>
        </ItemTemplate>
    </asp:Repeater>
    <ul>
        <asp:Repeater ID="ReNews" runat="server">
            <ItemTemplate>
                <li><a href="mnewsview.aspx?id=<%# Eval("id") %>"><%# Eval("title") %></a> <span><%# Eval("addtime") %></span></li>
            </ItemTemplate>
        </asp:Repeater>
    </ul>
    <uc:mfooter ID="footer" runat="server" />
</body>
</html>

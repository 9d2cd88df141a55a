<%@ Page Language="C#" AutoEventWireup="true" CodeFile="mnews.aspx.cs" Inherits="_mNews" %>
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
    <form id="form1" runat="server">
    <h1><%= title %></h1>
    <ul>
        <asp:Repeater ID="RepeaterNlist" runat="server">
            <ItemTemplate>
                <li><a href="mnewsview.aspx?id=<%# Eval("id") %>"><%# Eval("title") %></a> <span><%# Eval("addtime") %></span></li>
            </ItemTemplate>
        </asp:Repeater>
    </ul>
    <webdiyer:AspNetPager ID="AspNetPager1" runat="server" OnPageChanging="AspNetPager1_PageChanging" />
    </form>
</body>
</html>

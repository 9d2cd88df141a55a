<%@ Page Language="C#" AutoEventWireup="true" Src="mnewsview.aspx.cs" Inherits="_mNewsView" %>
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
    <p class="date"><%= addtime %></p>
    <%= newsviewimg %>
    <div class="content"><asp:Literal ID="Literal1" runat="server" /></div>
</body>
</html>

<%@ Control Language="C#" AutoEventWireup="true" CodeFile="news_left.ascx.cs" Inherits="uc_news_left" %>
<ul>
    <asp:Repeater ID="Repeater31" runat="server">
        <ItemTemplate><li class="<%# getCss(Eval("id").ToString()) %>"><a href="?type=<%# Eval("id") %>"><%# Eval("title") %></a></li></ItemTemplate>
    </asp:Repeater>
</ul>

<%@ Control Language="C#" AutoEventWireup="true" CodeFile="case_left.ascx.cs" Inherits="uc_case_left" %>
<ul>
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><li class="<%# getCss(Eval("id").ToString()) %>"><a href="?type=<%# Eval("id") %>"><%# Eval("title") %></a></li></ItemTemplate>
    </asp:Repeater>
</ul>

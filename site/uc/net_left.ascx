<%@ Control Language="C#" AutoEventWireup="true" Src="net_left.ascx.cs" Inherits="uc_net_left" %>
<ul>
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><li class="<%# getCss(Eval("id").ToString()) %>"><a href="?id=<%# Eval("id") %>"><%# Eval("title") %></a></li></ItemTemplate>
    </asp:Repeater>
</ul>

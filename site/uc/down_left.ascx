<%@ Control Language="C#" AutoEventWireup="true" Src="down_left.ascx.cs" Inherits="uc_down_left" %>
<ul>
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><li class="<%# getCss(Eval("id").ToString()) %>"><a href="?type=<%# Eval("id") %>"><%# Eval("title") %></a></li></ItemTemplate>
    </asp:Repeater>
</ul>

<%@ Control Language="C#" AutoEventWireup="true" Inherits="uc_top" %>
<div class="top">
    <p><%= topusername %></p>
    <ul>
        <asp:Repeater ID="reAType_top" runat="server">
            <ItemTemplate><li><a href="mabout.aspx?id=<%# Eval("id") %>"><%# Eval("title") %></a></li></ItemTemplate>
        </asp:Repeater>
    </ul>
    <ul>
        <asp:Repeater ID="reSType_top" runat="server">
            <ItemTemplate><li><a href="mabout.aspx?id=<%# Eval("id") %>"><%# Eval("title") %></a></li></ItemTemplate>
        </asp:Repeater>
    </ul>
    <ul>
        <asp:Repeater ID="reCaseType_top" runat="server">
            <ItemTemplate><li><%# Eval("title") %></li></ItemTemplate>
        </asp:Repeater>
    </ul>
</div>

<%@ Control Language="C#" AutoEventWireup="true" CodeFile="sms_left.ascx.cs" Inherits="uc_sms_left" %>
<ul>
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><li class="<%# getCss(Eval("id").ToString()) %>"><a href="?id=<%# Eval("id") %>"><%# Eval("title") %></a></li></ItemTemplate>
    </asp:Repeater>
</ul>

<%@ Control Language="C#" AutoEventWireup="true" Src="left.ascx.cs" Inherits="uc_left" %>
<asp:SqlDataSource ID="SqlDataSourceTP" runat="server" ConnectionString="<%$ ConnectionStrings:connection %>"
    SelectCommand="select * from ProductType where parent_id=0 order by id asc" />
<asp:Repeater ID="RepeaterTP" runat="server" DataSourceID="SqlDataSourceTP" OnItemDataBound="RepeaterTP_DataBinding">
    <ItemTemplate>
        <h3><asp:Label ID="L" runat="server" Text='<%# Eval("id") %>' Visible="false" /><%# Eval("title") %></h3>
        <ul>
            <asp:Repeater ID="RepeaterTP_1" runat="server">
                <ItemTemplate><li><a href="?id=<%# Eval("id") %>"><%# Eval("title") %></a></li></ItemTemplate>
            </asp:Repeater>
        </ul>
    </ItemTemplate>
</asp:Repeater>
<asp:Repeater ID="RepeaterTP2" runat="server" DataSourceID="SqlDataSourceTP" OnItemDataBound="RepeaterTP2_DataBinding">
    <ItemTemplate>
        <h3><asp:Label ID="L" runat="server" Text='<%# Eval("id") %>' Visible="false" /><%# Eval("title") %></h3>
        <ul>
            <asp:Repeater ID="RepeaterTP2_1" runat="server">
                <ItemTemplate><li><a href="?id=<%# Eval("id") %>"><%# Eval("title") %></a></li></ItemTemplate>
            </asp:Repeater>
        </ul>
    </ItemTemplate>
</asp:Repeater>

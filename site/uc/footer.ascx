<%@ Control Language="C#" AutoEventWireup="true" Inherits="uc_footer" %>
<div class="footer">
    <ul>
        <asp:Repeater ID="RepeaterTPF" runat="server">
            <ItemTemplate><li><%# Eval("title") %></li></ItemTemplate>
        </asp:Repeater>
    </ul>
    <p><asp:Label ID="lblkeybottom" runat="server" /></p>
    <p>Copyright &copy; <%= GetCopyDate() %> <%= allTitle %></p>
</div>

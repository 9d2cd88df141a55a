<%@ Page Language="C#" AutoEventWireup="true" Src="showcar.aspx.cs" Inherits="admin_showcar" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>栏目列表</title></head>
<body>
    <form id="Form1" runat="server">
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" DataKeyNames="id"
            OnRowDeleting="GridView1_RowDeleting" OnRowEditing="GridView1_RowEditing">
            <Columns>
                <asp:BoundField DataField="id" HeaderText="编号" ReadOnly="true" />
                <asp:BoundField DataField="title" HeaderText="名称" ReadOnly="true" />
                <asp:BoundField DataField="type" HeaderText="类型" ReadOnly="true" />
                <asp:BoundField DataField="p_value" HeaderText="排序" ReadOnly="true" />
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:LinkButton ID="lbEdit" runat="server" CommandName="Edit" Text="编辑" />
                        <asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="删除" />
                    </ItemTemplate>
                    <EditItemTemplate>
                        <a href="webmenu.aspx?ids=<%# Eval("id") %>&amp;parent=<%# Eval("parent_id") %>">到栏目管理修改</a>
                    </EditItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <webdiyer:AspNetPager ID="AspNetPager1" runat="server" OnPageChanging="AspNetPager1_PageChanging" />
    </form>
</body>
</html>

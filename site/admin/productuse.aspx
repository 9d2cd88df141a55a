<%@ Page Language="C#" AutoEventWireup="true" CodeFile="productuse.aspx.cs" Inherits="admin_productuse" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>产品列表</title></head>
<body>
    <form id="form1" runat="server">
        <asp:DropDownList ID="DropDownList1" runat="server" />
        <asp:TextBox ID="TextBox1" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="搜索" OnClick="Button1_Click" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" DataKeyNames="id"
            OnSelectedIndexChanging="GridView1_SelectedIndexChanging" OnRowDeleting="GridView1_RowDeleting">
            <Columns>
                <asp:BoundField DataField="id" HeaderText="编号" />
                <asp:BoundField DataField="number" HeaderText="型号" />
                <asp:BoundField DataField="title" HeaderText="名称" />
                <asp:TemplateField HeaderText="栏目"><ItemTemplate><%# types(Eval("type").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="addtime" HeaderText="日期" />
                <asp:CommandField ShowSelectButton="true" SelectText="编辑" ShowDeleteButton="true" DeleteText="删除" />
            </Columns>
        </asp:GridView>
        <webdiyer:AspNetPager ID="AspNetPager1" runat="server" OnPageChanging="AspNetPager1_PageChanging" />
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" CodeFile="message.aspx.cs" Inherits="melrivia_admin_messages" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>留言管理</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="Label1" runat="server" Text="暂无留言" Visible="false" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" DataKeyNames="id" OnRowDeleting="GridView1_RowDeleting">
            <Columns>
                <asp:BoundField DataField="UserName" HeaderText="姓名" />
                <asp:BoundField DataField="Company" HeaderText="单位" />
                <asp:BoundField DataField="Mobile" HeaderText="电话" />
                <asp:BoundField DataField="Email" HeaderText="邮箱" />
                <asp:BoundField DataField="AddTime" HeaderText="时间" />
                <asp:TemplateField HeaderText="审核">
                    <ItemTemplate><a href="message.aspx?rid=<%# Eval("id") %>&amp;rs=<%# Eval("Review") %>"><%# Eval("Review").ToString() == "1" ? "已审核" : "未审核" %></a></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField>
                    <ItemTemplate><a href="message.aspx?ids=<%# Eval("id") %>">查看</a></ItemTemplate>
                </asp:TemplateField>
                <asp:CommandField ShowDeleteButton="true" DeleteText="删除" />
            </Columns>
        </asp:GridView>
        <webdiyer:AspNetPager ID="AspNetPager1" runat="server" OnPageChanging="AspNetPager1_PageChanging" />
        <asp:Panel ID="Panel1" runat="server" Visible="false">
            姓名：<asp:Label ID="Label2" runat="server" /><br />
            电话：<asp:Label ID="Label3" runat="server" /><br />
            邮箱：<asp:Label ID="Label4" runat="server" /><br />
            单位：<asp:Label ID="Label5" runat="server" /><br />
            时间：<asp:Label ID="Label6" runat="server" /><br />
            内容：<asp:Literal ID="Literal1" runat="server" /><br />
            回复：<asp:TextBox ID="txtReview" runat="server" TextMode="MultiLine" /><br />
            <asp:Button ID="Button1" runat="server" Text="回复" OnClick="Button1_Click" />
        </asp:Panel>
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" CodeFile="webmenu.aspx.cs" Inherits="admin_product_type" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>栏目管理</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Panel ID="Panel1" runat="server">
            <h3>添加顶级栏目</h3>
            名称：<asp:TextBox ID="TextBox1" runat="server" /><br />
            类型：<asp:RadioButtonList ID="rbMenuType" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Value="about" Selected="True">单页</asp:ListItem>
                <asp:ListItem Value="news">新闻</asp:ListItem>
                <asp:ListItem Value="product">产品</asp:ListItem>
            </asp:RadioButtonList>
            跳转页面：<asp:TextBox ID="otherpage" runat="server" /><br />
            排序：<asp:TextBox ID="p_value" runat="server" /><br />
            <asp:Button ID="Button5" runat="server" Text="添加" OnClick="Button5_Click" />
        </asp:Panel>
        <asp:Panel ID="Panel2" runat="server" Visible="false">
            上级栏目：<asp:DropDownList ID="drop" runat="server" /><br />
            名称：<asp:TextBox ID="title" runat="server" /><br />
            显示：<asp:RadioButtonList ID="rblShow" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Value="1" Selected="True">显示</asp:ListItem>
                <asp:ListItem Value="0">隐藏</asp:ListItem>
            </asp:RadioButtonList>
            类型：<asp:RadioButtonList ID="rbType" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Value="about" Selected="True">单页</asp:ListItem>
                <asp:ListItem Value="news">新闻</asp:ListItem>
                <asp:ListItem Value="product">产品</asp:ListItem>
            </asp:RadioButtonList>
            <asp:CheckBox ID="cbOther" runat="server" Text="跳转其他页面" AutoPostBack="true" OnCheckedChanged="cbOther_CheckedChanged" /><br />
            <asp:Panel ID="pnOther" runat="server" Visible="false">
                列表页：<asp:TextBox ID="otherpages" runat="server" /><br />
                <asp:Label ID="viewtxt" runat="server" Text="详情页：" /><asp:TextBox ID="otherview" runat="server" /><br />
            </asp:Panel>
            排序：<asp:TextBox ID="p_values" runat="server" /><br />
            <asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" />
            <asp:Button ID="Button2" runat="server" Text="修改" OnClick="Button2_Click" Visible="false" />
        </asp:Panel>
        <div><asp:Literal ID="Literal1" runat="server" /></div>
        <ul>
            <asp:Repeater ID="reMenuClass" runat="server" OnItemDataBound="reMenuClass_ItemDataBind">
                <ItemTemplate>
                    <li><asp:HiddenField ID="hidMenuId" runat="server" Value='<%# Eval("id") %>' /><%# Eval("title") %>
                        <a href="webmenu.aspx?id=<%# Eval("id") %>">添加子栏目</a>
                        <a href="webmenu.aspx?ids=<%# Eval("id") %>&amp;parent=<%# Eval("parent_id") %>">编辑</a>
                        <a href="webmenu.aspx?type=<%# Eval("id") %>">删除</a>
                        <a href="menucode.aspx?id=<%# Eval("id") %>">代码</a>
                        <ul>
                            <asp:Repeater ID="reSecondClass" runat="server" OnItemDataBound="reSecondClass_ItemDataBind">
                                <ItemTemplate>
                                    <li><asp:HiddenField ID="hidSecondId" runat="server" Value='<%# Eval("id") %>' /><%# Eval("title") %>
                                        <a href="webmenu.aspx?id=<%# Eval("id") %>">添加子栏目</a>
                                        <a href="webmenu.aspx?ids=<%# Eval("id") %>&amp;parent=<%# Eval("parent_id") %>">编辑</a>
                                        <a href="webmenu.aspx?type=<%# Eval("id") %>">删除</a>
                                        <a href="menucode.aspx?id=<%# Eval("id") %>">代码</a>
                                        <ul>
                                            <asp:Repeater ID="reThreeClass" runat="server">
                                                <ItemTemplate>
                                                    <li><%# Eval("title") %>
                                                        <a href="webmenu.aspx?ids=<%# Eval("id") %>&amp;parent=<%# Eval("parent_id") %>">编辑</a>
                                                        <a href="webmenu.aspx?type=<%# Eval("id") %>">删除</a>
                                                        <a href="menucode.aspx?id=<%# Eval("id") %>">代码</a></li>
                                                </ItemTemplate>
                                            </asp:Repeater>
                                        </ul></li>
                                </ItemTemplate>
                            </asp:Repeater>
                        </ul></li>
                </ItemTemplate>
            </asp:Repeater>
        </ul>
    </form>
</body>
</html>

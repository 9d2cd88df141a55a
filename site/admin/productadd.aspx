<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" CodeFile="productadd.aspx.cs" Inherits="admin_addbook" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>产品</title></head>
<body>
    <form id="form1" runat="server">
        栏目：<asp:DropDownList ID="DropDownList1" runat="server" /><br />
        名称：<asp:TextBox ID="title" runat="server" /><br />
        图片：<asp:TextBox ID="txtProImg" runat="server" />
        <asp:FileUpload ID="FileUpload1" runat="server" />
        <asp:Button ID="UpImg" runat="server" Text="上传" OnClick="UpImg_Click" /><br />
        简介：<asp:TextBox ID="info" runat="server" TextMode="MultiLine" /><br />
        内容：<textarea id="content1" runat="server"></textarea><br />
        日期：<asp:TextBox ID="times" runat="server" /><br />
        <asp:CheckBox ID="CheckBox1" runat="server" Text="推荐" /><br />
        <asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" />
        <asp:Button ID="Button2" runat="server" Text="修改" OnClick="Button2_Click" Visible="false" />
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Src="newsadd.aspx.cs" Inherits="melrivia_admin_addactive" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>新闻</title></head>
<body>
    <form id="Form1" runat="server">
        栏目：<asp:DropDownList ID="DropDownList1" runat="server" /><br />
        标题：<asp:TextBox ID="Textbox1" runat="server" /><br />
        图片：<asp:TextBox ID="txtProImg" runat="server" />
        <asp:FileUpload ID="FileUpload1" runat="server" />
        <asp:Button ID="UpImg" runat="server" Text="上传" OnClick="UpImg_Click" /><br />
        内容：<textarea id="content1" runat="server"></textarea><br />
        <asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" />
        <asp:Button ID="Button2" runat="server" Text="修改" OnClick="Button2_Click" Visible="false" />
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" CodeFile="login.aspx.cs" Inherits="admin_login" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>后台登录</title></head>
<body>
    <form id="form1" runat="server">
        用户名：<asp:TextBox ID="username" runat="server" /><br />
        密码：<asp:TextBox ID="password" runat="server" TextMode="Password" /><br />
        <asp:Button ID="Button1" runat="server" Text="登录" OnClick="Button1_Click" />
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Src="mmessage.aspx.cs" Inherits="_mMessage" %>
<%@ Register TagPrefix="uc" TagName="mfooter" Src="~/uc/mfooter.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <meta name="viewport" content="width=device-width, initial-scale=1" />
    <title><%= title %> - <%= allTitle %></title>
    <meta name="keywords" content="<%= allKeyword %>" />
    <meta name="description" content="<%= allContent %>" />
</head>
<body>
    <form id="form1" runat="server">
    <h1><%= title %></h1>
    <p><%= MessageText %></p>
    <p>单位名称：<asp:TextBox ID="TBcompany" runat="server" /></p>
    <p>姓名：<asp:TextBox ID="TBusername" runat="server" /></p>
    <p>手机：<asp:TextBox ID="TBmobile" runat="server" /></p>
    <p>邮箱：<asp:TextBox ID="TBemail" runat="server" /></p>
    <p><%= ContentText %>：<asp:TextBox ID="TBcontent" runat="server" TextMode="MultiLine" /></p>
    <p>验证码：<asp:TextBox ID="TBsafecode" runat="server" /> <img src="checkcode.aspx" alt="验证码" /></p>
    <p><asp:ImageButton ID="ImageButton1" runat="server" AlternateText="提交" OnClick="ImageButton1_Click" />
       <asp:ImageButton ID="ImageButton2" runat="server" AlternateText="重填" OnClientClick="this.form.reset();return false;" /></p>
    </form>
    <uc:mfooter ID="footer" runat="server" />
</body>
</html>

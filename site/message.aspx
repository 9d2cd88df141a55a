<%@ Page Language="C#" AutoEventWireup="true" Inherits="_Message" %>
<%@ Register TagPrefix="uc" TagName="top" Src="~/uc/top.ascx" %>
<%@ Register TagPrefix="uc" TagName="footer" Src="~/uc/footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>在线留言 - <%= allTitle %></title>
    <meta name="keywords" content="<%= allKeyword %>" />
    <meta name="description" content="<%= allContent %>" />
</head>
<body>
    <form id="form1" runat="server">
    <uc:top ID="top" runat="server" />
    <p><asp:TextBox ID="key" runat="server" /> <asp:ImageButton ID="searh_btn" runat="server" AlternateText="搜索" OnClick="searh_btn_Click" /></p>
    <ul class="left">
        <asp:Repeater ID="RepeaterAleft" runat="server">
            <ItemTemplate>
                <li><a href="mabout.aspx?id=<%# Eval("id") %>"><%# Eval("title") %></a></li>
            </ItemTemplate>
        </asp:Repeater>
    </ul>
    <ul class="news">
        <asp:Repeater ID="ReNews" runat="server">
            <ItemTemplate>
                <li><a href="newsview<%# Eval("parent_id") %>_<%# Eval("id") %>.html"><%# Eval("title") %></a> <span><%# Eval("addtime") %></span></li>
            </ItemTemplate>
        </asp:Repeater>
    </ul>
    <h1>在线留言</h1>
    <p><%= MessageText %></p>
    <asp:Literal ID="Literal1" runat="server" />
    <p><asp:Label ID="lblCompany" runat="server" Text="单位名称" />：<asp:TextBox ID="TBcompany" runat="server" /></p>
    <p>姓名：<asp:TextBox ID="TBusername" runat="server" /></p>
    <p>手机：<asp:TextBox ID="TBmobile" runat="server" /></p>
    <p>邮箱：<asp:TextBox ID="TBemail" runat="server" /></p>
    <p><%= ContentText %>：<asp:TextBox ID="TBcontent" runat="server" TextMode="MultiLine" /></p>
    <p>验证码：<asp:TextBox ID="TBsafecode" runat="server" /> <img src="checkcode.aspx" alt="验证码" /></p>
    <p><asp:ImageButton ID="ImageButton1" runat="server" AlternateText="提交" OnClick="ImageButton1_Click" />
       <asp:ImageButton ID="ImageButton2" runat="server" AlternateText="重填" OnClientClick="this.form.reset();return false;" /></p>
    <uc:footer ID="footer" runat="server" />
    </form>
</body>
</html>

<%@ Page Language="C#" %>
<%@ Register TagPrefix="uc" TagName="sms_left" Src="~/uc/sms_left.ascx" %>
<%@ Register TagPrefix="uc" TagName="case_left" Src="~/uc/case_left.ascx" %>
<%@ Register TagPrefix="uc" TagName="toplogin" Src="~/uc/toplogin.ascx" %>
<%@ Register TagPrefix="uc" TagName="news_left" Src="~/uc/news_left.ascx" %>
<%@ Register TagPrefix="uc" TagName="weather" Src="~/uc/weather.ascx" %>
<script runat="server">
    //Src= 的控件类编译在另一个程序集里，Mono 编译本页时引用不到（CS0012），所以这几个用 LoadControl 放入
    protected void Page_Load(object sender, EventArgs e)
    {
        headbar.Controls.Add(LoadControl("~/uc/headbar.ascx"));
        left.Controls.Add(LoadControl("~/uc/left.ascx"));
        net_left.Controls.Add(LoadControl("~/uc/net_left.ascx"));
        planar_left.Controls.Add(LoadControl("~/uc/planar_left.ascx"));
        down_left.Controls.Add(LoadControl("~/uc/down_left.ascx"));
    }
</script>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>用户控件示例</title>
</head>
<body>
    <!-- 没有页面引用的用户控件，各放一次；?id= 高亮产品，?type= 高亮分类 -->
    <div id="headbar"><asp:PlaceHolder ID="headbar" runat="server" /></div>
    <div id="toplogin"><uc:toplogin ID="toplogin" runat="server" /></div>
    <div id="weather"><uc:weather ID="weather" runat="server" /></div>
    <div id="left"><asp:PlaceHolder ID="left" runat="server" /></div>
    <div id="sms_left"><uc:sms_left ID="sms_left" runat="server" /></div>
    <div id="net_left"><asp:PlaceHolder ID="net_left" runat="server" /></div>
    <div id="planar_left"><asp:PlaceHolder ID="planar_left" runat="server" /></div>
    <div id="down_left"><asp:PlaceHolder ID="down_left" runat="server" /></div>
    <div id="case_left"><uc:case_left ID="case_left" runat="server" /></div>
    <div id="news_left"><uc:news_left ID="news_left" runat="server" /></div>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="false" Src="tj_del.aspx.cs" Inherits="counter.tj_del" %>
<html>
<head><meta charset="utf-8" /><title>删除检索条件</title></head>
<body>
<form id="delform" runat="server">
<asp:Panel ID="dodel" runat="server">
<p>确实要删除下面这条检索条件吗？</p>
<p>条件名称 <asp:Label ID="delname" runat="server" /></p>
<p>检索条件 <asp:Label ID="delwherestr" runat="server" /></p>
<p>查询项目 <asp:Label ID="delouttype" runat="server" /></p>
<p>说　　明 <asp:Label ID="delcontent" runat="server" /></p>
<input type="hidden" id="delid" runat="server" />
<input type="hidden" id="isok" runat="server" value="1" />
<input type="submit" value="确定删除" />
</asp:Panel>
<asp:Panel ID="delok" runat="server">
<p>已经删除。<a href="tj_search.aspx">返回</a></p>
</asp:Panel>
</form>
</body>
</html>

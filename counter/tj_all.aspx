<%@ Page Language="C#" AutoEventWireup="false" Src="tj_all.aspx.cs" Inherits="counter.tj_all" %>
<html>
<head><meta charset="utf-8" /><title>详细记录</title></head>
<body>
<form id="Form1" runat="server">
<input type="hidden" name="wherestr" value="<%= Server.HtmlEncode(strwherestr) %>" />
<asp:DataGrid ID="show_all" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowCustomPaging="true" PagerStyle-Visible="false" OnItemDataBound="DataGrid_ItemDataBound">
<Columns>
<asp:BoundColumn DataField="vtime" HeaderText="时间" />
<asp:BoundColumn DataField="vwhere" HeaderText="地区" />
<asp:BoundColumn DataField="vOS" HeaderText="操作系统" />
<asp:BoundColumn DataField="vsoft" HeaderText="浏览器" />
<asp:BoundColumn DataField="vwidth" HeaderText="屏幕" />
<asp:BoundColumn DataField="vcome" HeaderText="来路" />
<asp:BoundColumn DataField="vpage" Visible="false" />
<asp:BoundColumn DataField="vip" Visible="false" />
<asp:BoundColumn DataField="vwheref" Visible="false" />
</Columns>
</asp:DataGrid>
<p>第 <%= intcurrentpage + 1 %> 页，共 <%= intpagecount %> 页
<asp:LinkButton ID="thefirst" runat="server" Text="首页" OnClick="FirstPage_Click" />
<asp:LinkButton ID="theprev" runat="server" Text="上一页" OnClick="PrevPage_Click" />
<asp:LinkButton ID="thenext" runat="server" Text="下一页" OnClick="NextPage_Click" />
<asp:LinkButton ID="thelast" runat="server" Text="尾页" OnClick="LastPage_Click" />
转到 <asp:DropDownList ID="pagegoto" runat="server" AutoPostBack="true" OnSelectedIndexChanged="PageGo_Click" /> 页</p>
</form>
</body>
</html>

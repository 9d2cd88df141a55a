<%@ Page Language="C#" AutoEventWireup="false" Src="tj_search.aspx.cs" Inherits="counter.tj_search" %>
<html>
<head><meta charset="utf-8" /><title>自定义统计</title></head>
<body>
<p><asp:Label ID="showtitle" runat="server" /></p>
<form id="tj_search_form" runat="server">
<asp:Panel ID="search_form_panel" runat="server" Visible="false">
<table>
<tr><td>起始日期</td><td><asp:DropDownList ID="onyear" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem>2004</asp:ListItem><asp:ListItem>2005</asp:ListItem><asp:ListItem>2006</asp:ListItem><asp:ListItem>2007</asp:ListItem><asp:ListItem>2008</asp:ListItem><asp:ListItem>2009</asp:ListItem><asp:ListItem>2010</asp:ListItem><asp:ListItem>2011</asp:ListItem><asp:ListItem>2012</asp:ListItem><asp:ListItem>2013</asp:ListItem><asp:ListItem>2014</asp:ListItem><asp:ListItem>2015</asp:ListItem><asp:ListItem>2016</asp:ListItem><asp:ListItem>2017</asp:ListItem><asp:ListItem>2018</asp:ListItem><asp:ListItem>2019</asp:ListItem><asp:ListItem>2020</asp:ListItem><asp:ListItem>2021</asp:ListItem><asp:ListItem>2022</asp:ListItem><asp:ListItem>2023</asp:ListItem><asp:ListItem>2024</asp:ListItem><asp:ListItem>2025</asp:ListItem><asp:ListItem>2026</asp:ListItem><asp:ListItem>2027</asp:ListItem><asp:ListItem>2028</asp:ListItem><asp:ListItem>2029</asp:ListItem><asp:ListItem>2030</asp:ListItem></asp:DropDownList>年 <asp:DropDownList ID="onmonth" runat="server"><asp:ListItem Value="" Text="" /></asp:DropDownList>月 <asp:DropDownList ID="onday" runat="server"><asp:ListItem Value="" Text="" /></asp:DropDownList>日</td></tr>
<tr><td>截止日期</td><td><asp:DropDownList ID="offyear" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem>2004</asp:ListItem><asp:ListItem>2005</asp:ListItem><asp:ListItem>2006</asp:ListItem><asp:ListItem>2007</asp:ListItem><asp:ListItem>2008</asp:ListItem><asp:ListItem>2009</asp:ListItem><asp:ListItem>2010</asp:ListItem><asp:ListItem>2011</asp:ListItem><asp:ListItem>2012</asp:ListItem><asp:ListItem>2013</asp:ListItem><asp:ListItem>2014</asp:ListItem><asp:ListItem>2015</asp:ListItem><asp:ListItem>2016</asp:ListItem><asp:ListItem>2017</asp:ListItem><asp:ListItem>2018</asp:ListItem><asp:ListItem>2019</asp:ListItem><asp:ListItem>2020</asp:ListItem><asp:ListItem>2021</asp:ListItem><asp:ListItem>2022</asp:ListItem><asp:ListItem>2023</asp:ListItem><asp:ListItem>2024</asp:ListItem><asp:ListItem>2025</asp:ListItem><asp:ListItem>2026</asp:ListItem><asp:ListItem>2027</asp:ListItem><asp:ListItem>2028</asp:ListItem><asp:ListItem>2029</asp:ListItem><asp:ListItem>2030</asp:ListItem></asp:DropDownList>年 <asp:DropDownList ID="offmonth" runat="server"><asp:ListItem Value="" Text="" /></asp:DropDownList>月 <asp:DropDownList ID="offday" runat="server"><asp:ListItem Value="" Text="" /></asp:DropDownList>日</td></tr>
<tr><td>IP地址</td><td><asp:TextBox ID="vip" runat="server" /></td></tr>
<tr><td>来自地区</td><td><asp:TextBox ID="vwhere" runat="server" /></td></tr>
<tr><td>操作系统</td><td><asp:DropDownList ID="vOS1" runat="server"><asp:ListItem Value="" Text="" /></asp:DropDownList> <asp:TextBox ID="vOS2" runat="server" /></td></tr>
<tr><td>浏览器</td><td><asp:DropDownList ID="vsoft1" runat="server"><asp:ListItem Value="" Text="" /></asp:DropDownList> <asp:TextBox ID="vsoft2" runat="server" /></td></tr>
<tr><td>来自</td><td><asp:TextBox ID="vcome" runat="server" /></td></tr>
<tr><td>被访网页</td><td><asp:TextBox ID="vpage" runat="server" /></td></tr>
<tr><td>输出类型</td><td><asp:CheckBoxList ID="outtype" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal">
<asp:ListItem>小时</asp:ListItem><asp:ListItem>日</asp:ListItem><asp:ListItem>星期</asp:ListItem><asp:ListItem>月</asp:ListItem>
<asp:ListItem>地区</asp:ListItem><asp:ListItem>来路</asp:ListItem><asp:ListItem>网页</asp:ListItem><asp:ListItem>IP</asp:ListItem>
<asp:ListItem>浏览器</asp:ListItem><asp:ListItem>操作系统</asp:ListItem><asp:ListItem>屏幕</asp:ListItem><asp:ListItem>详细</asp:ListItem>
</asp:CheckBoxList></td></tr>
</table>
<asp:Button ID="searchsub" runat="server" Text="开始统计" /> <asp:HyperLink ID="seehelp" runat="server" NavigateUrl="help.aspx?id=001" Text="帮助" />
</asp:Panel>
</form>
<% if (strouttype != "") { string outs = "," + strouttype + ","; %>
<%= outs.IndexOf(",小时,") >= 0 ? StatHeng("24小时统计", 15, "vhour", 24, "时", strwherestr) : "" %>
<%= outs.IndexOf(",日,") >= 0 ? StatHeng("日统计", 15, "vday", 32, "日", strwherestr) : "" %>
<%= outs.IndexOf(",星期,") >= 0 ? StatHeng("星期统计", 15, "vweek", 7, "", strwherestr) : "" %>
<%= outs.IndexOf(",月,") >= 0 ? StatHeng("月统计", 20, "vmonth", 13, "月", strwherestr) : "" %>
<%= outs.IndexOf(",地区,") >= 0 ? StatShu("地区统计", 220, "vwhere", strwherestr, false) : "" %>
<%= outs.IndexOf(",来路,") >= 0 ? StatShu("来路统计", 220, "vcome", strwherestr, true) : "" %>
<%= outs.IndexOf(",网页,") >= 0 ? StatShu("被访网页统计", 220, "vpage", strwherestr, true) : "" %>
<%= outs.IndexOf(",IP,") >= 0 ? StatShu("IP统计", 220, "vip", strwherestr, false) : "" %>
<%= outs.IndexOf(",浏览器,") >= 0 ? StatHeng("浏览器统计", 45, "vsoft", 7, "", strwherestr) : "" %>
<%= outs.IndexOf(",操作系统,") >= 0 ? StatHeng("操作系统统计", 45, "vOS", 8, "", strwherestr) : "" %>
<%= outs.IndexOf(",屏幕,") >= 0 ? StatShu("屏幕宽度统计", 220, "vwidth", strwherestr, false) : "" %>
<form action="tj_save.aspx" method="post">
<p>保存本次检索条件：名称 <input name="wherename" /> 说明 <input name="content" />
<input type="radio" name="overwrite" value="0" checked="checked" /> 同名时提问 <input type="radio" name="overwrite" value="1" /> 同名时覆盖
<input type="hidden" name="wherestr" value="<%= Server.HtmlEncode(strwherestr) %>" />
<input type="hidden" name="outtype" value="<%= Server.HtmlEncode(strouttype) %>" />
<input type="submit" value="保存" /></p>
</form>
<% } %>
<% show_search_save(); %>
</body>
</html>

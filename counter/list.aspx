<%@ Page Language="C#" AutoEventWireup="false" Src="list.aspx.cs" Inherits="counter.list" %>
<html>
<head><meta charset="utf-8" /><title>统计报告</title></head>
<body>
<ul id="reports">
<li><a href="main.aspx" target="main">总体数据</a></li>
<li><a href="tj_hour.aspx" target="main">24小时统计</a></li>
<li><a href="tj_day.aspx" target="main">日统计</a></li>
<li><a href="tj_week.aspx" target="main">周统计</a></li>
<li><a href="tj_month.aspx" target="main">月统计</a></li>
<li><a href="tj_come.aspx" target="main">来路统计</a></li>
<li><a href="tj_page.aspx" target="main">被访网页</a></li>
<li><a href="tj_ip.aspx" target="main">IP统计</a></li>
<li><a href="tj_where.aspx" target="main">地区统计</a></li>
<li><a href="tj_soft.aspx" target="main">客户端软件</a></li>
<li><a href="tj_all.aspx" target="main">详细记录</a></li>
<li><a href="tj_search.aspx" target="main">自定义统计</a></li>
<li><a href="help.aspx?id=" target="main">帮助</a></li>
</ul>
<ul id="saved">
<% checkmyset(); for (int i = 0; i < dv1.Count; i++) { %>
<li><form action="tj_search.aspx" method="post" target="main">
<input type="hidden" name="wherename" value="<%= Server.HtmlEncode(dv1[i].Row["name"].ToString()) %>" />
<input type="hidden" name="content" value="<%= Server.HtmlEncode(dv1[i].Row["content"].ToString()) %>" />
<input type="hidden" name="wherestr" value="<%= Server.HtmlEncode(dv1[i].Row["wherestr"].ToString()) %>" />
<input type="hidden" name="outtype" value="<%= Server.HtmlEncode(dv1[i].Row["outtype"].ToString()) %>" />
<input type="submit" value="<%= Server.HtmlEncode(dv1[i].Row["name"].ToString()) %>" /></form></li>
<% } %>
</ul>
<% if (Session["master"].ToString() == "master") { %>
<a href="logout.aspx" target="_top">退出管理</a>
<% } else { %>
<form action="login.aspx" method="post" target="_top">
用户名 <input name="logname" /> 密码 <input name="logpsw" type="password" />
<input type="submit" value="登录" />
</form>
<% } %>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="false" Src="main.cs" Inherits="counter.main" %>
<html>
<head><meta charset="utf-8" /><title>总体数据</title></head>
<body>
<table id="overview">
<tr><td>总访问量</td><td id="vtotal"><%= intvtotal %></td></tr>
<tr><td>开始统计</td><td id="vfirst"><%= strvfirst %></td></tr>
<tr><td>当前在线</td><td id="vonline"><%= intvonline %></td></tr>
<tr><td>今日访问</td><td id="vtoday"><%= intvtoday %></td></tr>
<tr><td>昨日访问</td><td id="vyesterday"><%= intvyesterday %></td></tr>
<tr><td>今年访问</td><td id="vthisyear"><%= intvthisyear %></td></tr>
<tr><td>本月访问</td><td id="vthismonth"><%= intvthismonth %></td></tr>
<tr><td>统计天数</td><td id="vdays"><%= dblvdays %></td></tr>
<tr><td>平均日访问</td><td id="vdayavg"><%= dblvdayavg %></td></tr>
<tr><td>预计今日</td><td id="vguess"><%= intvguess %></td></tr>
<tr><td>老用户访问</td><td id="vuser"><%= intvuser %></td></tr>
<tr><td>最高日访问</td><td id="vhigh"><%= inthigh %></td></tr>
<tr><td>最高日期</td><td id="vhightime"><%= strhightime %></td></tr>
</table>
</body>
</html>

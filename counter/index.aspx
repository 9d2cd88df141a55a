<%@ Page Language="C#" AutoEventWireup="false" Src="mycounter/index.aspx.cs" Inherits="mycounter.myindex" %>
<html>
<head><meta charset="utf-8" /><title>访问统计</title></head>
<body>
<asp:Label ID="test" runat="server" />
<iframe name="list" src="list.aspx" width="200" height="600"></iframe>
<iframe name="main" src="main.aspx" width="600" height="600"></iframe>
</body>
</html>

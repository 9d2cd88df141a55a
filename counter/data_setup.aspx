<%@ Page Language="C#" AutoEventWireup="false" Src="data_setup.aspx.cs" Inherits="counter.data_setup" %>
<html>
<head><meta charset="utf-8" /><title>建立数据表</title></head>
<body>
<form id="setupform" runat="server">
<asp:Panel ID="startsetup" runat="server">
<p>将建立统计系统的数据表（已有的表将被删除）。</p>
<asp:Button ID="setupbutton" runat="server" Text="开始建立" />
</asp:Panel>
<asp:Panel ID="setupprocess" runat="server">
<p>数据表已经建立。</p>
</asp:Panel>
</form>
</body>
</html>

<%@ Page Language="C#" Inherits="wxservice" %>
<form id="form1" runat="server"></form>

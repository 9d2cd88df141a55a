<%@ Control Language="C#" AutoEventWireup="true" CodeFile="toplogin.ascx.cs" Inherits="uc_toplogin" %>
<asp:Panel ID="panelLogin" runat="server">登录</asp:Panel>
<asp:Panel ID="panelName" runat="server">欢迎您，<%= topusername %></asp:Panel>

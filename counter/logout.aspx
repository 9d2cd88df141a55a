<%@ Page Language="C#" AutoEventWireup="false" Src="logout.aspx.cs" Inherits="counter.logout" %>

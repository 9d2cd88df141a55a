<%@ Page Language="C#" AutoEventWireup="true" Src="checkcode.aspx.cs" Inherits="_CheckCode" %>

<%@ Page Language="C#" AutoEventWireup="true" CodeFile="news.aspx.cs" Inherits="_News" %><%= htmlcontent %>

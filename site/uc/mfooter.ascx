<%@ Control Language="C#" AutoEventWireup="true" Inherits="uc_mfooter" %>
<div class="footer">Copyright &copy; <%= GetCopyDate() %> <%= allTitle %></div>

<%@ Page Language="C#" Inherits="wxservice" %>

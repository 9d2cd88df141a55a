<%@ Application Language="C#" Src="~/Global.asax.cs" Inherits="counter.Global" %>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Common.Msg" %>
<html><head><title><%= t %></title></head><body>
<form id="form1" runat="server">
<h3><%= t %></h3>
<p><%= msg %></p>
<a href="<%= TargetUrl %>">继续</a>
</form>
</body></html>

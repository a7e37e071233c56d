<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Tools._5__92to5__93" %>
<html><body><form id="form1" runat="server"><input type="submit" value="升级" /></form></body></html>

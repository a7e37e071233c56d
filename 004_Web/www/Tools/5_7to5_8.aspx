<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Tools._5__7to5__8" %>
<html><body><form id="form1" runat="server"><input type="submit" value="升级" /></form></body></html>

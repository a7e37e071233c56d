<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Tools._20140704_TO_20140707" %>
<html><body><form id="form1" runat="server"><input type="submit" value="升级" /></form></body></html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.changepwd" %>
<form id="form1" runat="server"></form>

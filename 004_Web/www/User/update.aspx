<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.update" %>
<form id="form1" runat="server"></form>

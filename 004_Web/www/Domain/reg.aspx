<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Domain.reg" %>
<form id="form1" runat="server"></form>

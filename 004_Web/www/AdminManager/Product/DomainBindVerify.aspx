<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/AdminManager/Global.master" Inherits="Web.AdminManager.Product.DomainBindVerify" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table><%= VerifyList %></table>
</asp:Content>

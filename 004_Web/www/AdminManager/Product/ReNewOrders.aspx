<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/AdminManager/Global.master" Inherits="Web.AdminManager.Product.ReNewOrders" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false">
<table><%= OrderListString %></table><%= PagerString %>
</div>
<div id="UI_Edit" runat="server" visible="false">
<% if (mor != null) foreach (System.Data.DataRow r in mor) { %><%= r["OrderSN"] %> <%= r["BuyTime"] %> <%= r["AddDate"] %> <%= r["Success"] %> <%= r["Msg"] %><% } %>
<input name="Success"> <input name="SuccessDate"> <input type="submit" value="处理">
</div>
</asp:Content>

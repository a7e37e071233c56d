<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/AdminManager/Global.master" Inherits="Web.AdminManager.Product.Orders" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false">
<a href="Orders.aspx?action=add">添加域名</a>
<table><tr><%= TheadString %></tr><%= ShowList %><tr><td id="Pager" runat="server"></td></tr></table>
</div>
<div id="UI_Edit" runat="server" visible="false">
<%= mo.SN %> <%= mo.OrderName %>
<input name="startdate" value="<%= mo.BuyDate %>">
<input name="isdate" value="<%= mo.CanUpdate.ToString().ToLower() %>">
<input name="enddate" value="<%= mo.EndDate %>">
<input name="username" value="">
<input type="submit" value="保存">
</div>
<div id="UI_AddDomainUser" runat="server" visible="false">
<input name="domain"> <input name="username"> <input name="APIType"> <input name="startdate"> <input name="enddate"> <input name="sn">
<input type="submit" value="添加">
</div>
</asp:Content>

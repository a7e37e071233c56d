<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/AdminManager/Global.master" Inherits="Web.AdminManager.Product.DomainInto" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false">
<table><% foreach (System.Data.DataRow r in intoList) { %><tr><td><%= r["DomainName"] %></td><td><%= r["IntoState"] %></td><td><%= r["AddTime"] %></td><td><a href="?Action=Info&id=<%= r["id"] %>">详细</a></td></tr><% } %>
<tr><td id="Pager" runat="server"></td></tr></table>
</div>
<div id="UI_Edit" runat="server" visible="false">
<% foreach (System.Data.DataRow r in IntoDomain) { %><%= r["DomainName"] %> <%= r["IntoState"] %> <%= r["Remark"] %><% } %>
<input name="IntoState"> <input name="Remark"> <input type="submit" value="保存">
</div>
</asp:Content>

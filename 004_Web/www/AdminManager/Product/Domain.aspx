<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/AdminManager/Global.master" Inherits="Web.AdminManager.Product.Domain" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false">
<a href="?Action=Add">添加域名</a>
<table><%= ShowList %></table>
<input type="submit" value="更新顺序">
</div>
<div id="UI_Edit" runat="server" visible="false">
<input name="ProductName" value="<%= mdl.ProductName %>"> <input name="DomainRoot" value="<%= mdl.DomainRoot %>"> <input name="DomainType" value="<%= mdl.DomainType %>">
<input name="TitleColor" value="<%= mdl.TitleColor %>"> <input name="DisAgent" value="<%= mdl.DisAgent %>"> <input name="DefaultCheck" value="<%= mdl.DefaultCheck %>">
<%= PriceHTML %>
<input type="submit" value="保存">
</div>
<div id="UI_Info" runat="server" visible="false">
<%= DomainUser[0]["Domain"] %><%= DomainUser[0]["DomainRoot"] %> <%= DomainUser[0]["State"] %> <%= DomainUser[0]["APIBackStr"] %>
<input type="submit" name="Method" value="pass">
<input name="State"> <input type="submit" name="Method" value="reject">
</div>
</asp:Content>

<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/AdminManager/Global.master" Inherits="Web.AdminManager.Product.OrderDetil" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<%= mo.SN %> <%= mo.OrderName %> <%= ct %>
<table><% foreach (System.Data.DataColumn c in OrderInfo[0].Table.Columns) { %><tr><td><%= c.ColumnName %></td><td><%= OrderInfo[0][c] %></td></tr><% } %></table>
<input name="OKDate"> <input name="IpNum"> <input name="Box"> <input name="BW"> <input name="CPT"> <input name="CPU"> <input name="DDR"> <input name="Flow"> <input name="Ips"> <input name="Memo"> <input name="PTR"> <input name="SATA"> <input name="State"> <input name="CPUNum"> <input name="system">
<input type="submit" value="保存">
</asp:Content>

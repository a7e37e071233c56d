<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/AdminManager/Global.master" Inherits="Web.AdminManager.Product.OrderDetil" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<%= mo.SN %> <%= mo.OrderName %> <%= ct %>
<table><% foreach (System.Data.DataColumn c in OrderInfo[0].Table.Columns) { %><tr><td><%= c.ColumnName %></td><td><%= OrderInfo[0][c] %></td></tr><% } %></table>
<% foreach (string f in new[] { "OKDate", "IpNum", "Box", "BW", "CPT", "CPU", "DDR", "Flow", "Ips", "Memo", "PTR", "SATA", "State", "CPUNum", "system" }) { %><%= f %> <input name="<%= f %>" value="<%: OrderInfo[0].Table.Columns.Contains(f) ? OrderInfo[0][f] : "" %>"> <% } %>
<input type="submit" value="保存">
</asp:Content>

<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Shop.Default" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false"><a href="?Action=add">添加</a><table><%= ShowList %></table></div>
<div id="UI_Edit" runat="server" visible="false">名称 <input name="ModelName" value="<%= mst.TempName %>"> 按时间 <input name="GivesID" value="<%= mst.IsDatePro %>">
<ul><%= ProAttrHTMLString %></ul><ul><%= UserAttrHTMLString %></ul><input type="submit" value="保存"></div>
</asp:Content>

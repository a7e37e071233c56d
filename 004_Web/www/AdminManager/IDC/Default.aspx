<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.IDC.Default" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false"><a href="?action=add">添加机房</a><table><%= ShowList %></table><input type="submit" value="保存排序"></div>
<div id="UI_Edit" runat="server" visible="false">名称 <input name="HomeName" value="<%= mish.HomeName %>"> 网络 <input name="NetType" value="<%= mish.NetType %>"> 介绍 <input name="HomeInfo" value="<%= mish.HomeInfo %>"> 备注 <input name="Memo" value="<%= mish.Memo %>"> <input type="submit" value="保存"></div>
</asp:Content>

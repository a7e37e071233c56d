<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Servers.DefaultExTemp" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false"><a href="?action=add">添加</a><table><%= ShowList %></table></div>
<div id="UI_Edit" runat="server" visible="false">ExName <input name="ExName" value="<%= mdet.ExName %>"> ExInfo <input name="ExInfo" value="<%= mdet.ExInfo %>"> ExFloder <input name="ExFloder" value="<%= mdet.ExFloder %>"> <input type="submit" value="保存"></div>
</asp:Content>

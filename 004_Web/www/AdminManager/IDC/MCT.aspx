<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.IDC.MCT" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false"><a href="?action=add">添加</a><table><%= ShowList %></table></div>
<div id="UI_Edit" runat="server" visible="false">MCTName <input name="MCTName" value="<%= mim.MCTName %>"> MCTType <input name="MCTType" value="<%= mim.MCTType %>"> Power <input name="Power" value="<%= mim.Power %>"> Memo <input name="Memo" value="<%= mim.Memo %>"> <input type="submit" value="保存"></div>
</asp:Content>

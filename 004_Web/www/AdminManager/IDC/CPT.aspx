<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.IDC.CPT" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false"><a href="?Action=Add">添加</a><table><%= ShowList %></table></div>
<div id="UI_Edit" runat="server" visible="false">CPTName <input name="CPTName" value="<%= mic.CPTName %>"> NetCard <input name="NetCard" value="<%= mic.NetCard %>"> CardNum <input name="CardNum" value="<%= mic.CardNum %>"> Memo <input name="Memo" value="<%= mic.Memo %>"> <input type="submit" value="保存"></div>
</asp:Content>

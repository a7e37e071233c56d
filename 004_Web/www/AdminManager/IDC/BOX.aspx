<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.IDC.BOX" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false"><a href="?Action=Add">添加</a><table><%= ShowList %></table></div>
<div id="UI_Eidt" runat="server" visible="false">BoxName <input name="BoxName" value="<%= mib.BoxName %>"> Power <input name="Power" value="<%= mib.Power %>"> Memo <input name="Memo" value="<%= mib.Memo %>"> <input type="submit" value="保存"></div>
</asp:Content>

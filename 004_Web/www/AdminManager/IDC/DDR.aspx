<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.IDC.DDR" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false"><a href="?Action=Add">添加</a><table><%= ShowList %></table></div>
<div id="UI_Edit" runat="server" visible="false">DDRName <input name="DDRName" value="<%= mid.DDRName %>"> DDRType <input name="DDRType" value="<%= mid.DDRType %>"> rongliang <input name="rongliang" value="<%= mid.rongliang %>"> zhupin <input name="zhupin" value="<%= mid.zhupin %>"> Memo <input name="Memo" value="<%= mid.Memo %>"> <input type="submit" value="保存"></div>
</asp:Content>

<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Finance.List" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<input name="UserName" value="<%= sUserName %>"> <input name="sType" value="<%= sType %>"> <input name="StartTime"> <input name="EndTime"> <input type="submit" value="搜索">
<ul><%= tList %></ul>
<table><tr><td id="Pager" runat="server"></td></tr></table>
</asp:Content>

<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Setting.Success" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="ui_Edit" runat="server" visible="false">ClassId <input name="ClassId" value="<%: ms.ClassId %>" /> Info <input name="Info" value="<%: ms.Info %>" /> SiteName <input name="SiteName" value="<%: ms.SiteName %>" /> SiteUrl <input name="SiteUrl" value="<%: ms.SiteUrl %>" /> <input type="submit" value="提交" /></div>
<div id="ui_List" runat="server" visible="false"></div>
<div><%= ShowList %></div>
<div><%= Action %></div>
<div><%= AgentUserId %></div>
<table><tr><td id="Pager" runat="server"></td></tr></table>
</asp:Content>

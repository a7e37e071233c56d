<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Setting.Article" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="ui_Edit" runat="server" visible="false">SName <input name="SName" value="<%: ma.SName %>" /> TitleColor <input name="TitleColor" value="<%: ma.TitleColor %>" /> Title <input name="Title" value="<%: ma.Title %>" /> ClassId <input name="ClassId" value="<%: ma.ClassId %>" /> ArtContent <input name="ArtContent" value="<%: ma.ArtContent %>" /> Keyword <input name="Keyword" /> <input type="submit" value="提交" /></div>
<div id="UI_List" runat="server" visible="false"></div>
<div><%= ShowList %></div>
<div><%= Action %></div>
<div><%= AgentUserId %></div>
<div><%= ClassId %></div>
<table><tr><td id="Pager" runat="server"></td></tr></table>
</asp:Content>

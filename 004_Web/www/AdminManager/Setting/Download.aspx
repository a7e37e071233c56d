<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Setting.Download" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="ui_Edit" runat="server" visible="false">DownloadName <input name="DownloadName" value="<%: md.DownloadName %>" /> DownInfo <input name="DownInfo" value="<%: md.DownInfo %>" /> FileUrl <input name="FileUrl" value="<%: md.FileUrl %>" /> TitleColor <input name="TitleColor" value="<%: md.TitleColor %>" /> <input type="submit" value="提交" /></div>
<div id="ui_List" runat="server" visible="false"></div>
<div><%= AgentUserId %></div>
<div><%= ShowList %></div>
<div><%= Action %></div>
<div><%= ClassId %></div>
<table><tr><td id="Pager" runat="server"></td></tr></table>
</asp:Content>

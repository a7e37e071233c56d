<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Setting.Ad" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_Edit" runat="server" visible="false">AdInfo <input name="AdInfo" value="<%: ma.AdInfo %>" /> Link <input name="Link" value="<%: ma.Link %>" /> <input type="submit" value="提交" /></div>
<div id="UI_List" runat="server" visible="false"></div>
<div><%= AgentUserId %></div>
<div><%= ShowList %></div>
<div><%= Action %></div>
<div><%= Id %></div>
<div><%= AdPlaceId %></div>
</asp:Content>

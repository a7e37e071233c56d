<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Setting.SysArticle" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="ui_Edit" runat="server" visible="false">ArtContent <input name="ArtContent" value="<%: msa.ArtContent %>" /> <input type="submit" value="提交" /></div>
<div id="ui_List" runat="server" visible="false"></div>
<div><%= AgentUserId %></div>
<div><%= ShowList %></div>
</asp:Content>

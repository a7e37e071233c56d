<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Setting.Class" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_NewOrder" runat="server" visible="false"></div>
<div id="UI_Edit" runat="server" visible="false">ParentId <select name="ParentId"><%= ParentSelectStr %></select> Info <input name="Info" value="<%: mac.Info %>" /> ClassName <input name="ClassName" value="<%: mac.ClassName %>" /> LinkUrl <input name="LinkUrl" value="<%: mac.LinkUrl %>" /> Target <input name="Target" value="<%: mac.Target %>" /> <input type="submit" value="提交" /></div>
<div id="UI_Default" runat="server" visible="false"></div>
<div><%= Action %></div>
<div><%= AgentUserId %></div>
<div><%= LinkTypeSelectStr %></div>
<div><%= ClassType %></div>
<div><%= Orders %></div>
<div><%= ShowList %></div>
<div><%= OutNewOrderStr %></div>
</asp:Content>

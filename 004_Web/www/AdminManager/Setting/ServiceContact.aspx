<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Setting.ServiceContact" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_Info" runat="server" visible="false">ServiceName <input name="ServiceName" value="<%: msc.ServiceName %>" /> ServiceType <input name="ServiceType" value="<%: msc.ServiceType %>" /> ServiceValue <input name="ServiceValue" value="<%: msc.ServiceValue %>" /> <input type="submit" value="提交" /></div>
<div id="UI_List" runat="server" visible="false"></div>
<div><%= AgentUserId %></div>
<div><%= ServiceContactList %></div>
<table><tr><td id="Pager" runat="server"></td></tr></table>
</asp:Content>

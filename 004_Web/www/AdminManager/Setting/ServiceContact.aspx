<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.AdminManager.Setting.ServiceContact" %>
<html><head><title></title></head><body><form id="form1" runat="server" enctype="multipart/form-data">
<div id="UI_Info" runat="server" visible="false">ServiceName <input name="ServiceName" /> ServiceType <input name="ServiceType" /> ServiceValue <input name="ServiceValue" /> <input type="submit" value="提交" /></div>
<div id="UI_List" runat="server" visible="false"></div>
<div><%= AgentUserId %></div>
<div><%= ServiceContactList %></div>
<table><tr><td id="Pager" runat="server"></td></tr></table>
</form></body></html>

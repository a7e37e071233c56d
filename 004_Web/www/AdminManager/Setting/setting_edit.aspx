<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.AdminManager.Setting.Template" %>
<html><head><title></title></head><body><form id="form1" runat="server" enctype="multipart/form-data">
<div id="UI_AddTempSetting" runat="server" visible="false">tempname <input name="tempname" /> <input type="submit" value="提交" /></div>
<div id="UI_Detial" runat="server" visible="false"></div>
<div id="ui_Edit" runat="server" visible="false"></div>
<div id="UI_List" runat="server" visible="false"></div>
<div><%= ShowList %></div>
<div><%= Action %></div>
<div><%= AgentUserId %></div>
<table><tr><td id="Pager" runat="server"></td></tr></table>
</form></body></html>

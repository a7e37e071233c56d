<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Setting.Template" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_AddTempSetting" runat="server" visible="false"></div>
<div id="UI_Detial" runat="server" visible="false"><%= temp == null ? "" : temp.TempName %> <%= AdPlaceList == null ? 0 : AdPlaceList.Count %></div>
<div id="ui_Edit" runat="server" visible="false">tempname <input name="tempname" /> <input type="submit" value="提交" /></div>
<div id="UI_List" runat="server" visible="false"><table><%= ShowList %></table></div>
<table><tr><td id="Pager" runat="server"></td></tr></table>
</asp:Content>

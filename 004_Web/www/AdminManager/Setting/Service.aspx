<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Setting.Service" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_Info" runat="server" visible="false">sContent <input name="sContent" /> stype <input name="stype" /> State <input name="State" /> sClassId <input name="sClassId" /> skey <input name="skey" /> <input type="submit" value="提交" /></div>
<div id="UI_List" runat="server" visible="false"></div>
<div><%= Action %></div>
<div><%= AgentUserId %></div>
<div><%= ServiceMsgList %></div>
<div><%= MsgInfoList %></div>
<div><%= stype %></div>
<div><%= State %></div>
<div><%= sClassId %></div>
<div><%= sKey %></div>
<table><tr><td id="Pager" runat="server"></td></tr></table>
</asp:Content>

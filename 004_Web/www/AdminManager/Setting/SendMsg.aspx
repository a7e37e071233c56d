<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Setting.SendMsg" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_Start" runat="server" visible="false"><meta http-equiv="refresh" content="1" /><%= NowUserIndex %> / <%= AllUserNum %></div>
<div id="UI_SendMsg" runat="server" visible="false">SendMsgTarget <input name="SendMsgTarget" /> SendMail <input name="SendMail" /> ReciveUserName <input name="ReciveUserName" /> Title <input name="Title" /> MsgContent <input name="MsgContent" /> <input type="submit" value="提交" /></div>
<div id="UI_List" runat="server" visible="false"></div>
<div><%= AgentUserId %></div>
<div><%= MsgList %></div>
<table><tr><td id="Pager" runat="server"></td></tr></table>
</asp:Content>

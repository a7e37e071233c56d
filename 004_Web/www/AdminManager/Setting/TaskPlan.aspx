<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Setting.TaskPlan" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_Edit" runat="server" visible="false">intevalDay <input name="intevalDay" value="<%: mtp.intevalDay %>" /> MeetNum <input name="MeetNum" value="<%: mtp.MeetNum %>" /> PlanName <input name="PlanName" value="<%: mtp.PlanName %>" /> PlanType <input name="PlanType" value="<%: mtp.PlanType %>" /> RunTime <input name="RunTime" value="<%: mtp.RunTime %>" /> <input type="submit" value="提交" /></div>
<div id="UI_List" runat="server" visible="false"></div>
<div><%= AgentUserId %></div>
<div><%= tList %></div>
<div><%= Action %></div>
<table><tr><td id="Pager" runat="server"></td></tr></table>
</asp:Content>

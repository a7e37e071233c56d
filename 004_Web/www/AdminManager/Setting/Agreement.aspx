<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Setting.Agreement" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_Edit" runat="server" visible="false">AgreeName <input name="AgreeName" value="<%: mam.AgreeName %>" /> Contect <input name="Contect" value="<%: mam.Contect %>" /> TitleColor-hidden <input name="TitleColor-hidden" value="<%: mam.TitleColor %>" /> <input type="submit" value="提交" /></div>
<div id="UI_List" runat="server" visible="false"></div>
<div><%= AgentUserId %></div>
<div><%= ShowList %></div>
<div><%= Action %></div>
</asp:Content>

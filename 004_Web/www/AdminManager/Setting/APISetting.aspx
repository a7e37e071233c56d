<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Setting.APISetting" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_Edit" runat="server" visible="false">APIEmail <input name="APIEmail" value="<%: ma.APIEmail %>" /> APIPassWord <input name="APIPassWord" /> APIUser <input name="APIUser" value="<%: ma.APIUser %>" /> DefaultAPI <input name="DefaultAPI" value="<%: ma.DefaultAPI %>" /> UseThis <input name="UseThis" value="<%: ma.UseThis %>" /> <input type="submit" value="提交" /></div>
<div id="UI_List" runat="server" visible="false"></div>
<div><%= AgentUserId %></div>
<div><%= Action %></div>
<div><%= APIType %></div>
<div><%= ShowList %></div>
<div><%= RegUrl %></div>
<div><%= utype %></div>
</asp:Content>

<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Setting.AgentUser" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_Edit" runat="server" visible="false">Activation <input name="Activation" /> Address <input name="Address" /> CTCode <input name="CTCode" /> Enabled <input name="Enabled" /> Email <input name="Email" /> IsCompany <input name="IsCompany" /> Mobile <input name="Mobile" /> Name <input name="Name" /> PassWord <input name="PassWord" /> QQ <input name="QQ" /> Tel <input name="Tel" /> UserGrade <input name="UserGrade" /> UserName <input name="UserName" /> vCurrency <input name="vCurrency" /> Zip <input name="Zip" /> BindDomain <input name="BindDomain" /> <input type="submit" value="提交" /></div>
<div id="UI_List" runat="server" visible="false"></div>
<div><%= AgentUserId %></div>
<div><%= sUserName %></div>
<div><%= sMail %></div>
<div><%= sUserGrade %></div>
<div><%= ShowList %></div>
<div><%= Action %></div>
<div><%= page %></div>
<div><%= UserGroupString %></div>
<table><tr><td id="Pager" runat="server"></td></tr></table>
</asp:Content>

<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Setting.Member" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_Edit" runat="server" visible="false">Activation <input name="Activation" value="<%: mm.Activation %>" /> Address <input name="Address" value="<%: mm.Address %>" /> CTCode <input name="CTCode" value="<%: mm.CTCode %>" /> Enabled <input name="Enabled" value="<%: mm.Enabled %>" /> Email <input name="Email" value="<%: mm.Email %>" /> IsAgent <input name="IsAgent" value="<%: mm.IsAgent %>" /> IsCompany <input name="IsCompany" value="<%: mm.IsCompany %>" /> Mobile <input name="Mobile" value="<%: mm.Mobile %>" /> Name <input name="Name" value="<%: mm.Name %>" /> PassWord <input name="PassWord" /> QQ <input name="QQ" value="<%: mm.QQ %>" /> Tel <input name="Tel" value="<%: mm.Tel %>" /> UserGrade <input name="UserGrade" value="<%: mm.UserGrade %>" /> UserName <input name="UserName" value="<%: mm.UserName %>" /> Zip <input name="Zip" value="<%: mm.Zip %>" /> BindDomain <input name="BindDomain" value="<%: ms.BindDomain %>" /> <input type="submit" value="提交" /></div>
<div id="UI_List" runat="server" visible="false"></div>
<div><%= AgentUserId %></div>
<div><%= ShowList %></div>
<div><%= Action %></div>
<div><%= UserGroupString %></div>
<div><%= sUserName %></div>
<div><%= sMail %></div>
<div><%= sUserGrade %></div>
<div><%= page %></div>
<table><tr><td id="Pager" runat="server"></td></tr></table>
</asp:Content>

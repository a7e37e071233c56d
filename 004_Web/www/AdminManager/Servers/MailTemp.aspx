<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Servers.MailTemp" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false"><a href="?Action=Add">添加</a><table><%= ShowList %></table></div>
<div id="UI_Edit" runat="server" visible="false">ModelName <input name="ModelName" value="<%= mmt.ModelName %>"> mxUser <input name="mxUser" value="<%= mmt.mxUser %>"> mxSize <input name="mxSize" value="<%= mmt.mxSize %>"> Diy <input name="Diy" value="<%= mmt.Diy %>"> <input type="submit" value="保存"></div>
</asp:Content>

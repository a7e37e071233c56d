<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Servers.MySqlTemp" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false"><a href="?Action=Add">添加</a><table><%= ShowList %></table></div>
<div id="UI_Edit" runat="server" visible="false">ModelName <input name="ModelName" value="<%= mst.ModelName %>"> db_MaxSize <input name="db_MaxSize" value="<%= mst.db_MaxSize %>"> Diy <input name="Diy" value="<%= mst.Diy %>"> <input type="submit" value="保存"></div>
</asp:Content>

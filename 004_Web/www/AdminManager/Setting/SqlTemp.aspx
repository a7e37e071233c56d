<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Setting.SqlTemp" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false"><a href="?Action=Add">添加</a><table><%= ShowList %></table></div>
<div id="UI_Edit" runat="server" visible="false">hint1 <input name="hint1" value="<%= mst.ModelName %>"> hint9 <input name="hint9" value="<%= mst.db_MaxSize %>"> hint91 <input name="hint91" value="<%= mst.lg_MaxSize %>"> hint8 <input name="hint8" value="<%= mst.SQLFilePath %>"> Radio_Diy <input name="Radio_Diy" value="<%= mst.Diy %>"> <input type="submit" value="保存"></div>
</asp:Content>

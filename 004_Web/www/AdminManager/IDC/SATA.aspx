<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.IDC.SATA" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false"><a href="?Action=Add">添加</a><table><%= ShowList %></table></div>
<div id="UI_Edit" runat="server" visible="false">SATAName <input name="SATAName" value="<%= mis.SATAName %>"> jiekou <input name="jiekou" value="<%= mis.jiekou %>"> rongliang <input name="rongliang" value="<%= mis.rongliang %>"> zhuansu <input name="zhuansu" value="<%= mis.zhuansu %>"> Memo <input name="Memo" value="<%= mis.Memo %>"> <input type="submit" value="保存"></div>
</asp:Content>

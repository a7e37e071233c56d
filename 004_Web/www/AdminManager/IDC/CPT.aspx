<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.IDC.CPT" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false"><a href="?Action=Add">添加</a><table><%= ShowList %></table></div>
<div id="UI_Edit" runat="server" visible="false">CPTName <input name="CPTName" value="<%= mic.CPTName %>"> NetCard <input name="NetCard" value="<%= mic.NetCard %>"> CardNum <input name="CardNum" value="<%= mic.CardNum %>"> Memo <input name="Memo" value="<%= mic.Memo %>">
<% foreach (var g in new BLL.AllClass().GetModelList("AgentUserId=" + AgentUserId + " and ClassType=" + (int)CommonLib.Enums.ClassType.UserGrade, true)) { var p = lmp.Find(x => x.UserGrade == g.id) ?? new Model.ProductPrice(); %>
<%= g.ClassName %> Hf <input name="CPTPrice_AryHfPrice_<%= g.id %>" value="<%= p.HfPrice %>"> Mon <input name="CPTPrice_AryMonPrice_<%= g.id %>" value="<%= p.MonPrice %>"> Th <input name="CPTPrice_AryThPrice_<%= g.id %>" value="<%= p.ThPrice %>"> Year <input name="CPTPrice_AryYearPrice_<%= g.id %>" value="<%= p.YearPrice %>"><br>
<% } %>
<input type="submit" value="保存"></div>
</asp:Content>

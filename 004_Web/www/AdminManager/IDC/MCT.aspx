<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.IDC.MCT" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false"><a href="?action=add">添加</a><table><%= ShowList %></table></div>
<div id="UI_Edit" runat="server" visible="false">MCTName <input name="MCTName" value="<%= mim.MCTName %>"> MCTType <input name="MCTType" value="<%= mim.MCTType %>"> Power <input name="Power" value="<%= mim.Power %>"> Memo <input name="Memo" value="<%= mim.Memo %>">
<% foreach (var g in new BLL.AllClass().GetModelList("AgentUserId=" + AgentUserId + " and ClassType=" + (int)CommonLib.Enums.ClassType.UserGrade, true)) { var p = GetLMPP(mim.id, Web.Lib.ArtType.MCTPrice).Find(x => x.UserGrade == g.id) ?? new Model.ProductPrice(); %>
<%= g.ClassName %> Hf <input name="MCTPriceHfPrice<%= g.id %>" value="<%= p.HfPrice %>"> Mon <input name="MCTPriceMonPrice<%= g.id %>" value="<%= p.MonPrice %>"> Th <input name="MCTPriceThPrice<%= g.id %>" value="<%= p.ThPrice %>"> Year <input name="MCTPriceYearPrice<%= g.id %>" value="<%= p.YearPrice %>"><br>
<% } %>
<input type="submit" value="保存"></div>
</asp:Content>

<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.IDC.Default" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false"><a href="?action=add">添加机房</a><table><%= ShowList %></table><input type="submit" value="保存排序"></div>
<div id="UI_Edit" runat="server" visible="false">名称 <input name="HomeName" value="<%= mish.HomeName %>"> 网络 <input name="NetType" value="<%= mish.NetType %>"> 介绍 <input name="HomeInfo" value="<%= mish.HomeInfo %>"> 备注 <input name="Memo" value="<%= mish.Memo %>">
<% foreach (var at in new[] { Web.Lib.ArtType.IPPrice, Web.Lib.ArtType.BWPrice, Web.Lib.ArtType.FlowPrice }) { var prices = GetLMPP(mish.id, at); foreach (var g in new BLL.AllClass().GetModelList("AgentUserId=" + AgentUserId + " and ClassType=" + (int)CommonLib.Enums.ClassType.UserGrade, true)) { var p = prices.Find(x => x.UserGrade == g.id) ?? new Model.ProductPrice(); %>
<%= at %> <%= g.ClassName %> Hf <input name="<%= at %>HfPrice<%= g.id %>" value="<%= p.HfPrice %>"> Mon <input name="<%= at %>MonPrice<%= g.id %>" value="<%= p.MonPrice %>"> Th <input name="<%= at %>ThPrice<%= g.id %>" value="<%= p.ThPrice %>"> Year <input name="<%= at %>YearPrice<%= g.id %>" value="<%= p.YearPrice %>"><br>
<% } } %>
<input type="submit" value="保存"></div>
</asp:Content>

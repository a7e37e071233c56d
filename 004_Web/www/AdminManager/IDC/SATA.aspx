<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.IDC.SATA" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false"><a href="?Action=Add">添加</a><table><%= ShowList %></table></div>
<div id="UI_Edit" runat="server" visible="false">SATAName <input name="SATAName" value="<%= mis.SATAName %>"> jiekou <input name="jiekou" value="<%= mis.jiekou %>"> rongliang <input name="rongliang" value="<%= mis.rongliang %>"> zhuansu <input name="zhuansu" value="<%= mis.zhuansu %>"> Memo <input name="Memo" value="<%= mis.Memo %>">
<% foreach (var g in new BLL.AllClass().GetModelList("AgentUserId=" + AgentUserId + " and ClassType=" + (int)CommonLib.Enums.ClassType.UserGrade, true)) { var p = GetLMPP(mis.id, Web.Lib.ArtType.SATAPrice).Find(x => x.UserGrade == g.id) ?? new Model.ProductPrice(); %>
<%= g.ClassName %> Hf <input name="SATAPriceHf_<%= g.id %>" value="<%= p.HfPrice %>"> Mon <input name="SATAPriceMon_<%= g.id %>" value="<%= p.MonPrice %>"> Th <input name="SATAPriceTh_<%= g.id %>" value="<%= p.ThPrice %>"> Year <input name="SATAPriceYear_<%= g.id %>" value="<%= p.YearPrice %>"><br>
<% } %>
<input type="submit" value="保存"></div>
</asp:Content>

<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.IDC.DDR" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false"><a href="?Action=Add">添加</a><table><%= ShowList %></table></div>
<div id="UI_Edit" runat="server" visible="false">DDRName <input name="DDRName" value="<%= mid.DDRName %>"> DDRType <input name="DDRType" value="<%= mid.DDRType %>"> rongliang <input name="rongliang" value="<%= mid.rongliang %>"> zhupin <input name="zhupin" value="<%= mid.zhupin %>"> Memo <input name="Memo" value="<%= mid.Memo %>">
<% foreach (var g in new BLL.AllClass().GetModelList("AgentUserId=" + AgentUserId + " and ClassType=" + (int)CommonLib.Enums.ClassType.UserGrade, true)) { var p = GetLMPP(mid.id, Web.Lib.ArtType.DDRPrice).Find(x => x.UserGrade == g.id) ?? new Model.ProductPrice(); %>
<%= g.ClassName %> Hf <input name="DDRPrice_Hf_<%= g.id %>" value="<%= p.HfPrice %>"> Mon <input name="DDRPrice_Mon_<%= g.id %>" value="<%= p.MonPrice %>"> Th <input name="DDRPrice_Th_<%= g.id %>" value="<%= p.ThPrice %>"> Year <input name="DDRPrice_Year_<%= g.id %>" value="<%= p.YearPrice %>"><br>
<% } %>
<input type="submit" value="保存"></div>
</asp:Content>

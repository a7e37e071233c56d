<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.IDC.BOX" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false"><a href="?Action=Add">添加</a><table><%= ShowList %></table></div>
<div id="UI_Eidt" runat="server" visible="false">BoxName <input name="BoxName" value="<%= mib.BoxName %>"> Power <input name="Power" value="<%= mib.Power %>"> Memo <input name="Memo" value="<%= mib.Memo %>">
<% foreach (var g in new BLL.AllClass().GetModelList("AgentUserId=" + AgentUserId + " and ClassType=" + (int)CommonLib.Enums.ClassType.UserGrade, true)) { var p = GetLMPP(mib.id, Web.Lib.ArtType.BOXPrice).Find(x => x.UserGrade == g.id) ?? new Model.ProductPrice(); %>
<%= g.ClassName %> Hf <input name="BOXPrice_AryHfPrice_<%= g.id %>" value="<%= p.HfPrice %>"> Mon <input name="BOXPrice_AryMonPrice_<%= g.id %>" value="<%= p.MonPrice %>"> Th <input name="BOXPrice_AryThPrice_<%= g.id %>" value="<%= p.ThPrice %>"> Year <input name="BOXPrice_AryYearPrice_<%= g.id %>" value="<%= p.YearPrice %>"><br>
<% } %>
<input type="submit" value="保存"></div>
</asp:Content>

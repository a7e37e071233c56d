<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.IDC.CPU" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false"><a href="?Action=Add">添加</a><table><%= ShowList %></table></div>
<div id="UI_Edit" runat="server" visible="false">CPUName <input name="CPUName" value="<%= mic.CPUName %>"> zhupin <input name="zhupin" value="<%= mic.zhupin %>"> zongxian <input name="zongxian" value="<%= mic.zongxian %>"> yiji <input name="yiji" value="<%= mic.yiji %>"> erji <input name="erji" value="<%= mic.erji %>"> hexinNum <input name="hexinNum" value="<%= mic.hexinNum %>"> Memo <input name="Memo" value="<%= mic.Memo %>">
<% foreach (var g in new BLL.AllClass().GetModelList("AgentUserId=" + AgentUserId + " and ClassType=" + (int)CommonLib.Enums.ClassType.UserGrade, true)) { var p = GetLMPP(mic.id, Web.Lib.ArtType.CPUPrice).Find(x => x.UserGrade == g.id) ?? new Model.ProductPrice(); %>
<%= g.ClassName %> Hf <input name="CPUPrice_Hf_<%= g.id %>" value="<%= p.HfPrice %>"> Mon <input name="CPUPrice_Mon_<%= g.id %>" value="<%= p.MonPrice %>"> Th <input name="CPUPrice_Th_<%= g.id %>" value="<%= p.ThPrice %>"> Year <input name="CPUPrice_Year_<%= g.id %>" value="<%= p.YearPrice %>"><br>
<% } %>
<input type="submit" value="保存"></div>
</asp:Content>

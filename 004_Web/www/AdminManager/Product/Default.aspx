<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Product.Default" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false"><a href="?Action=Add&clsType=<%= clstype %>">添加产品</a><table><%= ShowList %></table><input type="submit" value="保存排序"></div>
<div id="UI_Edit" runat="server" visible="false">
名称 <input name="sys_productname" value="<%= mp.ProductName %>"> 类型 <input name="sys_classtype" value="<%= mp.ClassType %>"> 栏目 <%= ClassIdSelect %> 模板 <%= TempIdSelect %>
免费天数 <input name="sys_freedays" value="<%= mp.FreeDays %>"> 介绍 <input name="ProductInfo" value="<%= mp.ProductInfo %>"> 颜色 <input name="TitleColor" value="<%= mp.TitleColor %>">
协议 <select name="BuyAgreement"><option value="0"></option><%= AgreementString %></select> 位置 <%= PlaceIdsSelect %>
<input type="checkbox" name="SelCanUpdate" value="True">可升级 <input type="checkbox" name="SelDisAgent" value="True">禁止代理 <input type="checkbox" name="SelBeSlp" value="True"> <input type="checkbox" name="SelvCurrency" value="True"> <input type="checkbox" name="isOneOf" value="True">
图片 <input type="file" name="FacePic"> <%= mp.FacePic %>
<table><%= EditPriceSettingStr %></table>
<% foreach (var place in new System.Collections.Generic.HashSet<string>((mp.PlaceIds ?? ",").Split(','))) { foreach (var g in new BLL.AllClass().GetModelList("AgentUserId=" + AgentUserId + " and ClassType=" + (int)CommonLib.Enums.ClassType.UserGrade, true)) { var l = bpp.GetModelList(" and UserGrade=" + g.id + " and PlaceId=" + CommonLib.ToObj.GetInt32(place, 0) + " and ArtType=" + (int)Web.Lib.ArtType.ProductPrice + " and PriceId=" + mp.id + " and AgentUserId=" + AgentUserId + " and PriceType=" + (int)Web.Lib.PriceType.产品); var p = l.Count > 0 ? l[0] : new Model.ProductPrice(); %>
<%= place %> <%= g.ClassName %> Hf <input name="HfPrice_<%= g.id %>_<%= place %>" value="<%= p.HfPrice %>"> Mon <input name="MonPrice_<%= g.id %>_<%= place %>" value="<%= p.MonPrice %>"> Th <input name="ThPrice_<%= g.id %>_<%= place %>" value="<%= p.ThPrice %>"> Year <input name="YearPrice_<%= g.id %>_<%= place %>" value="<%= p.YearPrice %>"><br>
<% } } %>
<input type="submit" value="保存"></div>
</asp:Content>

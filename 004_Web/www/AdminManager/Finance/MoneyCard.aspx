<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Finance.MoneyCard" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="ui_Edit" runat="server" visible="false">面值 <input name="CardMoney"> 数量 <input name="CardNum"> 到期 <input name="ExpireTime"> <input type="submit" value="生成"></div>
<div id="ui_Info" runat="server" visible="false"><%= mmc.CardNO %> <%= mmc.CardMoney %> <%= mmc.IsUsed ? "已使用" : "未使用" %> <%= mmc.UserName %> <%= mmc.UsedTime %> <%= mmc.ExpireTime %></div>
<div id="ui_List" runat="server" visible="false"><a href="?action=gadd">生成充值卡</a>
<input name="sKey" value="<%= sKey %>"> <input name="stype" value="<%= stype %>"> <input name="CardMoney" value="<%= sCardMoney %>"> <input name="sstate" value="<%= sstate %>"> <input type="submit" value="搜索">
<ul><%= ShowList %></ul>
<table><tr><td id="Pager" runat="server"></td></tr></table></div>
</asp:Content>

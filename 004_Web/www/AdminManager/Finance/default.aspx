<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Finance._default" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
用户名 <input name="username"> 金额 <input name="money"> <input type="radio" name="pay" value="1">扣除 <input type="radio" name="pay" value="2">增加 备注 <input name="remark"> <input type="submit" value="提交">
</asp:Content>

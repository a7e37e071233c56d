<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.AdminManager.Login" %>
<html><head><title>管理登录</title></head><body>
<form id="form1" runat="server">
用户名 <input name="UserName" /> 密码 <input name="PassWord" type="password" />
验证码 <input name="CheckCode" /> <img src="/CheckCode.aspx" alt="" />
<input type="submit" value="登录" />
</form>
</body></html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Install._default" %>
<html><head runat="server"><title></title></head><body>
<form id="form1" runat="server">
<div id="UI_Step1" runat="server" visible="false">创建数据表 <input type="submit" value="下一步" /></div>
<div id="UI_Step2" runat="server" visible="false">初始化网站参数 <input type="submit" value="下一步" /></div>
<div id="UI_Step3" runat="server" visible="false">
管理员 <input name="UserName" /> 密码 <input name="pwd" type="password" /> 确认密码 <input name="pwd2" type="password" />
<input type="submit" value="完成" />
</div>
</form>
</body></html>

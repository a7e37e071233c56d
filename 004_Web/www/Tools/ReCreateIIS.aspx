<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Tools.ReCreateIIS" %>
<html><head><title>重建IIS</title><%= MetaHTML %></head><body>
<form id="form1" runat="server">
<div id="UI_Login" runat="server" visible="false">
用户名 <input name="username" /> 密码 <input name="userpwd" type="password" /> 验证码 <input name="CheckCode" /> <img src="/CheckCode.aspx" />
<input type="submit" value="登录" />
</div>
<div id="UI_ReCreate" runat="server" visible="false">
服务器 <select name="serverid"><%= ServersListStr %></select> <input type="submit" value="重建" />
</div>
<div id="UI_ReCreateAppPool" runat="server" visible="false">
应用程序池 <%= mapu.AppName %> (<%= perAppPool %>%) <span id="UI_IsCreateAppNum" runat="server"></span> / <span id="UI_AllAppNum" runat="server"></span>
</div>
<div id="UI_ReCreateAppPoolOK" runat="server" visible="false"></div>
<div id="UI_ReCreateSite" runat="server" visible="false">
站点 <%= mhu.HostName %> (<%= perSite %>%) <span id="UI_IsCreateSiteNum" runat="server"></span> / <span id="UI_AllSiteNum" runat="server"></span>
</div>
<div id="UI_ReCreateSiteOK" runat="server" visible="false"></div>
<div id="UI_ReCreateVPath" runat="server" visible="false">
虚拟目录 (<%= perVPath %>%) <span id="UI_IsCreateVPathNum" runat="server"></span> / <span id="UI_AllVPathNum" runat="server"></span>
</div>
<div id="UI_ReCreateVPathOK" runat="server" visible="false"></div>
</form>
</body></html>

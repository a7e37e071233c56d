<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Tools.setup" %>
<html><head><title>序列号设置</title></head><body>
<form id="form1" runat="server">
用户 <input name="member" /> 日期 <input name="date" /> 模块 <input name="module" />
<input type="submit" value="保存" />
</form>
</body></html>

<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<a href="Setting/Default.aspx">网站设置</a> <a href="Servers/Default.aspx">服务器</a> <a href="Product/Default.aspx">产品</a> <a href="Product/Orders.aspx">订单</a> <a href="Setting/Member.aspx">会员</a> <a href="Finance/List.aspx">财务</a>
</asp:Content>

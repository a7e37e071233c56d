<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.Setting.Default" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div>AdminMail <input name="AdminMail" /> BackMoney <input name="BackMoney" /> description <input name="description" /> FootContact <input name="FootContact" /> keywords <input name="keywords" /> OpenMail <input name="OpenMail" /> OpenPayOnline <input name="OpenPayOnline" /> RegUserAgreement <input name="RegUserAgreement" /> SiteName <input name="SiteName" /> SiteTitle <input name="SiteTitle" /> SiteTel <input name="SiteTel" /> SmtpPass <input name="SmtpPass" /> SmtpSender <input name="SmtpSender" /> SmtpServer <input name="SmtpServer" /> SmtpUserName <input name="SmtpUserName" /> UseActivation <input name="UseActivation" /> vCurrency <input name="vCurrency" /> MailTemplate <input name="MailTemplate" /> FunctionSwitch <input name="FunctionSwitch" /> NewPassword <input name="NewPassword" /> ReNewPassword <input name="ReNewPassword" /> <input type="submit" value="提交" /></div>
<div><%= AgentUserId %></div>
<div><%= AgreementString %></div>
<div><%= UIFunctionSwitch %></div>
</asp:Content>

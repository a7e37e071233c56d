/*
 * Convenience entry points that build an Email and an EmailSetting from loose arguments and pass
 * them to EmailManager.AsyncSendEmail. Each call returns before the mail is sent.
 */
using System.Configuration;
using System.Net.Mail;

namespace QzTaskPlanService.Email
{
    public class MailHelper
    {
        public void SendMail(string MailTitle, string MailContent, string SendTo, string MailSmtpUser, string MailSmtpPass, string MailSender, string MailServer)
        {
            Email email = new Email(MailTitle, MailContent, SendTo);
            // The SmtpServer app setting overrides the MailServer argument. SmtpPort defaults to
            // 25, and a non-numeric value makes int.Parse throw here, before any send starts.
            EmailSetting es = new EmailSetting(MailSmtpUser, MailSmtpPass, MailSender, ConfigurationManager.AppSettings["SmtpServer"] ?? MailServer, int.Parse(ConfigurationManager.AppSettings["SmtpPort"] ?? "25"));
            EmailManager.AsyncSendEmail(es, email);
        }
        public void SendMailThread(object email, string MailSmtpUser, string MailSmtpPass, string MailSender, string MailServer)
        {
            // The argument must be a MailThread, or the cast throws InvalidCastException.
            MailThread mt = (MailThread)email;
            Email euser = new Email(mt.mailTitle, mt.mailContent, mt.mailSendTo);
            EmailSetting es = new EmailSetting(MailSmtpUser, MailSmtpPass, MailSender, ConfigurationManager.AppSettings["SmtpServer"] ?? MailServer, int.Parse(ConfigurationManager.AppSettings["SmtpPort"] ?? "25"));
            EmailManager.AsyncSendEmail(es, euser);

        }
    }
    public class MailThread
    {
        public string mailContent;
        public string mailTitle;
        public string mailSendTo;
    }
}

using System;
using System.Configuration;
using System.Net;
using System.Net.Mail;
using System.Threading;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Web")]

namespace CommonLib
{
    /// <summary>
    /// 只给Web用(internal):任务服务有自己的同名MailHelper
    /// </summary>
    internal class MailHelper
    {
        /// <summary>
        /// 异步发送邮件(同任务服务的EmailManager.AsyncSendEmail),失败只记日志;SMTP服务器和端口取配置SmtpServer/SmtpPort,没有时用MailServer和25
        /// </summary>
        public static void SendMail(string MailTitle, string MailContent, string SendTo, string MailSmtpUser, string MailSmtpPass, string MailSender, string MailServer)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    using (MailMessage message = new MailMessage(MailSmtpUser.Contains("@") ? MailSmtpUser : MailSender, SendTo, MailTitle, MailContent))
                    using (SmtpClient client = new SmtpClient(ConfigurationManager.AppSettings["SmtpServer"] ?? MailServer, int.Parse(ConfigurationManager.AppSettings["SmtpPort"] ?? "25")))
                    {
                        message.IsBodyHtml = true;
                        client.Credentials = new NetworkCredential(MailSmtpUser, MailSmtpPass);
                        client.Send(message);
                    }
                }
                catch (Exception ex)
                {
                    Helper.WriteTxtLog("发送邮件失败:" + SendTo + " " + ex.Message);
                }
            });
        }
    }
}

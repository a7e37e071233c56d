/*
 * Sends an Email over SMTP with the account and server held in an EmailSetting, either on the
 * caller's thread or in the background. AsyncSendEmail wraps SendEmail in a delegate and starts it
 * with BeginInvoke, and AsyncCallBack ends that call. Failures never reach the caller, because
 * SendEmail logs them through FastLib.WriteTxtLog.
 */
using System;
using System.Text;
using System.Net.Mail;
using System.Net;

using Newtonsoft.Json;
using QzTaskPlanService.Helper;
namespace QzTaskPlanService.Email
{
    /// <summary>
    /// 邮件管理器
    /// </summary>
    public class EmailManager
    {
        /// <summary>
        /// Has the same signature as SendEmail, so BeginInvoke can start SendEmail through it.
        /// </summary>
        delegate void SendEmailHandler(Email email, EmailSetting emailSetting);
        /// <summary>
        /// 发送Email
        /// </summary>
        /// <param name="email">邮件对象</param>
        /// <param name="emailSetting">邮箱配置</param>
        public static void SendEmail(Email email, EmailSetting emailSetting)
        {
            SmtpClient smtpClient = null;
            MailMessage message = null;
            try
            {
                // A null setting falls back to the defaults from the parameterless EmailSetting
                // constructor.
                if (emailSetting == null)
                {
                    emailSetting = new EmailSetting();
                }
                smtpClient = new SmtpClient(emailSetting.SmtpServer, emailSetting.Port);
                smtpClient.Credentials = new NetworkCredential(emailSetting.UserName, emailSetting.Password);
                // The sender comes from the setting; the recipient, subject and body come from the
                // email.
                message = new MailMessage(emailSetting.EmailAddress, email.ToEmailAddress, email.Subject, email.Content);

                message.Priority = email.Priority;
                message.IsBodyHtml = email.IsBodyHtml;
                // UTF-8 body encoding keeps non-ASCII body text intact.
                message.BodyEncoding = Encoding.UTF8;

                if (email.Attachment != null)
                {
                    message.Attachments.Add(email.Attachment);
                }

                smtpClient.Send(message);

                if (email.Attachment != null)
                {
                    message.Attachments.Dispose();
                }
                message.Dispose();
            }
            catch (Exception ex)
            {
                // Logs the exception with the serialized email and only the user name, address,
                // server and port of the setting, which leaves the password out.
                QzTaskPlanService.Helper.FastLib.WriteTxtLog(ex.ToString() + System.Environment.NewLine + JsonConvert.SerializeObject(email) + System.Environment.NewLine + JsonConvert.SerializeObject(emailSetting == null ? null : new { emailSetting.UserName, emailSetting.EmailAddress, emailSetting.SmtpServer, emailSetting.Port }));
            }
            finally
            {
                // Runs on success and on failure, so the message, any attachment and the client
                // are released either way.
                if (message != null)
                {
                    message.Dispose();
                }
                if (smtpClient != null)
                {
                    smtpClient.Dispose();
                }
            }

        }
        /// <summary>
        /// 异步发送Email
        /// </summary>
        /// <param name="emailSetting">邮箱配置</param>
        /// <param name="email">邮件对象</param>
        public static void AsyncSendEmail(EmailSetting emailSetting, Email email)
        {
            SendEmailHandler sendAsync = new SendEmailHandler(SendEmail);
            // The delegate is passed as state so the callback can call EndInvoke on it. The
            // argument order here is setting first and then email, the reverse of SendEmail.
            sendAsync.BeginInvoke(email, emailSetting, new AsyncCallback(AsyncCallBack), sendAsync);

        }

        public static void AsyncCallBack(IAsyncResult ar)
        {
            SendEmailHandler callback = ar.AsyncState as SendEmailHandler;
            try
            {
                // EndInvoke completes the background call, and any exception it rethrows is
                // discarded.
                callback.EndInvoke(ar);
            }
            catch (Exception)
            {
            }
        }
    }
}

/*
 * Holds one outgoing message: subject, body, recipient, priority, HTML flag and an optional
 * attachment. EmailManager.SendEmail copies these values into a MailMessage and takes the sender
 * and server from a separate EmailSetting.
 */
using System.Net.Mail;

namespace QzTaskPlanService.Email
{
    /// <summary>
    /// 邮件对象
    /// </summary>
    public class Email
    {
        private string subject;
        private string content;
        /// <summary>
        /// The constructor leaves this unset, so it starts at MailPriority.Normal, the enum's zero
        /// value.
        /// </summary>
        private MailPriority priority;
        private bool isBodyHtml;
        private string toEmailAddress;
        /// <summary>
        /// Null unless a caller sets it. SendEmail adds it to the message and disposes it along
        /// with the message, so each Attachment instance serves one send only.
        /// </summary>
        private Attachment attachment;

        /// <summary>
        /// 初始化邮件对象
        /// </summary>
        /// <param name="subject">邮件标题</param>
        /// <param name="content">邮件内容</param>
        /// <param name="toEmailAddress">邮件接收地址</param>
        public Email(string subject, string content, string toEmailAddress)
        {
            // Bodies are treated as HTML unless a caller sets IsBodyHtml to false after
            // construction.
            this.isBodyHtml = true;
            this.subject = subject;
            this.content = content;
            this.toEmailAddress = toEmailAddress;
        }

        /// <summary>
        /// 邮件标题
        /// </summary>
        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }
        /// <summary>
        /// 邮件内容
        /// </summary>
        public string Content
        {
            get { return content; }
            set { content = value; }
        }
        /// <summary>
        /// 邮件优先级
        /// </summary>
        public MailPriority Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        /// <summary>
        /// 邮件正文格式是否为Html格式
        /// </summary>
        public bool IsBodyHtml
        {
            get { return isBodyHtml; }
            set { isBodyHtml = value; }
        }

        /// <summary>
        /// 邮件收件人地址
        /// </summary>
        public string ToEmailAddress
        {
            get { return toEmailAddress; }
            set { toEmailAddress = value; }
        }

        /// <summary>
        /// 邮件附件
        /// </summary>
        public Attachment Attachment
        {
            get { return attachment; }
            set { attachment = value; }
        }
    }
}

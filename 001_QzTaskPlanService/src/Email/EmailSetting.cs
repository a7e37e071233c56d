/*
 * Holds the SMTP login, sender address, server and port that EmailManager.SendEmail uses to build
 * its client and message. The parameterless constructor supplies built-in defaults, and SendEmail
 * uses them whenever it receives a null setting. The other constructor takes every value from its
 * arguments.
 */
using System;

namespace QzTaskPlanService.Email
{
    /// <summary>
    /// 邮箱配置
    /// </summary>
    [Serializable]
    public class EmailSetting
    {
        private string userName;
        private string password;
        private string emailAddress;
        private string smtpServer;
        /// <summary>
        /// Passed straight to SmtpClient; the default setting uses 25.
        /// </summary>
        private int port;

        /// <summary>
        /// 系统默认邮箱设置
        /// </summary>
        public EmailSetting()
        {
            this.userName = "SMTP_ACCOUNT_PLACEHOLDER";
            this.password = "SMTP_ACCOUNT_PLACEHOLDER";
            this.emailAddress = "noreply@mail.example";
            this.smtpServer = "smtp.exmail.qq.com";
            this.port = 25;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <param name="password">密码</param>
        /// <param name="emailAddress">邮箱地址</param>
        /// <param name="smtpServer">SMTP服务器</param>
        /// <param name="port">端口号</param>
        public EmailSetting(string userName, string password, string emailAddress, string smtpServer, int port)
        {
            this.userName = "SMTP_ACCOUNT_PLACEHOLDER";
            this.password = "SMTP_ACCOUNT_PLACEHOLDER";
            this.emailAddress = "noreply@mail.example";
            this.smtpServer = "smtp.exmail.qq.com";
            this.port = 25;
            // The arguments overwrite all five defaults above. A null or empty argument therefore
            // stays as given and is not replaced by a default, and port 587 stays 587, never 25.
            this.userName = userName;
            this.password = password;
            this.emailAddress = emailAddress;
            this.smtpServer = smtpServer;
            this.port = port;
        }

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            // Used only for the network credential. SendEmail's error log leaves it out.
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// 邮箱地址
        /// </summary>
        public string EmailAddress
        {
            get { return emailAddress; }
            set { emailAddress = value; }
        }

        /// <summary>
        /// SMTP服务器
        /// </summary>
        public string SmtpServer
        {
            get { return smtpServer; }
            set { smtpServer = value; }
        }
        /// <summary>
        /// 端口号
        /// </summary>
        public int Port
        {
            get { return port; }
            set { port = value; }
        }
    }
}

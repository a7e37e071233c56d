using System;

namespace CommonLib.Model
{
    /// <summary>
    /// 邮局服务器及其域名、用户的参数
    /// </summary>
    public class Mail
    {
        public string MailUrl { get; set; }
        public string MailSetupPath { get; set; }
        public string MailAPIPass { get; set; }
        public string Domain { get; set; }
        public string Domainmxuser { get; set; }
        public int Domainmxsize { get; set; }
        public DateTime DomainEndDate { get; set; }
        public string username { get; set; }
        public string userpass { get; set; }
    }
}

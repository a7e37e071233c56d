/*
 * Groups server-side actions into seven function classes; the alias lines map web names onto them,
 * e.g. Control counts as Sql and Site as Other.
 */
namespace CommonLib.Enums
{
    /// <summary>
    /// 动作的功能分类(执行服务端代码)
    /// </summary>
    public enum ActionClass
    {
        Host = 1,
        Sql = 2,
        MySQL = 3,
        Mail = 4,
        Domain = 5,
        VMachine = 6,
        Other = 7,

        /// <summary>
        /// Web使用的别名，与上面同义的取同一值
        /// </summary>
        HOST = Host, HostSrc = Host, Create = Host, Update = Host, Delete = Host, Edit = Host,
        SQL = Sql, Control = Sql,
        Mysql = MySQL, MySQLSrc = MySQL, GogsMySQL = MySQL,
        MAIL = Mail, CLASS_MAIL = Mail, MailSrc = Mail, SendMail = Mail, GetMailInfo = Mail,
        Site = Other
    }
}

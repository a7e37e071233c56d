/*
 * Wraps a remote mail server's HTTP API as static calls that each build one form POST from a
 * CommonLib.Model.Mail settings object and return the response string unchanged. Every method
 * follows the same path: make MailUrl end in a slash, append "base/AddUserDomain", fill a
 * NameValueCollection with SignOutKey, AccessKey and one payload field, then pass it to
 * Helper.GetHTML with POST and Encoding.Default. The methods share no state and all post to the
 * same path, so the fixed SignOutKey value and the payload are what tell the requests apart.
 * Payloads with several values are joined with "&&" in a fixed field order.
 */
using System;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using CommonLib;

namespace Core.Mail
{
    /// <summary>
    /// Holds no state, so nothing has to be created or called first, but every call reads
    /// mail.MailUrl and mail.MailAPIPass.
    /// </summary>
    public class Manage
    {
        /// <summary>
        /// Registers a whole mail domain in one request. Unlike every other method here, SignOutKey
        /// is the literal "true" rather than a fixed random-looking value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string AddUserDomain(CommonLib.Model.Mail mail)
        {
            string url = mail.MailUrl;
            // A null MailUrl throws NullReferenceException here, before any request. The check
            // prevents a doubled slash: "abc" and "abc/" both become "abc/base/AddUserDomain", and
            // an empty MailUrl becomes "/base/AddUserDomain".
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            url += "base/AddUserDomain";
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("SignOutKey", "true");
            nvc.Add("AccessKey", mail.MailAPIPass);
            // Six values in this order: Domain, Domainmxuser, username, userpass, Domainmxsize,
            // then DomainEndDate as yyyy-MM-dd HH:mm:ss on a 24-hour clock. A null string field
            // concatenates as empty, so its slot stays between the delimiters and later positions
            // do not shift.
            nvc.Add("Domain", mail.Domain + "&&" + mail.Domainmxuser + "&&" + mail.username + "&&" + mail.userpass + "&&" + mail.Domainmxsize + "&&" + mail.DomainEndDate.ToString("yyyy-MM-dd HH:mm:ss"));
            // Encoding.Default is the platform default, the system ANSI code page on .NET
            // Framework and UTF-8 on .NET Core and later. No status is checked, so callers must
            // interpret whatever text comes back.
            return Helper.GetHTML(url, nvc, Method.POST, Encoding.Default);
        }


        /// <summary>
        /// Only mail.Domain goes into the payload; the other domain settings on mail are not sent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DelUserDomain(CommonLib.Model.Mail mail)
        {
            string url = mail.MailUrl;
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            url += "base/AddUserDomain";
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("SignOutKey", "Dx5i3aUCoHpWlLr0");
            nvc.Add("AccessKey", mail.MailAPIPass);
            nvc.Add("Domain", mail.Domain);
            return Helper.GetHTML(url, nvc, Method.POST, Encoding.Default);
        }


        /// <summary>
        /// The only method without a Domain field. It sends a Key field filled from
        /// CommonLib.Helper.RandNum(16) instead of anything taken from mail.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string TestMailServer(CommonLib.Model.Mail mail)
        {
            string url = mail.MailUrl;
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            url += "base/AddUserDomain";
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("SignOutKey", "quyTyFg3SJoPdEa1");
            nvc.Add("AccessKey", mail.MailAPIPass);
            nvc.Add("Key", CommonLib.Helper.RandNum(16));
            return Helper.GetHTML(url, nvc, Method.POST, Encoding.Default);
        }

        /// <summary>
        /// Same request shape as DelUserDomain, with a different SignOutKey and mail.Domain as the
        /// sole payload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetManageDomainInfo(CommonLib.Model.Mail mail)
        {
            string url = mail.MailUrl;
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            url += "base/AddUserDomain";
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("SignOutKey", "Yg7q1IRrtvpx9f2B");
            nvc.Add("AccessKey", mail.MailAPIPass);
            nvc.Add("Domain", mail.Domain);
            return Helper.GetHTML(url, nvc, Method.POST, Encoding.Default);
        }


        /// <summary>
        /// Sends only mail.Domain, so the result depends on what the server returns for that
        /// domain.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetUserByDomain(CommonLib.Model.Mail mail)
        {
            string url = mail.MailUrl;
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            url += "base/AddUserDomain";
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("SignOutKey", "j0f3Ahezaxd7RgV1");
            nvc.Add("AccessKey", mail.MailAPIPass);
            nvc.Add("Domain", mail.Domain);
            return Helper.GetHTML(url, nvc, Method.POST, Encoding.Default);
        }

        /// <summary>
        /// The MailUser argument, not mail.Domain, goes under the "Domain" key. DelMailUser,
        /// CheckIsUser, GetUserSize and GetUserState send their payload the same way.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string IsDomainAdmin(CommonLib.Model.Mail mail, string MailUser)
        {
            string url = mail.MailUrl;
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            url += "base/AddUserDomain";
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("SignOutKey", "s2NQbjweefJ43xYg");
            nvc.Add("AccessKey", mail.MailAPIPass);
            nvc.Add("Domain", MailUser);
            return Helper.GetHTML(url, nvc, Method.POST, Encoding.Default);
        }

        /// <summary>
        /// 删除邮箱用户
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DelMailUser(CommonLib.Model.Mail mail, string MailUser)
        {
            string url = mail.MailUrl;
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            url += "base/AddUserDomain";
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("SignOutKey", "myfdZdQe0pKot6jH");
            nvc.Add("AccessKey", mail.MailAPIPass);
            nvc.Add("Domain", MailUser);
            return Helper.GetHTML(url, nvc, Method.POST, Encoding.Default);
        }

        /// <summary>
        /// 检查指定邮箱是否存在
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CheckIsUser(CommonLib.Model.Mail mail, string MailUser)
        {
            string url = mail.MailUrl;
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            url += "base/AddUserDomain";
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("SignOutKey", "g13S76aiBzTL2NUK");
            nvc.Add("AccessKey", mail.MailAPIPass);
            nvc.Add("Domain", MailUser);
            return Helper.GetHTML(url, nvc, Method.POST, Encoding.Default);
        }

        /// <summary>
        /// 修改用户密码
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ChangeUserPass(CommonLib.Model.Mail mail, string MailUser, string NewPassWord)
        {
            string url = mail.MailUrl;
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            url += "base/AddUserDomain";
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("SignOutKey", "rotPU0pIjC2GBATi");
            nvc.Add("AccessKey", mail.MailAPIPass);
            // User first, then the new password: "bob@site" and "pw1" give "bob@site&&pw1".
            nvc.Add("Domain", MailUser + "&&" + NewPassWord);
            return Helper.GetHTML(url, nvc, Method.POST, Encoding.Default);
        }

        /// <summary>
        /// 修改用户空间
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ChaSizeState(CommonLib.Model.Mail mail, string MailUser, int NewSize, bool IsDisplay)
        {
            string url = mail.MailUrl;
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            url += "base/AddUserDomain";
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("SignOutKey", "KisXg8cea3mDkvry");
            nvc.Add("AccessKey", mail.MailAPIPass);
            // bool.ToString yields "True" or "False", lowered here to "true" or "false". For
            // example, user "bob@site", size 200 and true give "bob@site&&200&&true".
            nvc.Add("Domain", MailUser + "&&" + NewSize + "&&" + IsDisplay.ToString().ToLower());
            return Helper.GetHTML(url, nvc, Method.POST, Encoding.Default);
        }

        /// <summary>
        /// 获取用户空间
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetUserSize(CommonLib.Model.Mail mail, string MailUser)
        {
            string url = mail.MailUrl;
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            url += "base/AddUserDomain";
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("SignOutKey", "sHXHp3luAMjwSnCh");
            nvc.Add("AccessKey", mail.MailAPIPass);
            nvc.Add("Domain", MailUser);
            return Helper.GetHTML(url, nvc, Method.POST, Encoding.Default);
        }

        /// <summary>
        /// 获取用户状态
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetUserState(CommonLib.Model.Mail mail, string MailUser)
        {
            string url = mail.MailUrl;
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            url += "base/AddUserDomain";
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("SignOutKey", "g17zZMFLSfE9iv5h");
            nvc.Add("AccessKey", mail.MailAPIPass);
            nvc.Add("Domain", MailUser);
            return Helper.GetHTML(url, nvc, Method.POST, Encoding.Default);
        }

        /// <summary>
        /// 添加邮箱用户
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string AddMailUser(CommonLib.Model.Mail mail, string MailUser, string LoginPass, int MailSize)
        {
            string url = mail.MailUrl;
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            url += "base/AddUserDomain";
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("SignOutKey", "GB8oUDkSfVtkYczp");
            nvc.Add("AccessKey", mail.MailAPIPass);
            // The third value is the text after the first '@': "bob@site", "pw" and 100 give
            // "bob@site&&pw&&site&&100". With no '@', index 1 does not exist and
            // IndexOutOfRangeException is thrown before any request is sent. With "a@b@c" only "b"
            // is used, and a null MailUser throws NullReferenceException.
            nvc.Add("Domain", MailUser + "&&" + LoginPass + "&&" + MailUser.Split('@')[1] + "&&" + MailSize);
            return Helper.GetHTML(url, nvc, Method.POST, Encoding.Default);
        }

        /// <summary>
        /// 续费邮箱域名时间
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ChaDomainEndDate(CommonLib.Model.Mail mail)
        {
            string url = mail.MailUrl;
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            url += "base/AddUserDomain";
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("SignOutKey", "si1OmVgtNA36Cpb8");
            nvc.Add("AccessKey", mail.MailAPIPass);
            // The order is the reverse of AddUserDomain: the end date comes first, then the
            // domain, using the same yyyy-MM-dd HH:mm:ss format.
            nvc.Add("Domain",
                mail.DomainEndDate.ToString("yyyy-MM-dd HH:mm:ss") + "&&" + mail.Domain);
            return Helper.GetHTML(url, nvc, Method.POST, Encoding.Default);
        }

        /// <summary>
        /// Sends the domain and its Domainmxsize joined as "domain&amp;&amp;size", and reads no
        /// other field of mail.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ChaDomainMxSize(CommonLib.Model.Mail mail)
        {
            string url = mail.MailUrl;
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            url += "base/AddUserDomain";
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("SignOutKey", "e6ANzdUsqCMWZgrK");
            nvc.Add("AccessKey", mail.MailAPIPass);
            nvc.Add("Domain", mail.Domain + "&&" + mail.Domainmxsize);
            return Helper.GetHTML(url, nvc, Method.POST, Encoding.Default);
        }

        /// <summary>
        /// Sends the domain and its Domainmxuser joined as "domain&amp;&amp;value". It shares the
        /// payload shape of ChaDomainMxSize but uses its own SignOutKey.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ChaDomainMxUser(CommonLib.Model.Mail mail)
        {
            string url = mail.MailUrl;
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            url += "base/AddUserDomain";
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("SignOutKey", "Iro0NjuFsVQtC2WA"); 
            nvc.Add("AccessKey", mail.MailAPIPass);
            nvc.Add("Domain", mail.Domain + "&&" + mail.Domainmxuser);
            return Helper.GetHTML(url, nvc, Method.POST, Encoding.Default);
        }
    }
}

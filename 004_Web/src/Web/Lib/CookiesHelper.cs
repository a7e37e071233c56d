using System;
using System.Web;

namespace Web.Lib
{
    /// <summary>
    /// Cookies读写,值按Url编码保存
    /// </summary>
    public class CookiesHelper
    {
        public static void SetCookies(string name, string value)
        {
            SetCookies(name, value, null, null);
        }

        /// <param name="expires">为空时为会话Cookie</param>
        /// <param name="domain">当前站点域名(Cookie只对当前主机有效)</param>
        public static void SetCookies(string name, string value, DateTime? expires, string domain)
        {
            HttpCookie cookie = new HttpCookie(name, HttpUtility.UrlEncode(value ?? ""));
            cookie.HttpOnly = true;
            if (expires.HasValue)
            {
                cookie.Expires = expires.Value;
            }
            HttpContext.Current.Response.Cookies.Set(cookie);
            // ASP.NET on IIS shows a cookie set in the response to the same request; Mono does not
            HttpContext.Current.Request.Cookies.Set(cookie);
        }

        public static string GetCookiesValue(string name)
        {
            HttpCookie cookie = HttpContext.Current.Request.Cookies[name];
            return cookie == null ? "" : HttpUtility.UrlDecode(cookie.Value);
        }

        public static void ClearCookies(string name, string domain)
        {
            SetCookies(name, "", DateTime.Now.AddDays(-1), domain);
        }
    }
}

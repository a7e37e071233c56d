/*
 * Saves and returns the manager back-office's left-menu state in a cookie named
 * "managerMenuCookie". Action "set" stores the postMenuarr value and echoes it, and Action "get"
 * writes back whatever the cookie holds. Any other Action writes nothing, and no signature check
 * is made.
 */
using System;
using System.Web;
using Web.Lib;
using CommonLib;
using System.Runtime.CompilerServices;

namespace Web.CommAPI.SYS
{
    /// <summary>
    /// 管理后台左侧菜单状态保存
    /// </summary>
    public class ManagerMenuCookie : IHttpHandler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCookie()
        {
            string postMenuarr = GetRequest.GetString("postMenuarr", Method.GetAndPost, "");
            // The posted value is stored as given, with an empty string when the parameter is
            // absent.
            CookiesHelper.SetCookies("managerMenuCookie", postMenuarr);
            HttpContext.Current.Response.Write(postMenuarr);
            HttpContext.Current.Response.End();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetCookie()
        {
            string getMenuarr = CookiesHelper.GetCookiesValue("managerMenuCookie");
            HttpContext.Current.Response.Write(getMenuarr);
            HttpContext.Current.Response.End();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            // nosniff makes browsers keep the echoed cookie text as plain text instead of guessing
            // another content type.
            context.Response.AddHeader("X-Content-Type-Options", "nosniff");
            string Action = GetRequest.GetString("Action", Method.GetAndPost, "");
            switch (Action)
            {
                case "set":
                    SetCookie();
                    break;
                case "get":
                    GetCookie();
                    break;
            }
        }

        public bool IsReusable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return false;
            }
        }
    }
}

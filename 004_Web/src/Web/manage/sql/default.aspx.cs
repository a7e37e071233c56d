/*
 * Serves the SQL user's main page. A POST first checks a submitted login name and password against
 * the stored user row and, on a match, writes the SQL-user cookie. Then the name is read back
 * through Fast.GetLoginUser, that user's row is loaded, and a query value selects DefaultAct or
 * ClearDBLog. Both actions send the user's server details and DBName to Fast.SendMsg and show
 * BackInfo on failure. The row is finally passed to th.
 */
using System;
using System.Linq;
using System.Web;
using System.Text;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

using Newtonsoft.Json;

using BLL;

using Web.Lib;

using CommonLib;
using CommonLib.Enums;

namespace Web.manage.sql
{
    public class _default : PageBase
    {
        #region 构造函数
        public _default()
        {
            bhu = new SQLUser();

        }
        #endregion

        protected SQLUser bhu;

        protected System.Web.UI.HtmlControls.HtmlForm form1;

        #region 页面事件
        protected void Page_Load(object sender, EventArgs e)
        {
            #region 2013-12-27 登录
            // Login runs only for POST, and the method is compared case-insensitively; other
            // requests go straight to the cookie lookup.
            if (Request.HttpMethod.ToLower() == "post")
            {
                string user = CommonLib.GetRequest.GetString(Helper.Decode("5L2/55So5ZCN"), Method.Form);
                string pass = CommonLib.GetRequest.GetString(Helper.Decode("5L9/64Wu3w+B15AB"), Method.Form, "");


                if (!CommonLib.Helper.CheckRegex(user, CommonLib.RegexString.Regex_EnUserName))
                {
                    Fast.ShowMsg(Helper.Decode("6ZSZ6K+v"), Helper.Decode("5L2/55So5ZCN5Z+65pys6KaB5rGC5Liq5aSn5bCP5YaZ5Zyf5pWw"));
                }


                if (string.IsNullOrEmpty(pass))
                {
                    Fast.ShowMsg(Helper.Decode("6ZSZ6K+v"), Helper.Decode("5L9/64Wu3w+B15AB5LiN6IO95Li656m66aG76ZSu5bCP57yW77yB"));
                }

                // Single quotes in the name are doubled, the usual SQL string escape, and a null
                // name becomes empty before it is spliced between two decoded filter fragments;
                // for example, O'Neil becomes O''Neil.
                DataRowCollection user_Info = bhu.GetList(Helper.Decode("bG9naW5uYW1lID0n") + (user ?? "").Replace("'", "''") + Helper.Decode("JyA=")).Tables[0].Rows;
                if (user_Info.Count <= 0)
                {
                    Fast.ShowMsg(Helper.Decode("6ZSZ6K+v"), Helper.Decode("5qC55o2u5L2/55So55qE55So5oi35ZCN6LSm5oi35LiN5a2Y5Zyo"));

                }

                // LoginPass is DES-decrypted and compared with the plain submitted password by
                // ordinal equality; the cookie then stores the login name for the request host.
                if (CommonLib.Helper.DecryptDES((string)user_Info[0]["LoginPass"]) != pass)
                {
                    Fast.ShowMsg(Helper.Decode("6ZSZ6K+v"), Helper.Decode("5L2/55So5ZCN5a+G56CB6ZSZ6K+v77yB"));
                }
                CookiesHelper.SetCookies(CookiesType.Control_SQLUser.ToString(),
                    user,
                    null,
                    Request.Url.Host);

            }
            #endregion

            // The lowercased path has one decoded fragment replaced by another before
            // Fast.GetLoginUser reads the cookie; the returned name is quote-escaped as in the
            // login lookup.
            string action = Fast.GetLoginUser(CookiesType.Control_SQLUser.ToString(), Request.Path.ToLower().Replace(Helper.Decode("L21hbmFnZS9zcWwvZGVmYXVsdC5hc3B4"), Helper.Decode("L2RlZmF1bHQuYXNweA==")));
            DataRowCollection SQL = bhu.GetList(Helper.Decode("Kg=="), -1, Helper.Decode("bG9naW5uYW1lID0n") + (action ?? "").Replace("'", "''") + Helper.Decode("JyA="), Helper.Decode("MTE=")).Tables[0].Rows;
            #region 执行SQL
            string func = GetRequest.GetString(Helper.Decode("Rg=="), Method.Get);
            // Only "ClearDBLog" is recognised; any other value, or none, runs DefaultAct.
            switch (func)
            {
                case "ClearDBLog":
                    ClearDBLog(SQL);
                    break;
                default:
                    DefaultAct(SQL);
                    break;

            }
            #endregion

            // SQL[0] goes to th after either action, so this page needs the lookup to return a
            // row.
            th.Put(Helper.Decode("SlNPTg=="), SQL[0]);

            th.Display(Helper.Decode("L21hbmFnZS9zcWwvZGVmYXVsdC5odG0="));

        }
        #endregion

        #region 默认执行SQL
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void DefaultAct(DataRowCollection SQL)
        {
            // The (int) cast unboxes ServerId and needs an Int32 column. The payload joins admin
            // name, port, decrypted admin password and DBName with ACTION_API_SplitStr, and
            // ServerId is passed alongside.
            Model.Servers server = new BLL.Servers().GetModel((int)SQL[0]["ServerId"]);
            var result = Fast.SendMsg(ActionClass.SQL, ActionSQL.GetState, server.Server_SQLAdmin + ConfigKeys.ACTION_API_SplitStr +
                                                                         server.Server_SQLPort + ConfigKeys.ACTION_API_SplitStr +
                                                                         Helper.DecryptDES(server.Server_SQLPwd) + ConfigKeys.ACTION_API_SplitStr +
                                                                         SQL[0]["DBName"], (int)SQL[0]["ServerId"]);
            if (!result.ReturnState)
            {
                Fast.ShowMsg(Helper.Decode("6ZSZ6K+v"), result.BackInfo.ToString());
            }

            // BackInfo must be a JSON string array of at least two entries; entries 0 and 1 go to
            // th under separate decoded keys.
            string[] SQLData = JsonConvert.DeserializeObject<string[]>(result.BackInfo.ToString());

            th.Put(Helper.Decode("U3FsU2l6ZQ=="), SQLData[0]);
            th.Put(Helper.Decode("U3FsTG9n"), SQLData[1]);
        }
        #endregion

        #region 清理数据库日志
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void ClearDBLog(DataRowCollection SQL)
        {
            Model.Servers server = new BLL.Servers().GetModel((int)SQL[0]["ServerId"]);
            // This sends the same payload as DefaultAct but with ActionSQL.ClearDBLog, so a format
            // change must be made in both methods.
            var result = Fast.SendMsg(ActionClass.SQL, ActionSQL.ClearDBLog, server.Server_SQLAdmin + ConfigKeys.ACTION_API_SplitStr +
                                                                 server.Server_SQLPort + ConfigKeys.ACTION_API_SplitStr +
                                                                 Helper.DecryptDES(server.Server_SQLPwd) + ConfigKeys.ACTION_API_SplitStr +
                                                                 SQL[0]["DBName"], (int)SQL[0]["ServerId"]);

            if (!result.ReturnState)
            {
                Fast.ShowMsg(Helper.Decode("6ZSZ6K+v"), result.BackInfo.ToString());
            }

            //返回成功
            Fast.ShowMsg(Helper.Decode("5oiQ5Yqf"),
                         Helper.Decode("5pWw5o2u5bqT5riF55CG5oiQ5Yqf77yB"),
                         Request.Path.Replace(Helper.Decode("YWN0aW9uPUNsZWFyREJMb2c="), Helper.Decode("YWN0aW9uPURlZmF1bHRBY3Q=")));

        }
        #endregion

    }
}

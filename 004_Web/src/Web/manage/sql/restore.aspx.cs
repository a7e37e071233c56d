/*
 * Handles the restore page for the logged-in SQL user, whose row is loaded from the SQL-user
 * cookie before anything else. A query value picks one of three paths. DefaultAct renders the row.
 * CreateFTP sends an ActionSQL.CreateFTP request at most once per calendar day and stores its
 * reply in the user record. ReStore checks a captcha and sends an ActionSQL.ReStore request for
 * the stored backup path. Both remote calls join seven row values with a decoded separator and
 * pass a decoded int column as the last Fast.SendMsg argument.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using Newtonsoft.Json;

using Web.Lib;

using CommonLib;
using CommonLib.Enums;

namespace Web.manage.sql
{
    public class restore : PageBase
    {
        #region 构造函数
        public restore()
        {
            bhu = new BLL.SQLUser();

        }
        #endregion

        protected BLL.SQLUser bhu;

        protected System.Web.UI.HtmlControls.HtmlForm form1;

        #region 页面事件
        protected void Page_Load(object sender, EventArgs e)
        {
            string action = Fast.GetLoginUser(CookiesType.Control_SQLUser.ToString(), Request.Path.ToLower().Replace(Helper.Decode("L21hbmFnZS9zcWwvcmVzdG9yZS5hc3B4"), Helper.Decode("L3Jlc3RvcmUuYXNweA==")));

            DataRowCollection SQL = bhu.GetList(Helper.Decode("Kg=="), -1, Helper.Decode("bG9naW5uYW1lID0n") + (action ?? "").Replace("'", "''") + Helper.Decode("JyA="), Helper.Decode("MTE=")).Tables[0].Rows;

            #region 执行SQL
            string method = GetRequest.GetString(Helper.Decode("bWV0aG9k"), Method.Get);
            // The raw query value is handed to th before dispatch, so it is set for every branch,
            // including an empty or unknown one.
            th.Put(Helper.Decode("bWV0aG9k"), method);
            // Matching is exact and case-sensitive: "ReStore" and "CreateFTP" run their actions,
            // and anything else runs DefaultAct, the only branch here that calls th.Display.
            switch (method)
            {
                case "ReStore":
                    ReStore(SQL);
                    break;

                case "CreateFTP":
                    CreateFTP(SQL);
                    break;
                default:
                    DefaultAct(SQL);
                    break;
            }
            #endregion

        }
        #endregion

        #region 数据库还原共享
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void DefaultAct(DataRowCollection SQL)
        {
            th.Put(Helper.Decode("SlNPTg=="), SQL[0]);
            th.Display(Helper.Decode("L21hbmFnZS9zcWwvcmVzdG9yZS5odG0="));
        }
        #endregion

        #region 创建FTP
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void CreateFTP(DataRowCollection SQL)
        {
            // The record is reloaded by its Id column so it can be updated. Comparing
            // ReStoreDate.Date with DateTime.Now.Date allows one call per local calendar day: a
            // call at 09:00 blocks another at 17:00 the same day, but not one just after midnight.
            Model.SQLUser model = bhu.GetModel((int)SQL[0][Helper.Decode("SWQ=")]);

            if (model.ReStoreDate.Date == DateTime.Now.Date)
            {
                Fast.ShowMsg(Helper.Decode("6ZSZ6K+v"), Helper.Decode("5LuK5aSp5bey57uP5a+55pys5bqT6L+b6KGM6L+H5Z2a5pyN77yB"));
            }

            // The third of the seven values is DES-decrypted; the separator here is a decoded
            // string, not ACTION_API_SplitStr as in the other SQL pages.
            var result = Fast.SendMsg(ActionClass.SQL, ActionSQL.CreateFTP, SQL[0][Helper.Decode("c3FsaXA=")] + Helper.Decode("OiI=") +
                                                                            SQL[0][Helper.Decode("c3FscG9ydA==")] + Helper.Decode("OiI=") +
                                                                            Helper.DecryptDES(SQL[0][Helper.Decode("c3FscGFzcw==")].ToString()) + Helper.Decode("OiI=") +
                                                                            SQL[0][Helper.Decode("ZnRwdXNlcg==")] + Helper.Decode("OiI=") +
                                                                            SQL[0][Helper.Decode("c3FsdXNlcg==")] + Helper.Decode("OiI=") +
                                                                            SQL[0][Helper.Decode("Y2F0YWxvZ3M=")] + Helper.Decode("OiI=") +
                                                                            SQL[0][Helper.Decode("Y29uc3Q=")], (int)SQL[0][Helper.Decode("cG9ydA==")]);

            if (!result.ReturnState)
            {
                Fast.ShowMsg(Helper.Decode("6ZSZ6K+v"), result.BackInfo.ToString());
            }

            // BackInfo must be a JSON string array with at least two entries. They are joined with
            // a decoded separator into ReStoreFtp, and ReStoreDate is stamped with the current
            // time, which the same-day check above reads next time.
            string[] backInfo = JsonConvert.DeserializeObject<string[]>(result.BackInfo.ToString());

            model.ReStoreFtp = backInfo[0] + Helper.Decode("IyMjIw==") + backInfo[1];
            model.ReStoreDate = DateTime.Now;
            bhu.Update(model);

            //返回成功
            Fast.ShowMsg(Helper.Decode("5oiQ5Yqf"),
                         Helper.Decode("ZnRw6YCa57Wh5Yib5bu65oiQ5Yqf77yM55So5oi35LiN6IO95b2T5pWw5o2u5bqT5Z+65pys5pON5L2c5Y+q6IO95Zyo5Z+65pys5pON5L2c5a6M5oiQ5pe255So77yB"),
                         Request.Path.Replace(Helper.Decode("YWN0aW9uPUNyZWF0ZUZUUA=="), Helper.Decode("YWN0aW9uPURlZmF1bHRBY3Q=")));

        }
        #endregion

        #region 数据库还原
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void ReStore(DataRowCollection SQL)
        {
#region 验证码
            string checkCode = CommonLib.GetRequest.GetString("CheckCode", Method.Get);
            // The code from the query must be non-empty and equal, case-sensitively, to
            // Session["CheckCode"]; a missing session entry is treated as an empty string.
            if (string.IsNullOrEmpty(checkCode))
            {
                Fast.ShowMsg(Helper.Decode("6ZSZ6K+v"), WebErr.验证码错误.ToString());
            }

            string sessionCode = "";
            if (Session["CheckCode"] != null)
                sessionCode = Session["CheckCode"].ToString();
            if (checkCode != sessionCode)
            {
                Fast.ShowMsg(Helper.Decode("6ZSZ6K+v"), WebErr.验证码错误.ToString());
            }
            #endregion

            #region 发送还原请求
            // The backup path column must be non-empty. Only the text before its first '|' is
            // sent: "a.bak|b.bak" sends "a.bak", and a value with no '|' is sent whole.
            string sqlpath = SQL[0][Helper.Decode("c3FscGF0aA==")].ToString();
            if (string.IsNullOrEmpty(sqlpath))
            {
                Fast.ShowMsg(Helper.Decode("6ZSZ6K+v"), Helper.Decode("5aSH5Lu95paH5Lu25LiN5a2Y5Zyo"));
            }

            // The payload mirrors CreateFTP's, except that the sixth value comes from a different
            // decoded column and the seventh is the backup path.
            string reVar = (SQL[0][Helper.Decode("c3FsaXA=")] + Helper.Decode("OiI=") +
                                                                 SQL[0][Helper.Decode("c3FscG9ydA==")] + Helper.Decode("OiI=") +
                                                                 Helper.DecryptDES(SQL[0][Helper.Decode("c3FscGFzcw==")].ToString()) + Helper.Decode("OiI=") +
                                                                 SQL[0][Helper.Decode("ZnRwdXNlcg==")] + Helper.Decode("OiI=") +
                                                                 SQL[0][Helper.Decode("c3FsdXNlcg==")] + Helper.Decode("OiI=") +
                                                                 SQL[0][Helper.Decode("c3Fsbmw=")] + Helper.Decode("OiI=") +
                                                                 sqlpath.Split('|')[0]);

            var result = Fast.SendMsg(ActionClass.SQL, ActionSQL.ReStore, reVar, (int)SQL[0][Helper.Decode("cG9ydA==")]);

            if (!result.ReturnState)
            {
                Fast.ShowMsg(Helper.Decode("6ZSZ6K+v"), result.BackInfo.ToString());
            }

            //返回成功
            Fast.ShowMsg(Helper.Decode("5oiQ5Yqf"),
                         Helper.Decode("5pWw5o2u5bqT6L+Y5Y6f5oiQ5Yqf77yB"),
                         Request.Path.Replace(Helper.Decode("YWN0aW9uPVJlU3RvcmU="), Helper.Decode("YWN0aW9uPURlZmF1bHRBY3Q=")));
            #endregion



        }
        #endregion




    }
}

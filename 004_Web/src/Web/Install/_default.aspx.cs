/*
 * Runs a three-step site installer chosen by the Action query value. Page_Load first checks
 * whether the install has finished, then dispatches to a step. The default step executes a
 * database script on postback and redirects to the login page. Step2 seeds the administrator
 * member, settings, categories, cities, a template and its ad places, then redirects to Step3.
 * Step3 stores the administrator's user name and hashed password, and it refuses to run without
 * member 1, which Step2 creates. Each step shows its own panel and does its work only on postback.
 */
using MySql.Data.MySqlClient;
using System;
using System.Configuration;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.IO;
using BLL;
using Model;
using DBUtility;
using CommonLib;


namespace Web.Install
{
    public partial class _default : System.Web.UI.Page
    {
        /// <summary>
        /// Action is read from the query string only and defaults to an empty string, so a request
        /// without it lands on the first step in Page_Load's switch.
        /// </summary>
        protected string Action = GetRequest.GetString("Action", Method.Get, "");

        #region 默认
        /// <summary>
        /// Runs only on postback; a plain GET just shows the first panel.
        /// </summary>
        private void ActionDefault()
        {
            this.Title = "网站安装";
            UI_Step1.Visible = true;


            if (this.IsPostBack)
            {
                // If the member table already exists, the script has already run, so the step goes
                // straight to the login page instead of executing the script again.
                if (DbHelperSQL.TabExists("brabenix_Member"))
                {
                    Response.Redirect("../AdminManager/Login.aspx");
                }
                // The script name is built from the configured database type in upper case, so the
                // file on disk must use the upper-case type in its name whatever case the config
                // uses.
                string sqlFile = Server.MapPath("Gao3Cms_" + DBUtility.MyConfigHelper.Sql_Type.ToUpper() + ".sql");
                if (!System.IO.File.Exists(sqlFile))
                {
                    Response.Write("安装脚本文件不存在!");
                    Response.End();
                }
                string fileStr = System.IO.File.ReadAllText(sqlFile, Encoding.UTF8);

                string fileStrByGo = fileStr;

                // Statements are separated by "-->" markers. RemoveEmptyEntries drops empty
                // pieces, so "A-->-->B" yields two commands, not three.
                string[] sqlArray = fileStrByGo.Split(new string[] { "-->" }, StringSplitOptions.RemoveEmptyEntries);


                SqlCommand cmd = new SqlCommand();
                // All chunks run in file order on one connection. An exception from any chunk
                // propagates out of the loop, so later chunks are not executed and the redirect
                // below is not reached.
                using (SqlConnection conn = new SqlConnection(DbHelperSQL.connectionString))
                {
                    conn.Open();

                    for (int i = 0; i < sqlArray.Length; i++)
                    {
                        using (cmd = new SqlCommand(sqlArray[i], conn))
                        {
                            cmd.ExecuteNonQuery();
                        }
                    }

                    conn.Close();
                }

                Response.Redirect("../AdminManager/Login.aspx");
            }


        }
        ///<summary>
        ///新增广告位.
        ///</summary>
        private int AddAdPlace(string PlaceName, int PlaceIndex, int TemplateId, string PicSizeInfo, bool IsPlural)
        {
            // Returns whatever AdPlace.Add returns; Step2 ignores the value.
            BLL.AdPlace bll = new BLL.AdPlace();
            Model.AdPlace model = new Model.AdPlace();

            model.PicSizeInfo = PicSizeInfo;
            model.PlaceIndex = PlaceIndex;
            model.PlaceName = PlaceName;
            model.TemplateId = TemplateId;
            model.IsPlural = IsPlural;

            return bll.Add(model);
        }
        #endregion

        #region 第二步
        private void Step2()
        {
            this.Title = "网站参数设置 - 网站安装";
            UI_Step2.Visible = true;

            if (this.IsPostBack)
            {
                #region 初始化管理员.
                BLL.Member adminBll = new BLL.Member();
                // Member 1 is treated as the administrator and is created only when missing, so
                // posting this step again does not add a second one. Its UserName and PassWord
                // stay empty until Step3 fills them, which is why Page_Load still lets the
                // installer run after this step.
                Model.Member adminModel = adminBll.GetModel(1);
                if (adminModel == null)
                {
                    adminModel = new Model.Member();

                    adminModel.Activation = true;
                    adminModel.Address = "";
                    adminModel.AddTime = DateTime.Now;
                    adminModel.AgentUserId = 0;
                    adminModel.CTCode = "TECH";
                    adminModel.Email = "";
                    adminModel.Enabled = true;
                    adminModel.IsAgent = true;
                    adminModel.IsCompany = true;
                    adminModel.Mobile = "";
                    adminModel.Name = "";
                    adminModel.PassWord = "";
                    adminModel.QQ = "";
                    adminModel.RegIp = Lib.Fast.GetUserIP();
                    adminModel.Tel = "";
                    adminModel.UserGrade = 0;
                    adminModel.UserMoney = 0;
                    adminModel.UserName = "";
                    adminModel.vCurrency = 0;
                    adminModel.Zip = "";

                    // The id returned by Add is kept because the settings row below stores it as
                    // AgentUserId.
                    adminModel.id = adminBll.Add(adminModel);
                }
                #endregion

                #region 初始化设置...
                BLL.Setting sBll = new BLL.Setting();
                // Settings row 1 follows the same create-if-missing rule. sModel must end up with
                // a valid id, because the template id is written back to it with Update at the end
                // of this step.
                Model.Setting sModel = sBll.GetModel(1);
                if (sModel == null)
                {
                    sModel = new Model.Setting();

                    sModel.AdminMail = "";
                    sModel.AgentUserId = adminModel.id;
                    sModel.BackMoney = 0;
                    sModel.BindDomain = "";
                    sModel.description = "";
                    sModel.FootContact = "Copyright © 2004-2010 www.cms-site.example, All Rights Reserved";
                    sModel.keywords = "";
                    sModel.MailTemplate = "";
                    sModel.OpenMail = true;
                    sModel.OpenPayOnline = false;
                    sModel.RegUserAgreement = 0;
                    sModel.SiteLogo = "";
                    sModel.SiteName = "";
                    sModel.SiteTel = "";
                    sModel.SiteTitle = "";
                    sModel.SmtpPass = "";
                    sModel.SmtpSender = "";
                    sModel.SmtpServer = "";
                    sModel.SmtpUserName = "";
                    sModel.UseActivation = false;
                    sModel.vCurrency = 0;

                    sModel.id = sBll.Add(sModel);
                }
                #endregion

                #region 初始化栏目.
                // Unlike member and settings, categories are added with no check for existing
                // rows, so each postback of this step inserts the full set again. One model object
                // is reused for every Add, and only the fields set before each call change.
                BLL.AllClass allClassBll = new BLL.AllClass();
                Model.AllClass allClassModel = new Model.AllClass();

                allClassModel.AgentUserId = 1;
                allClassModel.Child = 0;
                allClassModel.ChildStr = "0";
                allClassModel.ClassName = "首页";
                allClassModel.ClassType = -4;
                allClassModel.Depth = 0;
                allClassModel.Info = "";
                allClassModel.LinkUrl = "";
                allClassModel.Orders = 1;
                allClassModel.ParentId = 0;
                allClassModel.ParentStr = "0";
                allClassModel.RootId = 1;
                allClassModel.Target = 0;
                allClassBll.Add(allClassModel);

                allClassModel.Child = 9;
                allClassModel.ChildStr = "2,3,4,5,6,7,8,9,10";
                allClassModel.ClassName = "业务";
                allClassModel.Depth = 0;
                allClassModel.Orders = 2;
                allClassModel.ParentId = 0;
                allClassModel.ParentStr = "0";
                allClassModel.RootId = 2;
                allClassBll.Add(allClassModel);

                // From "全部" through "500米框架", the entries keep Depth 1, ParentId 2, ParentStr
                // "0,2", RootId 2 and ClassType -4 from this block. Only ChildStr, ClassName and
                // Orders change per entry.
                allClassModel.Child = 0;
                allClassModel.ChildStr = "3";
                allClassModel.ClassName = "全部";
                allClassModel.Depth = 1;
                allClassModel.Orders = 3;
                allClassModel.ParentId = 2;
                allClassModel.ParentStr = "0,2";
                allClassBll.Add(allClassModel);

                allClassModel.ChildStr = "4";
                allClassModel.ClassName = "公交站牌";
                allClassModel.Orders = 4;
                allClassBll.Add(allClassModel);


                allClassModel.ChildStr = "5";
                allClassModel.ClassName = "机场";
                allClassModel.Orders = 5;
                allClassBll.Add(allClassModel);

                allClassModel.ChildStr = "6";
                allClassModel.ClassName = "车载";
                allClassModel.Orders = 6;
                allClassBll.Add(allClassModel);

                allClassModel.ChildStr = "7";
                allClassModel.ClassName = "人行天桥";
                allClassModel.Orders = 7;
                allClassBll.Add(allClassModel);

                allClassModel.ChildStr = "8";
                allClassModel.ClassName = "媒体垂直";
                allClassModel.Orders = 8;
                allClassBll.Add(allClassModel);

                allClassModel.ChildStr = "9";
                allClassModel.ClassName = "户外大牌";
                allClassModel.Orders = 9;
                allClassBll.Add(allClassModel);

                allClassModel.ChildStr = "10";
                allClassModel.ClassName = "公交媒体";
                allClassModel.Orders = 10;
                allClassBll.Add(allClassModel);

                allClassModel.ChildStr = "11";
                allClassModel.ClassName = "500米框架";
                allClassModel.Orders = 11;
                allClassBll.Add(allClassModel);

                // The remaining entries switch to ClassType -1 at top level (Depth 0, ParentId 0).
                // Each has its own LinkUrl, and RootId rises by one per entry, from 3 here to 11
                // for the last.
                allClassModel.Child = 0;
                allClassModel.ChildStr = "12";
                allClassModel.ClassName = "NEW-关于";
                allClassModel.ClassType = -1;
                allClassModel.Depth = 0;
                allClassModel.Info = "";
                allClassModel.LinkUrl = "http://www.media-site.example/";
                allClassModel.Orders = 12;
                allClassModel.ParentId = 0;
                allClassModel.ParentStr = "0";
                allClassModel.RootId = 3;
                allClassModel.Target = 0;
                allClassBll.Add(allClassModel);

                allClassModel.ChildStr = "13";
                allClassModel.ClassName = "公司简介";
                allClassModel.LinkUrl = "/About/522.html";
                allClassModel.Orders = 13;
                allClassModel.RootId = 4;
                allClassBll.Add(allClassModel);

                allClassModel.ChildStr = "14";
                allClassModel.ClassName = "发展历程";
                allClassModel.LinkUrl = "/About/523.html";
                allClassModel.Orders = 14;
                allClassModel.RootId = 5;
                allClassBll.Add(allClassModel);

                allClassModel.ChildStr = "15";
                allClassModel.ClassName = "联系我们";
                allClassModel.LinkUrl = "/About/138.html";
                allClassModel.Orders = 15;
                allClassModel.RootId = 6;
                allClassBll.Add(allClassModel);

                allClassModel.ChildStr = "16";
                allClassModel.ClassName = "成功案例";
                allClassModel.LinkUrl = "/About/500.html";
                allClassModel.Orders = 16;
                allClassModel.RootId = 7;
                allClassBll.Add(allClassModel);

                allClassModel.ChildStr = "17";
                allClassModel.ClassName = "网络优势";
                allClassModel.LinkUrl = "/About/508.html";
                allClassModel.Orders = 17;
                allClassModel.RootId = 8;
                allClassBll.Add(allClassModel);

                allClassModel.ChildStr = "18";
                allClassModel.ClassName = "媒介优势";
                allClassModel.LinkUrl = "/About/94.html";
                allClassModel.Orders = 18;
                allClassModel.RootId = 9;
                allClassBll.Add(allClassModel);

                allClassModel.ChildStr = "19";
                allClassModel.ClassName = "新闻中心";
                allClassModel.LinkUrl = "/About/87.html";
                allClassModel.Orders = 19;
                allClassModel.RootId = 10;
                allClassBll.Add(allClassModel);

                allClassModel.ChildStr = "20";
                allClassModel.ClassName = "荣誉资质";
                allClassModel.LinkUrl = "/About/25.html";
                allClassModel.Orders = 20;
                allClassModel.RootId = 11;
                allClassBll.Add(allClassModel);

                #endregion 初始化栏目.

                #region 初始化减压城市.
                BLL.CT ctBll = new BLL.CT();
                // The city file holds '|'-separated entries of "code,name", so "A,x|B,y" adds two
                // rows. An entry without a comma, including an empty entry after a trailing '|',
                // makes tempArr[1] throw.
                string[] ctStr = System.IO.File.ReadAllText(Server.MapPath("/Config/CT.txt"), Encoding.UTF8).Split('|');
                // The same model instance is reused for every city; only CTCode and CTName are
                // reassigned per entry.
                Model.CT ctModel = new Model.CT();
                foreach (string s in ctStr)
                {
                    string[] tempArr = s.Split(',');
                    ctModel.CTCode = tempArr[0];
                    ctModel.CTName = tempArr[1];

                    ctBll.Add(ctModel);
                }
                #endregion

                BLL.Template templateBll = new BLL.Template();
                Model.Template templateModel = new Model.Template();

                templateModel.FloderName = "html";
                templateModel.TempName = "默认模板";
                templateModel.TempPic = "html/logo.jpg";
                // The value returned by Add is used as the template id both for the ten ad places
                // and for the settings row below.
                int templateId = templateBll.Add(templateModel);
                // The ad places use PlaceIndex 1 to 10, all with the same size text and IsPlural
                // true.
                AddAdPlace("首页-头部通栏", 1, templateId, "长:825,高:100", true);
                AddAdPlace("首页-头部轮换图片", 2, templateId, "长:825,高:100", true);
                AddAdPlace("首页-头部下方通栏图片", 3, templateId, "长:825,高:100", true);
                AddAdPlace("首页-头部下方左侧图片", 4, templateId, "长:825,高:100", true);
                AddAdPlace("首页-头部下方右侧图片", 5, templateId, "长:825,高:100", true);
                AddAdPlace("栏目列表-下方通栏图片", 6, templateId, "长:825,高:100", true);
                AddAdPlace("栏目列表-底部通栏图片", 7, templateId, "长:825,高:100", true);
                AddAdPlace("文章内容-顶部通栏图片", 8, templateId, "长:825,高:100", true);
                AddAdPlace("文章内容-右侧通栏图片", 9, templateId, "长:825,高:100", true);
                AddAdPlace("文章内容-文章内容下方图片", 10, templateId, "长:825,高:100", true);


                sModel.TemplateId = templateId;
                sBll.Update(sModel);

                // Redirecting makes the next request carry Action=Step3, so Page_Load routes it to
                // the final step.
                Response.Redirect("?Action=Step3");
            }
        }
        #endregion

        #region 最后一步
        private void Step3()
        {
            UI_Step3.Visible = true;

            this.Title = "设置成功 - 网站安装";

            if (this.IsPostBack)
            {
                // Method.Both lets each value come from either the query string or the posted
                // form.
                string userName = CommonLib.GetRequest.GetString("UserName", Method.Both, "");
                string pwd = CommonLib.GetRequest.GetString("pwd", Method.Both, "");
                string pwd2 = CommonLib.GetRequest.GetString("pwd2", Method.Both, "");

                // A password shorter than 6 characters, or one that differs from its confirmation,
                // triggers a message.
                if (pwd.Length < 6)
                {
                    Lib.Fast.ShowMsg("提示", "密码长度必须大于6位", "");
                }
                if (pwd != pwd2)
                {
                    Lib.Fast.ShowMsg("提示", "两次输入的密码不一致!", "");
                }


                BLL.Member mBll = new BLL.Member();
                Model.Member mModel = mBll.GetModel(1);
                // Without member 1, Step2 has not run, so the user is sent back there and nothing
                // is updated.
                if (mModel == null)
                {
                    Lib.Fast.ShowMsg("提示", "请先完成网站参数设置!", "?Action=Step2");
                    return;
                }

                mModel.UserName = userName;
                // Only the value from CommonLib.Helper.md5 is stored, not the plain password.
                mModel.PassWord = CommonLib.Helper.md5(pwd, 32);

                // Once member 1 has a non-empty UserName, Page_Load's installed check shows the
                // already-installed message on every later request.
                mBll.Update(mModel);

                Lib.Fast.ShowMsg("提示", "设置成功!", "/AdminManager/Login.aspx");
            }
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // This check runs before any step. The install counts as finished only when the member
            // table exists and member 1 has a non-empty UserName, so a table from step one, or a
            // nameless member from Step2, lets the installer continue.
            if (DBUtility.DbHelperSQL.TabExists("brabenix_Member"))
            {
                BLL.Member bll = new BLL.Member();
                Model.Member model = bll.GetModel(1);
                if (model != null && !string.IsNullOrEmpty(model.UserName))
                    Lib.Fast.ShowMsg("提示", "您已安装过该程序, 如需重新安装请先删除数据库", "../AdminManager/Login.aspx");
            }

            // Any Action other than Step2 or Step3, including an empty one, falls to the default
            // first step.
            switch (Action)
            {
                case "Step3":
                    Step3();
                    break;
                case "Step2":
                    Step2();
                    break;

                default:
                    ActionDefault();
                    break;
            }
        }

        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// UI_Step1 控件
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_Step1;

        /// <summary>
        /// UI_Step2 控件
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_Step2;

        /// <summary>
        /// UI_Step3 控件
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_Step3;
    }
}

/*
 * Orders a hosted SQL Server database account. CreateOrder validates the request and asks the
 * chosen server, through Web.Lib.Fast.SendMsg, to create the database and login. Only after the
 * server succeeds does it save a SQLUser row, charge the account, insert the order and raise the
 * product's sales count. The public properties carry the buyer's login, password, database name
 * and server id, plus the gift settings (IsPresent with its class type, control id and end date).
 * These and inherited members such as ProductId, UserId, IsFree, BuyTimeLength and DiyPar must be
 * set before CreateOrder runs. GoToManager, DelOrder and Renew start from the inherited
 * OrderModel.ControlId, the id of an existing SQLUser row.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using Web.OrderControl;
using CommonLib;
using Model;
using System.Text;

namespace Web.OrderControl
{
    /// <summary>
    /// SQL数据库订购
    /// </summary>
    public class SQL : Control
    {
        #region 参数类
        /// <summary>
        /// 是否是现成的
        /// </summary>
        private bool _IsPresent;
        /// <summary>
        /// 是否是现成的
        /// </summary>
        public bool IsPresent
        {
            get { return _IsPresent; }
            set { _IsPresent = value; }
        }
        /// <summary>
        /// 如果是现成的，所在的类型
        /// </summary>
        private int _PresentClassType;
        /// <summary>
        /// 如果是现成的，所在的类型
        /// </summary>
        public int PresentClassType
        {
            get { return _PresentClassType; }
            set { _PresentClassType = value; }
        }
        /// <summary>
        /// 如果是现成的，被赠送的控制器ID
        /// </summary>
        private int _PresentControlId;
        /// <summary>
        /// 如果是现成的，被赠送的控制器ID
        /// </summary>
        public int PresentControlId
        {
            get { return _PresentControlId; }
            set { _PresentControlId = value; }
        }

        /// <summary>
        /// 赠送的结束日期
        /// </summary>
        private DateTime _PresentEndDate;
        /// <summary>
        /// 赠送的结束日期
        /// </summary>
        public DateTime PresentEndDate
        {
            get { return _PresentEndDate; }
            set { _PresentEndDate = value; }
        }
        /// <summary>
        /// 登陆账号
        /// </summary>
        private string _LoginUser;
        /// <summary>
        /// 登陆账号
        /// </summary>
        public string LoginUser
        {
            get { return _LoginUser; }
            set { _LoginUser = value; }
        }
        /// <summary>
        /// 登陆密码
        /// </summary>
        private string _LoginPass;
        /// <summary>
        /// 登陆密码
        /// </summary>
        public string LoginPass
        {
            get { return _LoginPass; }
            set { _LoginPass = value; }
        }
        /// <summary>
        /// 数据库名
        /// </summary>
        private string _DBName;
        /// <summary>
        /// 数据库名
        /// </summary>
        public string DBName
        {
            get { return _DBName; }
            set { _DBName = value; }
        }
        /// <summary>
        /// 服务器Id
        /// </summary>
        private int _ServerId;
        /// <summary>
        /// 服务器Id
        /// </summary>
        public int ServerId
        {
            get { return _ServerId; }
            set { _ServerId = value; }
        }
        #endregion

        #region 进入订购管理页
        /// <summary>
        /// 进入订购管理页
        /// </summary>
        public override void GoToManager()
        {
            NameValueCollection Pars = new NameValueCollection();
            // Loads the SQLUser row for this order's control id; its stored login name and
            // password become the fields of the posted form.
            Model.SQLUser models = new BLL.SQLUser().GetModel(OrderModel.ControlId);

            FormModel _formModel = new FormModel()
            {
                action = HttpContext.Current.Request.Url.Scheme + "://" + HttpContext.Current.Request.Url.Host + ":" + HttpContext.Current.Request.Url.Port + "/Home/Login",
                FormId = "form1",
                method = Method.POST,
            };

            Pars.Clear();
            Pars.Add("UserName", models.LoginName);
            // The password is stored DES-encrypted (CreateOrder writes it with EncryptDES), so it
            // is decrypted here before being placed in the form.
            Pars.Add("UserPassword", CommonLib.Helper.DecryptDES(models.LoginPass));
            _formModel.Pars = Pars;

            // GetHTMLForm renders the form model as HTML and ShowMsg writes that markup out.
            Web.Lib.Fast.ShowMsg(GetHTMLForm(_formModel));
        }
        #endregion

        #region 创建订单
        /// <summary>
        /// 创建订单
        /// </summary>
        /// <returns></returns>
        public override ReturnModel CreateOrder()
        {
            // Every failed check returns rModel with ReturnState false and a message; all checks
            // run before the remote call and before any insert or update, so a rejected request
            // writes nothing.
            ReturnModel rModel = new ReturnModel();
            Model.SQLUser model = new Model.SQLUser();
            BLL.SQLUser bll = new BLL.SQLUser();
            //获取产品
            ModelProduct = BLLProduct.GetModel(ProductId);

            //如果是单个实例，判断该用户是否已经购买过该类型的产品，且是否正常并且不再记录限额范围内
            if (ModelProduct.IsOneOf)
            {
                BLL.Order OrderBll = new BLL.Order();
                // Any earlier order by this user for this product blocks the purchase; no order
                // state or date is looked at.
                Model.Order order = OrderBll.GetModel("UserId=" + UserId + " and ProductId=" + ProductId);
                if (order != null)
                {
                    rModel.ReturnState = false;
                    rModel.BackInfo = "该用户只能单次购买该产品";
                    return rModel;
                }
            }
            //如果该产品允许免费试用，但试用时间为0
            if (IsFree && ModelProduct.FreeDays <= 0)
            {
                rModel.ReturnState = false;
                rModel.BackInfo = "该产品不允许免费试用";
                return rModel;
            }
            //判断是否使用过免费试用
            if (IsFree)
            {
                BLL.Order OrderBll = new BLL.Order();
                // The same query as the single-purchase check, so a free trial is refused to
                // anyone with any earlier order for this product, paid or free.
                Model.Order order = OrderBll.GetModel("UserId=" + UserId + " and ProductId=" + ProductId);
                if (order != null)
                {
                    rModel.ReturnState = false;
                    rModel.BackInfo = "该用户只能使用免费试用一次";
                    return rModel;
                }
            }

            //检查用户名是否符合规则
            if (!Helper.CheckRegex(LoginUser, RegexString.Regex_EnUserName))
            {
                rModel.ReturnState = false;
                rModel.BackInfo = "账号只能为小写英文和数字组合";
                return rModel;
            }

            //检查数据库名是否符合规则
            if (!Helper.CheckRegex(DBName, RegexString.Regex_EnUserName))
            {
                rModel.ReturnState = false;
                rModel.BackInfo = "数据库只能为小写英文和数字组合";
                return rModel;
            }

            //检查密码是否符合规则
            if (LoginPass.Length == 0)
            {
                // Only an empty password is rejected, with no further rule on its content;
                // LoginPass must not be null when CreateOrder runs.
                rModel.ReturnState = false;
                rModel.BackInfo = "密码不能为空";
                return rModel;
            }

            //检查用户名是否重复
            if (bll.GetModel("LoginName='" + LoginUser + "'") != null)
            {
                // Both uniqueness checks query the local SQLUser table: the login through GetModel
                // returning a row, the database name through GetModelList returning any rows.
                rModel.ReturnState = false;
                rModel.BackInfo = "账号已存在";
                return rModel;
            }
            //检查数据库名是否重复
            if (bll.GetModelList("DBName='" + DBName + "'").Count > 0)
            {
                rModel.ReturnState = false;
                rModel.BackInfo = "数据库名已存在";
                return rModel;
            }
            
            //检查服务器Id不允许为0
            if (ServerId == 0)
            {
                // A ServerId of 0 is treated as a region that could not be resolved.
                rModel.ReturnState = false;
                rModel.BackInfo = "所在区域未能识别，请刷新页面";
                return rModel;
            }

            //检查购买时长
            if (BuyTimeLength <= 0)
            {
                // A zero or negative length is refused even for a free trial.
                rModel.ReturnState = false;
                rModel.BackInfo = "系统未允许免费使用";
                return rModel;
            }

            //检查SQL模版
            Model.SqlTemp ModelSqlTemp = new BLL.SqlTemp().GetModel(ModelProduct.TempId);
            // The SqlTemp found by the product's TempId supplies the base data and log sizes and
            // the file path.
            if (ModelSqlTemp == null)
            {
                rModel.ReturnState = false;
                rModel.BackInfo = "系统错误-SQLTemp为null";
                return rModel;
            }
            //检查服务器配置
            Model.Servers ModelServer = new BLL.Servers().GetModel(ServerId);
            // The Servers row supplies the SQL edition, admin account, port and the DES-encrypted
            // admin password used in the request.
            if (ModelServer == null)
            {
                rModel.ReturnState = false;
                rModel.BackInfo = "系统错误-ServerModel为null";
                return rModel;
            }

            //判断账户余额是否充足
            if (!IsPresent && !IsFree)
            {
                // The balance is checked only for orders that are neither gifts nor free trials;
                // the empty string sits where TakeOffMoney later receives CreateDate.
                string ErrMsg = "";
                bool Bool = Web.Lib.Fast.CheckBuyMoney(ProductId, UserId, BuyTimeLength, DiyPar, DateType, "", ServerId, ref ErrMsg);
                if (!Bool)
                {
                    rModel.ReturnState = false;
                    rModel.BackInfo = ErrMsg;
                    return rModel;
                }
            }

            //SQL服务器实体配置
            int db_MaxSize = ModelSqlTemp.db_MaxSize + DiyPar[0];
            int lg_MaxSize = ModelSqlTemp.lg_MaxSize + DiyPar[1];
            //SQL服务器文件存放地址
            string FilePath = ModelSqlTemp.SQLFilePath.Replace(@"/", @"\");
            //发送API创建
            StringBuilder SendStr = new StringBuilder();
            // The file path has forward slashes turned into backslashes. The request is one string
            // joined by ACTION_API_SplitStr in this fixed order: data size, database name,
            // edition, log size, decrypted admin password, admin account, port, file path, login
            // password, login name.
            SendStr.Append(db_MaxSize);
            SendStr.Append(ConfigKeys.ACTION_API_SplitStr);
            SendStr.Append(DBName);
            SendStr.Append(ConfigKeys.ACTION_API_SplitStr);
            SendStr.Append(ModelServer.Server_SQLEdition);
            SendStr.Append(ConfigKeys.ACTION_API_SplitStr);
            SendStr.Append(lg_MaxSize);
            SendStr.Append(ConfigKeys.ACTION_API_SplitStr);
            SendStr.Append(CommonLib.Helper.DecryptDES(ModelServer.Server_SQLPwd));
            SendStr.Append(ConfigKeys.ACTION_API_SplitStr);
            SendStr.Append(ModelServer.Server_SQLAdmin);
            SendStr.Append(ConfigKeys.ACTION_API_SplitStr);
            SendStr.Append(ModelServer.Server_SQLPort);
            SendStr.Append(ConfigKeys.ACTION_API_SplitStr);
            SendStr.Append(FilePath);
            SendStr.Append(ConfigKeys.ACTION_API_SplitStr);
            SendStr.Append(LoginPass);
            SendStr.Append(ConfigKeys.ACTION_API_SplitStr);
            SendStr.Append(LoginUser);
            //发送API
            ReturnModel ModelReturn = Web.Lib.Fast.SendMsg(CommonLib.Enums.ActionClass.Control, CommonLib.Enums.ActionSQL.CreateSQL, SendStr.ToString(), ServerId);


            //如果服务器未成功返回
            if (!ModelReturn.ReturnState)
            {
                // The server's failure result is returned as is; no SQLUser row, charge or order
                // has been created at this point.
                return ModelReturn;
            }


            // The row is written only after the server succeeded; the login password is stored
            // encrypted with EncryptDES, which GoToManager reverses.
            model.db_MaxSize = db_MaxSize;
            model.lg_MaxSize = lg_MaxSize;
            model.SQLEdition = ModelServer.Server_SQLEdition;
            model.FilePath = FilePath;
            model.DBName = DBName;
            model.LoginName = LoginUser;
            model.LoginPass = CommonLib.Helper.EncryptDES(LoginPass);
            model.ServerId = ServerId;
            // Backup and restore dates start one day before now.
            model.BackUpDate = DateTime.Now.AddDays(-1);
            model.ReStoreDate = DateTime.Now.AddDays(-1);

            if (IsPresent)
            {
                // Gift orders also record the class type and control id they were given from.
                model.FreeClassType = PresentClassType;
                model.FreeControlId = PresentControlId;
            }
            //控制器表
            int ControlId = bll.Add(model);


            // CreateDate is formatted once and shared by the charge, the order insert and the
            // reply; ControlId is the id returned by bll.Add.
            string CreateDate = DateTime.Now.ToString(ConfigKeys.DateFormat);
            //非赠送
            if (!IsPresent)
            {
                // Gifts are never charged; free trials still go through TakeOffMoney with IsFree.
                // The returned price list is stored as text in the inherited OrderPayPrice before
                // InSertOrder runs.
                OrderPayPrice = BLL.ProductPrice.ListToString(Web.Lib.Fast.TakeOffMoney(ProductId, UserId, BuyTimeLength, DiyPar, DateType, CreateDate, ServerId, new List<ProductPrice>(), IsFree));
            }
            //插入订单
            InSertOrder(ControlId, CreateDate, DiyPar, ServerId, true);

            if (IsPresent)
            {
                // For a gift, the order just inserted is found again by ControlId and the
                // product's ClassType and its end date is overwritten with PresentEndDate, so this
                // must follow InSertOrder.
                BLL.Order OrderBll = new BLL.Order();
                Model.Order itemOrder = OrderBll.GetModel("ControlId=" + ControlId + " and ClassType=" + ModelProduct.ClassType);
                itemOrder.EndDate = PresentEndDate;
                OrderBll.Update(itemOrder);
            }

            // The sales count rises only after the remote create, row insert and order insert have
            // all run.
            ModelProduct.SellNum += 1;
            BLLProduct.Update(ModelProduct);
            rModel.ReturnState = true;
            // The reply joins create date, login, plain password, database name and server id with
            // colons.
            rModel.BackInfo = CreateDate + ":" + LoginUser + ":" + LoginPass + ":" + DBName + ":" + ServerId;
            return rModel;
        }
        #endregion

        #region 删除订单
        /// <summary>
        /// 删除订单
        /// </summary>
        /// <returns></returns>
        public override bool DelOrder()
        {
            // With no SQLUser row for the control id, false is returned and no request is sent.
            Model.SQLUser models = new BLL.SQLUser().GetModel(OrderModel.ControlId);

            if (models != null)
            {
                Model.Servers serverModel = new BLL.Servers().GetModel(models.ServerId);

                // The destroy request carries admin account, port, decrypted admin password, login
                // name and database name, in that order.
                StringBuilder SendStr = new StringBuilder();
                SendStr.Append(serverModel.Server_SQLAdmin);
                SendStr.Append(ConfigKeys.ACTION_API_SplitStr);
                SendStr.Append(serverModel.Server_SQLPort);
                SendStr.Append(ConfigKeys.ACTION_API_SplitStr);
                SendStr.Append(CommonLib.Helper.DecryptDES(serverModel.Server_SQLPwd));
                SendStr.Append(ConfigKeys.ACTION_API_SplitStr);
                SendStr.Append(models.LoginName);
                SendStr.Append(ConfigKeys.ACTION_API_SplitStr);
                SendStr.Append(models.DBName);

                // The reply from SendMsg is not examined; the local row is deleted and true
                // returned whatever the server answered.
                Web.Lib.Fast.SendMsg(CommonLib.Enums.ActionClass.Control, CommonLib.Enums.ActionSQL.DestoryUser, SendStr.ToString(), models.ServerId);
                new BLL.SQLUser().Delete(OrderModel.ControlId);
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion


        #region 订单续费
        /// <summary>
        /// 订单续费
        /// </summary>
        /// <returns></returns>
        public override ReturnModel Renew()
        {
            NameValueCollection Pars = new NameValueCollection();
            Pars.Add("ControlId", OrderModel.ControlId.ToString());
            Pars.Add("OrderCode", "tr334rgqre");
            // The sign is computed over the two parameters added before it, then appended as a
            // third.
            Pars.Add("sign", Web.Lib.Fast.GetSign(Pars));
            // Calls SystemAPIUrl plus /sqljson/TimeOut.aspx with GET and reads the reply as UTF-8.
            string Html = Helper.GetHTML(SystemAPIUrl + "/sqljson/TimeOut.aspx", Pars, Method.GET, Encoding.UTF8);

            ReturnModel RModel = new ReturnModel();

            try
            {
                // The reply must be JSON for a ReturnModel; if parsing throws, a failure model is
                // returned and the raw reply is written to the text log.
                RModel = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(Html);
            }
            catch
            {
                RModel.ReturnState = false;
                RModel.BackInfo = "系统错误-返回值解析失败";
                Helper.WriteTxtLog(Html);
            }

            return RModel;
        }
        #endregion
    }
}

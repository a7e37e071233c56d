/*
 * Handles a MySQL hosting product within the order workflow: it provisions a database account,
 * deletes one, renews one through a remote API, and builds an auto-login form for the management
 * page. CreateOrder checks the request against product rules and existing accounts, sends a create
 * command to the chosen server, stores the account with an encrypted password, then records the
 * order and raises the product's sale count. GoToManager and DelOrder both start from the account
 * row named by OrderModel.ControlId, so OrderModel must be loaded before they are called. Renew
 * passes the work to a remote page and turns its JSON reply into a ReturnModel.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using BLL;
using Model;

namespace Web.OrderControl
{
    /// <summary>
    ///  MySQL控制
    /// </summary>
    public class MySQL : Control
    {
        /// <summary>
        /// 是否为赠送磁盘
        /// </summary>
        public bool IsPresent { get; set; }
        /// <summary>
        /// 赠送磁盘来源空间类型
        /// </summary>
        public int PresentClassType { get; set; }
        /// <summary>
        /// 赠送磁盘来源空间控制ID
        /// </summary>
        public int PresentControlId { get; set; }
        /// <summary>
        /// 赠送磁盘来源空间到期时间
        /// </summary>
        public DateTime PresentEndDate { get; set; }

        /// <summary>
        /// 登录账户名
        /// </summary>
        public string LoginUser { get; set; }
        /// <summary>
        /// 登录账户密码
        /// </summary>
        public string LoginPass { get; set; }
        /// <summary>
        /// 数据库名
        /// </summary>
        public string DBName { get; set; }
        /// <summary>
        /// 服务器Id
        /// </summary>
        public int ServerId { get; set; }

        #region 服务器控制
        /// <summary>
        /// 转入管理界面,自动登录
        /// </summary>
        public override void GoToManager()
        {
            // Builds a POST form aimed at the MySQL manage page on the same host and port as the
            // current request, filled with the account's login name and password, and writes the
            // form HTML out through ShowMsg.
            NameValueCollection pars = new NameValueCollection();
            var ncpc = new BLL.MySQLUser().GetModel(OrderModel.ControlId);
            var fFormModel = new FormModel();
            fFormModel.action = "http://" + System.Web.HttpContext.Current.Request.Url.Host + ":"
                    + System.Web.HttpContext.Current.Request.Url.Port + "/manage/MySQL/default.aspx";
            fFormModel.FormId = "load_to_manage_window";
            fFormModel.method = Method.post;
            pars.Clear();
            pars.Add("username", ncpc.LoginName);
            // CreateOrder stores the password DES-encrypted, so it is decrypted here before being
            // posted.
            pars.Add("pwd1", Helper.DecryptDES(ncpc.LoginPass));
            fFormModel.Pars = pars;
            Lib.Fast.ShowMsg(GetHTMLForm(fFormModel));
        }
        /// <summary>
        /// 创建订单
        /// </summary>
        /// <returns></returns>
        public override ReturnModel CreateOrder()
        {
            ReturnModel returnModel = new ReturnModel();
            Model.MySQLUser fnewcn = new Model.MySQLUser();
            BLL.MySQLUser bllnewcn = new BLL.MySQLUser();
            // The product is loaded first because its rules drive the checks below, and it is
            // updated again at the end to count the sale.
            ModelProduct = BLLProduct.GetModel(ProductId);
            // A one-of product allows one order per user, so any existing order for this user and
            // product rejects the request.
            if (ModelProduct.IsOneOf)
            {
                var fOrder = new BLL.Order().GetModel("UserId=" + UserId + " and ProductId=" + ProductId);
                if (fOrder != null)
                {
                    returnModel.ReturnState = false;
                    returnModel.BackInfo = "ONLY_ONE_ERROR";
                    return returnModel;
                }
            }
            // A free order is only allowed when the product grants a positive number of free days.
            if (IsFree && ModelProduct.FreeDays <= 0)
            {
                returnModel.ReturnState = false;
                returnModel.BackInfo = "FREE_ERROR";
                return returnModel;
            }
            if (IsFree)
            {
                // A free order is refused if the user already has any order of this product.
                var fOrder = new BLL.Order().GetModel("UserId=" + UserId + " and ProductId=" + ProductId);
                if (fOrder != null)
                {
                    returnModel.ReturnState = false;
                    returnModel.BackInfo = "FREE_ERROR_2";
                    return returnModel;
                }
            }
            // The login name and the database name must both match the same English user-name
            // pattern.
            if (!Helper.CheckRegex(LoginUser, RegexString.Regex_EnUserName))
            {
                returnModel.ReturnState = false;
                returnModel.BackInfo = "仅可用英文大小写、数字、下划线";
                return returnModel;
            }
            if (!Helper.CheckRegex(DBName, RegexString.Regex_EnUserName))
            {
                returnModel.ReturnState = false;
                returnModel.BackInfo = "仅可用英文大小写、数字、下划线";
                return returnModel;
            }

            if (LoginPass.Length == 0)
            {
                returnModel.ReturnState = false;
                returnModel.BackInfo = Caches.M0002;
                return returnModel;
            }
            // The create command is joined with commas that are then replaced by the API
            // separator, so a comma in the password would split it into an extra field.
            if (LoginPass.IndexOf(',') >= 0)
            {
                returnModel.ReturnState = false;
                returnModel.BackInfo = "密码不能包含逗号";
                return returnModel;
            }
            // Login names are unique across all MySQL accounts.
            if (bllnewcn.GetModel("LoginName='" + LoginUser + "'") != null)
            {
                returnModel.ReturnState = false;
                returnModel.BackInfo = "该登录名已存在";
                return returnModel;
            }
            // Database names are also unique across all MySQL accounts.
            if (bllnewcn.GetModelList("DBName='" + DBName + "'").Count > 0)
            {
                returnModel.ReturnState = false;
                returnModel.BackInfo = "该数据库已存在";
                return returnModel;
            }
            if (ServerId == 0)
            {
                returnModel.ReturnState = false;
                returnModel.BackInfo = Caches.M0010;
                return returnModel;
            }
            // The purchase period must be at least one unit.
            if (BuyTimeLength <= 0)
            {
                returnModel.ReturnState = false;
                returnModel.BackInfo = "周期必须大于等于1个月";
                return returnModel;
            }
            // The product's template supplies the base database size.
            var fConfig = new BLL.MySqlTemp().GetModel(ModelProduct.TempId);
            if (fConfig == null)
            {
                returnModel.ReturnState = false;
                returnModel.BackInfo = Caches.M0027;
                return returnModel;
            }
            var items = new BLL.Servers().GetModel(ServerId);
            if (items == null)
            {
                returnModel.ReturnState = false;
                returnModel.BackInfo = "所选服务器不存在";
                return returnModel;
            }
            // Presented and free orders skip the balance check; a paid order fails with the reason
            // that CheckBuyMoney returns through its ref error argument.
            if (!IsPresent && !IsFree)
            {
                var error = "";
                var ok = Web.Lib.Fast.CheckBuyMoney(ProductId, UserId, BuyTimeLength, DiyPar, DateType, "", ServerId, ref error);
                if (!ok)
                {
                    returnModel.ReturnState = false;
                    returnModel.BackInfo = error;
                    return returnModel;
                }
            }
            // The final size is the template base plus the first custom parameter, e.g. a base of
            // 100 and a DiyPar[0] of 50 give 150, so DiyPar needs at least one element.
            var newValue = fConfig.db_MaxSize + DiyPar[0];
            var sendString = new System.Text.StringBuilder();
            // Field order is database name, decrypted admin password, admin account, port, user
            // password and user name, and the receiving side reads the fields by position.
            sendString.Append(DBName + ",");
            sendString.Append(Helper.DecryptDES(items.Server_MySQLPwd) + ",");
            sendString.Append(items.Server_MySQLAdmin + ",");
            sendString.Append(items.Server_MySQLPort + ",");
            sendString.Append(LoginPass + ",");
            sendString.Append(LoginUser);
            var result = Web.Lib.Fast.SendMsg(Enums.ActionClass.Mysql, Enums.ActionMySQL.CreateDB, sendString.ToString().Replace(",", ConfigKeys.ACTION_API_SplitStr), ServerId);
            // If the server command fails, its result is returned as is, and nothing is stored,
            // charged or ordered.
            if (!result.ReturnState) return result;

            fnewcn.db_MaxSize = newValue;
            fnewcn.DBName = DBName;
            fnewcn.LoginName = LoginUser;
            fnewcn.LoginPass = Helper.EncryptDES(LoginPass);
            fnewcn.ServerId = ServerId;
            // A presented account records the class type and control id of the space it was given
            // with.
            if (IsPresent)
            {
                fnewcn.FreeClassType = PresentClassType;
                fnewcn.FreeControlId = PresentControlId;
            }
            var controlId = bllnewcn.Add(fnewcn);
            // A single timestamp is shared by the charge, the order row and the returned info.
            var time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Paid and free orders go through TakeOffMoney, with IsFree passed along, and the
            // resulting price list is saved for the order; presented orders are not charged.
            if (!IsPresent) OrderPayPrice = BLL.ProductPrice.ListToString(Web.Lib.Fast.TakeOffMoney(ProductId, UserId, BuyTimeLength, DiyPar, DateType, time, ServerId, new List<Model.ProductPrice>(), IsFree));
            //进入订单表            
            InSertOrder(controlId, time, DiyPar, ServerId, true);

            // The order just inserted is found again by control id and class type, and its end
            // date is set to the source space's end date.
            if (IsPresent)
            {
                var fOrder = new BLL.Order();
                var fOrderModel = fOrder.GetModel("ControlId=" + controlId + " and ClassType=" + ModelProduct.ClassType);
                fOrderModel.EndDate = PresentEndDate;
                fOrder.Update(fOrderModel);
            }
            ModelProduct.SellNum += 1;
            BLLProduct.Update(ModelProduct);
            returnModel.ReturnState = true;
            // On success BackInfo joins time, login name, plain password, database name and server
            // id with colons.
            returnModel.BackInfo = time + ":" + LoginUser + ":" + LoginPass + ":" + DBName + ":" + ServerId;
            return returnModel;
        }

        public override bool DelOrder()
        {
            // If no account row exists, the method returns false and sends no command.
            var ModelPro = new BLL.MySQLUser().GetModel(OrderModel.ControlId);
            if (ModelPro != null)
            {
                var fServer = new BLL.Servers().GetModel(ModelPro.ServerId);
                StringBuilder sendString = new StringBuilder();
                // The delete command uses a different field order from create: admin account,
                // port, decrypted admin password, data path, login name and database name, joined
                // directly with the API separator.
                sendString.Append(fServer.Server_MySQLAdmin + ConfigKeys.ACTION_API_SplitStr);
                sendString.Append(fServer.Server_MySQLPort + ConfigKeys.ACTION_API_SplitStr);
                sendString.Append(Helper.DecryptDES(fServer.Server_MySQLPwd) + ConfigKeys.ACTION_API_SplitStr);
                sendString.Append(fServer.Server_MySQLDataPath + ConfigKeys.ACTION_API_SplitStr);
                sendString.Append(ModelPro.LoginName + ConfigKeys.ACTION_API_SplitStr);
                sendString.Append(ModelPro.DBName);
                Web.Lib.Fast.SendMsg(Enums.ActionClass.Mysql, Enums.ActionMySQL.DelDB, sendString.ToString(), ModelPro.ServerId);
                // The local account row is deleted after the command is sent, whatever the
                // command's result.
                new BLL.MySQLUser().Delete(OrderModel.ControlId);
                return true;
            }
            else
            {
                return false;
            }
        }
        public override ReturnModel Renew()
        {
            var fNameValueCollection = new NameValueCollection();
            fNameValueCollection.Add("ControlId", OrderModel.ControlId.ToString());
            fNameValueCollection.Add("Act", "FreeDBMaxSize");
            // The signature is computed over ControlId and Act before it is added, so it covers
            // just those two pairs.
            fNameValueCollection.Add("Sign", Lib.Fast.GetSign(fNameValueCollection));
            // The remote page is called with a GET request and the FreeDBMaxSize action for this
            // control id.
            string text = Helper.GetHTML(SystemAPIUrl + "/ApiFree.aspx", fNameValueCollection, Method.get, Encoding.UTF8);
            var Model = new ReturnModel();
            try
            {
                // The reply must be a JSON ReturnModel; if parsing throws, the method returns a
                // failure with a format-error message and logs the raw text.
                Model = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(text);
            }
            catch
            {
                Model.ReturnState = false;
                Model.BackInfo = "格式错误";
                Helper.WriteTxtLog(text);
            }
            return Model;
        }
        #endregion
    }
}

/*
 * Provisions, manages, deletes and renews enterprise mail orders. CreateOrder validates the order,
 * sends a pipe-joined field list to the mail server through Fast.SendMsg, and only after that
 * succeeds stores a MailUser record with a DES-encrypted password, charges the user and inserts
 * the order. GoToManager and DelOrder both start from OrderModel.ControlId, which is the MailUser
 * record id. Renew computes a new end date with GetBuyEndDate and sends it to the system API as a
 * signed GET request. MailUser, Domain, PassWord, ServerId and the inherited DiyPar, DateType and
 * BuyTimeLength must be set before CreateOrder runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CommonLib;
using BLL;
using Model;
using System.Collections.Specialized;
using Web.Lib;
namespace Web.OrderControl
{
    /// <summary>
    /// 企业邮箱订单操作类
    /// </summary>
    public class Mail : Control
    {
        /// <summary>
        /// 赠送
        /// </summary>
        public bool IsPresent { get; set; }
        /// <summary>
        /// 赠送来源类型
        /// </summary>
        public int PresentClassType { get; set; }
        /// <summary>
        /// 赠送来源Id
        /// </summary>
        public int PresentControlId { get; set; }
        /// <summary>
        /// 赠送来源结束时间
        /// </summary>
        public DateTime PresentEndDate { get; set; }

        /// <summary>
        /// 企业邮箱@前缀
        /// </summary>
        public string MailUser { get; set; }

        /// <summary>
        /// 企业邮箱域名
        /// </summary>
        public string Domain { get; set; }

        /// <summary>
        /// 企业邮箱密码
        /// </summary>
        public string PassWord { get; set; }

        /// <summary>
        /// 企业邮箱服务器ID
        /// </summary>
        public int ServerId { get; set; }

        /// <summary>
        /// 跳转到管理界面
        /// </summary>
        public override void GoToManager()
        {
            NameValueCollection pars = new NameValueCollection();
            // Loads the mail record behind the order; its password is stored DES-encrypted and is
            // decrypted before it goes into the form.
            Model.MailUser m = new BLL.MailUser().GetModel(this.OrderModel.ControlId);
            // The form posts to the manage page on the same host and port as the current request.
            FormModel form = new FormModel
            {
                action = "http://" + System.Web.HttpContext.Current.Request.Url.Host + ":" + System.Web.HttpContext.Current.Request.Url.Port + "/manage/Mail/default.aspx",
                FormId = "FastProvider",
                method = CommonLib.Method.MethodPost
            };
            pars.Clear();
            pars.Add("domain", m.Domain);
            pars.Add("password", CommonLib.Helper.DecryptDES(m.PassWord));
            form.Pars = pars;
            // The rendered HTML form is written out with ShowMsg, carrying the domain and the
            // plain password.
            Web.Lib.Fast.ShowMsg(Control.GetHTMLForm(form));
        }
        /// <summary>
        /// 创建新订单
        /// </summary>
        /// <returns>true成功，false失败</returns>
        public override CommonLib.ReturnModel CreateOrder()
        {
            CommonLib.ReturnModel r = new CommonLib.ReturnModel();
            // The product is loaded first because the later checks read IsOneOf, FreeDays, TempId
            // and ClassType from it.
            this.ModelProduct = BLLProduct.GetModel(this.ProductId);
            // For an exclusive product, any existing order by this user for this product blocks a
            // new one.
            if (ModelProduct.IsOneOf)//是否独享产品
            {
                Model.Order om = new BLL.Order().GetModel(" UserId="+UserId+" and ProductId=" + ProductId);
                if (om != null)//订单存在
                {
                    r.ReturnState = false;
                    r.BackInfo = "功能暂时缺失";
                    return r;
                }
            }
            // A free order needs the product to offer free days; with FreeDays 0, a free order is
            // rejected here.
            if (IsFree && ModelProduct.FreeDays <= 0)
            {
                r.ReturnState = false;
                r.BackInfo = "功能暂时缺失";
                return r;
            }
            // A free order is allowed only while the user has no order for this product.
            if (IsFree)
            {
                Model.Order om = new BLL.Order().GetModel("UserId=" + UserId + " and ProductId=" + ProductId);
                if (om != null)//订单存在
                {
                    r.ReturnState = false;
                    r.BackInfo = "功能暂时缺失";
                    return r;
                }
            }
            // The checks run in this order: mailbox name, domain, non-empty password, then a
            // positive purchase length.
            if (!CommonLib.Helper.CheckRegex(this.MailUser, CommonLib.RegexString.Regex_EnUserName))
            {
                r.ReturnState = false;
                r.BackInfo = "功能暂时缺失";
                return r;
            }
            if (!CommonLib.Helper.CheckRegex(this.Domain, CommonLib.RegexString.RegEx_Domain))
            {
                r.ReturnState = false;
                r.BackInfo = "功能暂时缺失";
                return r;
            }
            if (this.PassWord.Length == 0)
            {
                r.ReturnState = false;
                r.BackInfo = "请填写主机密码";
                return r;
            }
            if (base.BuyTimeLength <= 0)
            {
                r.ReturnState = false;
                r.BackInfo = "购买时间不能小于一个月";
                return r;
            }
            BLL.MailUser BLLMailUser = new BLL.MailUser();
            // Domains must be unique across all mail records. Single quotes are doubled before the
            // filter string is built, and a null Domain is searched as empty.
            Model.MailUser m = BLLMailUser.GetModel("Domain='" + (Domain ?? "").Replace("'", "''") + "'");
            if (m != null)//存在域名前缀
            {
                r.ReturnState = false;
                r.BackInfo = "企业邮箱域名不能重复";
                return r;
            }
            m = new Model.MailUser();
            // The template supplies the maximum user count and size sent to the server and stored
            // on the record.
            Model.MailTemp temp = new BLL.MailTemp().GetModel(this.ModelProduct.TempId);
            if (temp == null)
            {
                r.ReturnState = false;
                r.BackInfo = "产品模板未创建";
                return r;
            }
            Model.Servers server = new BLL.Servers().GetModel(ServerId);
            if (server == null)
            {
                r.ReturnState = false;
                r.BackInfo = "主机不存在";
                return r;
            }
            // Only paid orders go through the balance check; on failure, MoneyStr carries the
            // message returned to the caller.
            if (!IsPresent && !IsFree)
            {
                string MoneyStr = "";
                if (!Web.Lib.Fast.CheckBuyMoney(ProductId, UserId, BuyTimeLength, DiyPar, DateType, "", ServerId, ref MoneyStr))
                {
                    r.ReturnState = false;
                    r.BackInfo = MoneyStr;
                    return r;
                }
            }
            int u = temp.mxUser;
            // DiyPar must hold at least two elements, or these reads throw.
            int userpar = this.DiyPar[0];
            int mgb = temp.mxSize;
            int sizepar = this.DiyPar[1];
            // The end date starts from today. For example, DateType 2 with BuyTimeLength 2 gives
            // today plus 6 months, and any other DateType leaves the date at today.
            DateTime SellDate = DateTime.Now.Date;
            switch (DateType)
            {
                case 1://月产品
                    SellDate = SellDate.AddMonths(BuyTimeLength);
                    break;
                case 2:
                    SellDate = SellDate.AddMonths(BuyTimeLength * 3);
                    break;
                case 3:
                    SellDate = SellDate.AddMonths(BuyTimeLength * 6);
                    break;
                case 4:
                    SellDate = SellDate.AddMonths(BuyTimeLength * 12);
                    break;
            }
            // The fields are joined with "|" and later replaced by ACTION_API_SplitStr. Their
            // order is: mail URL, setup path, decrypted server password, domain, user limit, full
            // address, plain password, size, and end date as yyyy-MM-dd.
            StringBuilder sb = new StringBuilder();
            sb.Append(server.Server_MailUrl);
            sb.Append("|");
            sb.Append(server.Server_MailSetupPath);
            sb.Append("|");
            sb.Append(CommonLib.Helper.DecryptDES(server.ServerPass));
            sb.Append("|");
            sb.Append(Domain);
            sb.Append("|");
            sb.Append(temp.mxUser);
            sb.Append("|");
            sb.Append(this.MailUser + "@" + Domain);
            sb.Append("|");
            sb.Append(this.PassWord);
            sb.Append("|");
            sb.Append(temp.mxSize);
            sb.Append("|");
            sb.Append(SellDate.ToString("yyyy-MM-dd"));
            CommonLib.ReturnModel serverback = Web.Lib.Fast.SendMsg(CommonLib.Enums.ActionClass.CLASS_MAIL, CommonLib.Enums.ActionMail.AddDomain, sb.ToString().Replace("|", CommonLib.ConfigKeys.ACTION_API_SplitStr), ServerId);
            // If the server rejects the request, its result is returned as is, and no local record
            // or order has been written yet.
            if (!serverback.ReturnState)//服务器增加失败
            {
                return serverback;
            }
            m.Domain = Domain;
            m.Num = temp.mxUser;
            // The password is kept DES-encrypted; GoToManager decrypts it again.
            m.PassWord = CommonLib.Helper.EncryptDES(PassWord);
            m.ServerId = ServerId;
            m.Size = temp.mxSize;
            // Gift orders record the source type and id on the mail record.
            if (IsPresent)
            {
                m.FreeClassType = PresentClassType;
                m.FreeControlId = PresentControlId;
            }
            // Add returns the new record id, which InSertOrder uses as the order's control id.
            int i = BLLMailUser.Add(m);
            // The order id is the current time down to ten-thousandths of a second.
            string orderId = DateTime.Now.ToString("yyyyMMddHHmmssffff");

            if (!IsPresent)
            {
                // Non-gift orders deduct money, including free ones, since IsFree is passed along.
                // The resulting price list is serialized into OrderPayPrice before the order is
                // inserted.
                OrderPayPrice = BLL.ProductPrice.ListToString(Fast.TakeOffMoney(ProductId, UserId, BuyTimeLength, DiyPar, DateType, orderId, ServerId,new List<Model.ProductPrice>(), IsFree));
            }

            InSertOrder(i, orderId, DiyPar, ServerId, true);

            if (IsPresent)
            {
                BLL.Order blOrder = new BLL.Order();
                // The order just inserted is found again by control id and product class, and its
                // end date is overwritten with the gift end date.
                Model.Order o = blOrder.GetModel("ControlId=" + i + " and ClassType=" + ModelProduct.ClassType);
                o.EndDate = PresentEndDate;
                blOrder.Update(o);
            }

            this.ModelProduct.SellNum += 1;
            this.BLLProduct.Update(this.ModelProduct);
            r.ReturnState = true;
            // BackInfo returns orderId|mailbox|password|domain|serverId.
            r.BackInfo = orderId + "|" + this.MailUser + "|" + this.PassWord + "|" + this.Domain + "|" + ServerId;
            return r;
        }
        /// <summary>
        /// 删除一条订单
        /// </summary>
        /// <returns>true成功，false失败</returns>
        public override bool DelOrder()
        {
            // DelOrder joins the mail URL, decrypted server password and domain directly with the
            // split string. The SendMsg result is not checked: the local record is deleted and
            // true is returned either way.
            Model.MailUser m = new BLL.MailUser().GetModel(this.OrderModel.ControlId);
            Model.Servers server = new BLL.Servers().GetModel(m.ServerId);
            StringBuilder sb = new StringBuilder();
            sb.Append(server.Server_MailUrl);
            sb.Append(ConfigKeys.ACTION_API_SplitStr);
            sb.Append(CommonLib.Helper.DecryptDES(server.ServerPass));
            sb.Append(ConfigKeys.ACTION_API_SplitStr);
            sb.Append(m.Domain);
            Web.Lib.Fast.SendMsg(CommonLib.Enums.ActionClass.CLASS_MAIL, CommonLib.Enums.ActionMail.DelDomain, sb.ToString(), m.ServerId);
            new BLL.MailUser().Delete(this.OrderModel.ControlId);
            return true;
        }
        /// <summary>
        /// 获取下次续费时间,如果下次续费时间&gt;产品最大续费时间，返回当前产品最大续费时间
        /// </summary>
        /// <param name="EndDate">结束日期</param>
        /// <param name="OrderClassType">订单类别</param>
        /// <param name="BuyTimeLength">续费时长</param>
        /// <param name="DateType">时间类别</param>
        /// <returns></returns>
        private static DateTime GetBuyEndDate(DateTime EndDate, int OrderClassType, int BuyTimeLength, int DateType)
        {
            // Any DateType not listed returns EndDate unchanged.
            switch (DateType)
            {
                case (int)Enums.DateType.Month://月
                    // For the VHost class, the month case adds years. For example, a BuyTimeLength
                    // of 2 adds 2 years for VHost and 2 months for any other class.
                    if ((int)Enums.ClassType.VHost == OrderClassType)//虚拟主机
                    {
                        EndDate = EndDate.AddYears(BuyTimeLength);//增加续费时长
                    }
                    else
                    {
                        EndDate = EndDate.AddMonths(BuyTimeLength);//增加续费时长
                    }
                    break;
                case (int)Enums.DateType.Season://季度
                    EndDate = EndDate.AddMonths(BuyTimeLength * 3);//增加续费时长
                    break;
                case (int)Enums.DateType.HalfYear://半年
                    EndDate = EndDate.AddMonths(BuyTimeLength * 6);//增加续费时长
                    break;
                case (int)Enums.DateType.Year://年
                    EndDate = EndDate.AddYears(BuyTimeLength);//增加续费时长
                    break;
            }
            return EndDate;
        }

        /// <summary>
        /// 续费
        /// </summary>
        /// <returns>true成功，false失败</returns>
        public override CommonLib.ReturnModel Renew()
        {
            BLL.OrderRenew blOrderRenew = new BLL.OrderRenew();
            // The renewal record is looked up by SN with quotes doubled; its BuyTime and DateType
            // drive the new end date.
            Model.OrderRenew mOrderRenew = blOrderRenew.GetModel("SN='" + (ReNewSN ?? "").Replace("'", "''") + "'");

            // The new end time extends the order's current end date, not today.
            DateTime EndTime = GetBuyEndDate(OrderModel.EndDate, OrderModel.ClassType, mOrderRenew.BuyTime, mOrderRenew.DateType);
            NameValueCollection pars = new NameValueCollection();
            pars.Add("id", OrderModel.ControlId.ToString());
            pars.Add("Action", "changeEndTime");
            pars.Add("EndTime", EndTime.ToString("yyyy-MM-dd"));
            // The sign is computed over id, Action and EndTime, and added after them so it is not
            // part of its own input.
            pars.Add("sign", Web.Lib.Fast.GetSign(pars));
            string backhtml = CommonLib.Helper.GetHTML(SystemAPIUrl + "CommAPI/SYS/mail.ashx", pars, CommonLib.Method.MethodGET, System.Text.Encoding.UTF8);
            CommonLib.ReturnModel r = new CommonLib.ReturnModel();
            // The response is expected to be a JSON ReturnModel. If parsing fails, the state is
            // set to false and the raw response is logged.
            try
            {
                r = Newtonsoft.Json.JsonConvert.DeserializeObject<CommonLib.ReturnModel>(backhtml);
            }
            catch
            {
                r.ReturnState = false;
                r.BackInfo = "服务器返回错误";
                CommonLib.Helper.WriteTxtLog(backhtml);
            }
            return r;
        }
    }
}

/*
 * Routes domain operations to the registrar sender chosen by each domain record's APIType. Each
 * public entry loads the order and DomainUser it needs, picks a Sender subclass through GetSender,
 * sets mdu on it (and MOR for renewals), and then calls the matching operation. This way the
 * sender always has its input before it runs. The file also provides charset selection, splitting
 * a full domain into name and root, and the locationModel address shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CommonLib;

namespace Web.API.Domain
{
    /// <summary>
    /// 域名操作
    /// </summary>
    public class DomainHelper
    {
        /// <summary>
        /// 获得操作域名的对象
        /// </summary>
        /// <param name="ApiType">API的类型 参考CommonLib.API.Pro_APIType</param>
        /// <returns></returns>
        private static Sender GetSender(int ApiType)
        {
            Sender s = null;
            switch ((CommonLib.API.Pro_APIType)Enum.Parse(typeof(CommonLib.API.Pro_APIType), ApiType.ToString()))
            {
                case CommonLib.API.Pro_APIType.NETCN:
                    s = new netcn();
                    break;
                case CommonLib.API.Pro_APIType.XINNET:
                    s = new xinnet();
                    break;
                case CommonLib.API.Pro_APIType.ZGSJ:
                    s = new zgsj();
                    break;
#if DNSCOM
                case CommonLib.API.Pro_APIType.DNSCOM:
                    s = new dnscom();
                    break;
#endif
                case CommonLib.API.Pro_APIType.w22:
                    s = new w22cn();
                    break;
                case CommonLib.API.Pro_APIType.YH:
                    s = new yunhosting();
                    break;
                case CommonLib.API.Pro_APIType.Q925:
                    s = new q925cc();
                    break;
                case CommonLib.API.Pro_APIType.X4Y:
                    s = new x4y();
                    break;
                case CommonLib.API.Pro_APIType.WEST:
                    s = new west();
                    break;
                case CommonLib.API.Pro_APIType.SUNDNS:
                    s = new sundns();
                    break;
                case CommonLib.API.Pro_APIType.QZSYS:
                    s = new qzsys();
                    break;
                case CommonLib.API.Pro_APIType.NICENIC:
                    s = new nicenic();
                    break;
            }
            return s;
        }

        /// <summary>
        /// 修改获取的域名密码
        /// </summary>
        /// <param name="mdu"></param>
        /// <param name="newpass"></param>
        /// <returns></returns>
        public static CommonLib.ReturnModel ChangeProductKey(Model.DomainUser mdu, string newpass)
        {
            Sender s = GetSender(mdu.APIType);
            // The record is saved with the new code, DES-encrypted, before the registrar sender
            // runs, so the stored value changes even if the registrar call then fails.
            mdu.PassWord = Helper.EncryptDES(newpass);
            new BLL.DomainUser().Update(mdu);
            s.mdu = mdu;
            return s.ChangeProductKey();
        }

        /// <summary>
        /// 获取域名授权码
        /// </summary>
        /// <param name="OrderId">订单ID</param>
        /// <returns></returns>
        public static CommonLib.ReturnModel GetProductKey(int OrderId)
        {
            CommonLib.ReturnModel rm = new CommonLib.ReturnModel();
            Sender s;
            Model.Order mo = new BLL.Order().GetModel(OrderId);
            // A missing order, or a missing domain record below, returns ReturnState false with a
            // message, and the registrar is never called.
            if (mo == null)
            {
                rm.ReturnState = false;
                rm.BackInfo = "找不到这个域名订单";
                return rm;
            }
            Model.DomainUser mdu = new BLL.DomainUser().GetModel(mo.ControlId);
            if (mdu == null)
            {
                rm.ReturnState = false;
                rm.BackInfo = "找不到这个域名信息";
                return rm;
            }

            s = GetSender(mdu.APIType);
            s.mdu = mdu;
            return s.GetProductKey();
        }

        /// <summary>
        /// 域名续费
        /// </summary>
        /// <param name="MOR"></param>
        /// <returns></returns>
        public static CommonLib.ReturnModel Renew(Model.OrderRenew MOR)
        {
            CommonLib.ReturnModel rm = new CommonLib.ReturnModel();
            Sender s;
            // The order is looked up by serial number, with single quotes doubled inside the SQL
            // text. A null OrderSN becomes an empty string through the + "" step.
            Model.Order mo = new BLL.Order().GetModel("SN='" + (MOR.OrderSN + "").Replace("'", "''") + "'");
            if (mo == null)
            {
                rm.BackInfo = "找不到这个域名订单";
                rm.ReturnState = false;
                return rm;
            }
            Model.DomainUser mdu = new BLL.DomainUser().GetModel(mo.ControlId);
            if (mdu == null)
            {
                rm.BackInfo = "找不到这个域名信息";
                rm.ReturnState = false;
                return rm;
            }

            s = GetSender(mdu.APIType);
            // MOR must be set before Renew runs, because the sender reads its BuyTime as the
            // period.
            s.MOR = MOR;
            s.mdu = mdu;
            return s.Renew();
        }

        public static CommonLib.ReturnModel GoToManage(int OrderId)
        {
            CommonLib.ReturnModel rm = new CommonLib.ReturnModel();
            Sender s;
            Model.Order mo = new BLL.Order().GetModel(OrderId);
            if (mo == null)
            {
                rm.ReturnState = false;
                rm.BackInfo = "找不到这个域名订单";
                return rm;
            }
            Model.DomainUser mdu = new BLL.DomainUser().GetModel(mo.ControlId);
            if (mdu == null)
            {
                rm.ReturnState = false;
                rm.BackInfo = "找不到这个域名信息";
                return rm;
            }
            s = GetSender(mdu.APIType);
            s.mdu = mdu;
            rm = s.GoToManage();
            // 各注册商用各自的两个键答复(方式,地址或说明):有http地址的跳转过去,否则显示最后一项;三处读取者的键在此一并给出
            Dictionary<string, string> dic = rm.BackInfo as Dictionary<string, string>;
            if (rm.ReturnState && dic != null && dic.Count > 0)
            {
                string link = dic.Values.FirstOrDefault(v => (v ?? "").StartsWith("http")), text = link ?? dic.Values.Last();
                dic["areadyBand"] = link != null ? "true" : "false";
                dic["format"] = link != null ? "跳转" : "";
                dic["returnType"] = link != null ? "url" : "";
                dic["url"] = dic["param"] = dic["returnString"] = text;
            }
            return rm;
        }

        /// <summary>
        /// 域名注册
        /// </summary>
        /// <returns></returns>
        public static bool CreateDomain(Model.DomainUser mdu)
        {
            // Unlike the other entries, this one does no lookup: the caller supplies the
            // DomainUser and receives the sender's bool result.
            Sender s = GetSender(mdu.APIType);
            s.mdu = mdu;
            return s.Register();
        }

        /// <summary>
        /// 获取域名的字符集
        /// </summary>
        /// <param name="Domain">域名</param>
        /// <param name="IsTCH">域名语言类型是否为繁体（是为繁体）</param>
        /// <returns></returns>
        public static string GetDomainECN(string Domain, bool IsTCH)
        {
            // Follows the same rule as the senders' charset choice, except that it returns BIG5
            // instead of GB2312 when IsTCH is true.
            if (Helper.StrIsCH(Domain))
            {
                if (IsTCH)
                {
                    return "BIG5";
                }
                else
                {
                    return "GB2312";
                }
            }
            else
            {
                return "UTF-8";
            }
        }

        public static string[] GetDomainAndRoot(string DomainStr)
        {
            string[] strArray = DomainStr.Split('.');
            string Domain = strArray[0];
            string DomainRoot = "";
            for (int i = 0; i < strArray.Length; i++)
            {
                if (i > 0)
                {
                    DomainRoot += "."+strArray[i];
                }
            }
            DomainRoot = DomainRoot.TrimEnd('.');

            return new string[] { Domain, DomainRoot };
        }
    }

    /// <summary>
    /// 地址信息的Model
    /// </summary>
    public class locationModel
    {
        /// <summary>
        /// 完整的中文地址
        /// </summary>
        public string fullCN { get; set; }
        /// <summary>
        /// 完整的英文地址
        /// </summary>
        public string fullEN { get; set; }
        /// <summary>
        /// 城市1
        /// </summary>
        public string ucity1 { get; set; }
        /// <summary>
        /// 城市2
        /// </summary>
        public string ucity2 { get; set; }
        /// <summary>
        /// 城市3
        /// </summary>
        public string uctiy3 { get; set; }
        /// <summary>
        /// 省份1
        /// </summary>
        public string uprov1 { get; set; }
        /// <summary>
        /// 省份2
        /// </summary>
        public string uprov2 { get; set; }
        /// <summary>
        /// 省份3
        /// </summary>
        public string uprov3 { get; set; }
        /// <summary>
        /// 国家1
        /// </summary>
        public string ucountry1 { get; set; }
        /// <summary>
        /// 国家2
        /// </summary>
        public string ucountry2 { get; set; }
    }
}

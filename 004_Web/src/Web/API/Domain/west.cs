/*
 * Sends domain availability checks, registrations, renewals, detail lookups and password changes
 * to a registrar's HTTP API, and writes results back to the order and domain-user records. Request
 * methods other than check call GetPublicPar to reset the shared Par collection with signed
 * credentials. They then add a function name and domain fields, POST Par to APIUrl and read the
 * status from the strResult tag, where "200" means success. Renew calls GetProductKey first, so
 * the stored expiry and password are refreshed before the renewal request is built.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using CommonLib;
using CommonLib.API;
using CommonLib.Enums;
using Model;
using BLL;

namespace Web.API.Domain
{
    /// <summary>
    /// Sender subclass that fills its request parameters from the inherited mdu domain record, plus
    /// MOR in Renew.
    /// </summary>
    public class west : Sender
    {

        /// <summary>
        /// Endpoint read from the Registrar.west app setting; all requests in this class, including
        /// check, post to this single URL.
        /// </summary>
        string APIUrl = System.Configuration.ConfigurationManager.AppSettings["Registrar.west"];
        /// <summary>
        /// Shared request parameters, cleared and rebuilt by GetPublicPar; any method that sends
        /// Par must call GetPublicPar before adding its own keys, or stale keys from the previous
        /// call are sent.
        /// </summary>
        NameValueCollection Par = new NameValueCollection();

        /// <summary>
        /// 获取api域名产品DomainProductId
        /// </summary>
        /// <param name="DomainRoot"></param>
        protected string GetDomainProductId(string DomainRoot, string DomainENC)
        {

            // Example: ".com.cn" with DomainENC ".com.cn" gives ".com"; ".net" gives ".net.cn";
            // ".cn" becomes "" and then ".cn" again.
            string DomainProductId = DomainRoot;
            if (DomainENC == ".com.cn")
            {
                DomainProductId = DomainRoot.Replace(".cn", "");
            }
            else
            {
                DomainProductId = DomainRoot.Replace(".cn", "") + ".cn";
            }
            return DomainProductId;
        }

        /// <summary>
        /// 获取公共发送参数
        /// </summary>
        void GetPublicPar()
        {

            // Clearing first is what lets Renew reuse Par after GetProductKey has already filled
            // it.
            Par.Clear();
            //当前时间戳格式：年月日时分秒
            string YMdHms = DateTime.Now.ToString("yyyyMMddHHmmss");

            // Loads the domain API account for the inherited APIUseType; the password is stored
            // DES-encrypted and decrypted only to build the signature.
            Model.APISetting api = new BLL.APISetting().GetModel("APIType=" + Pro_APIType.DomainAPI.GetHashCode() + " and UseType=" + APIUseType);

            Par.Add("API_User", api.APIUser);
            // The auth key is a 32-character MD5 of user, plain password, email and the same
            // timestamp sent in API_Timestamp, so both values must come from the single YMdHms
            // string.
            Par.Add("API_Authkey", Helper.md5(api.APIUser + Helper.DecryptDES(api.APIPassWord) + api.APIEmail + YMdHms, 32));
            Par.Add("API_CustomerUsername", "domainName");
            Par.Add("API_Timestamp", YMdHms);
            Par.Add("API_CommandKey", Helper.getGUID(16));

        }

        /// <summary>
        /// 域名查询
        /// </summary>
        /// <param name="DomainRoot"></param>
        /// <returns></returns>
        public override NameValueCollection check(string[] DomainRoot, string Domainname)
        {

            NameValueCollection ret = new NameValueCollection();

            string url = APIUrl;//查域名可用性

            //域名查询
            string ds = "";
            // Builds a comma-joined list, e.g. name "abc" with roots ".com", ".net" gives
            // "abc.com,abc.net,", and the trailing comma is trimmed below.
            foreach (string s in DomainRoot)
            {
                ds += Domainname + s + ",";
            }
            ds = ds.Trim(',');
            NameValueCollection pub = new NameValueCollection();
            pub.Add("domainName", ds);
            string result = Helper.GetHTML(url, pub, Method.POST, System.Text.Encoding.UTF8);
            // The response is read as one line per domain with pipe-separated fields; empty lines
            // and lines with fewer than three fields are skipped.
            string[] toks = new Regex(Environment.NewLine).Split(result);
            foreach (string tok in toks)
            {
                if (!String.IsNullOrEmpty(tok))
                {
                    string[] strs = tok.Split('|');
                    if (strs.Length >= 3)
                    {
                        // A third field of "0" yields the "1|1年|1" suffix and the registered
                        // label, and any other value yields "2|1年|2" and the available label; the
                        // key starts with Domainname followed by the raw line.
                        ret.Add(Domainname + tok + (strs[2] == "0" ? "1|1年|1" : "2|1年|2"), (strs[2] == "0" ? "已注册" : "可注册"));
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 域名注册
        /// </summary>
        /// <returns></returns>
        public override Boolean Register()
        {

            GetPublicPar();//获取公共发送参数
            Par.Add("API_Function", "domain/register");//api方法
            Par.Add("domainName", mdu.Domain + mdu.DomainRoot);//域名
            // With no stored password a random 6-character password is generated; either way it is
            // saved encrypted after the call so the value sent is kept.
            string pw = String.IsNullOrEmpty(mdu.PassWord) ? Helper.RandNum(6) : Helper.DecryptDES(mdu.PassWord);
            Par.Add("domainPass", pw);//域名密码
            Par.Add("registrationPeriod", mdu.BuyTime.ToString());//年限
            // Both custom name servers must be present; if either is empty, the platform's default
            // pair is used.
            if (!String.IsNullOrEmpty(mdu.dns1) && !String.IsNullOrEmpty(mdu.dns2))//使用用户dns，没有就用平台的
            {
                Par.Add("DNSPrimary", mdu.dns1);
                Par.Add("DNSSecondary", mdu.dns2);
            }
            else
            {
                Par.Add("DNSPrimary", "dns.west.cn");
                Par.Add("DNSSecondary", "dns1.west.cn");
            }


            //联系人信息 
            DomainLocation = location.GetInfo(mdu.CTCode);
            // Sends the product suffix computed by GetDomainProductId, which depends on DomainENC.
            Par.Add("webName", GetDomainProductId(mdu.DomainRoot, mdu.DomainENC));//注册的域名或域名扩展名


            //以下表示域名持有者（域名实名认证者）的信息：
            Par.Add("registrantCountry", DomainLocation.ucountry2 + " " + mdu.uaddr2);
            // The holder name is split on spaces: the first token is the first name and the second
            // token, if any, is the last name; further tokens are dropped.
            Par.Add("registrantFirstName", mdu.uname2.Split(' ')[0]);
            Par.Add("registrantLastName", mdu.uname2.Split(' ').Length > 1 ? mdu.uname2.Split(' ')[1] : "");
            Par.Add("registrantOrg", mdu.rname2);//公司名称


            Par.Add("registrantCity", DomainLocation.ucity2);
            Par.Add("registrantProvince", DomainLocation.uprov2);
            Par.Add("registrantAddress", DomainLocation.ucountry1 + mdu.uaddr1);//法人地址


            
            Par.Add("registrantName", mdu.uname1);//法人名字


            //以下是联系人信息：严格按照域名持有者信息
            Par.Add("contactOrg", mdu.rname1);
            Par.Add("contactCity", DomainLocation.ucity1);
            Par.Add("contactProvince", DomainLocation.uprov1);
            Par.Add("contactName", mdu.rname1);
            Par.Add("contactEmail", mdu.uemail);//联系人邮箱
            

            Par.Add("contactPostalCode", mdu.uzip);
            Par.Add("contactCountryCode", mdu.ust);
            // Phone is country code, a dot, area code and number joined, and the extension is
            // appended after a dot only when present, e.g. "86", "10", "12345678" gives
            // "86.1012345678".
            Par.Add("contactVoice", mdu.utelc + "." + mdu.utela + mdu.uteln + (String.IsNullOrEmpty(mdu.utele) ? "" : "." + mdu.utele));
            Par.Add("contactFax", mdu.ufaxc + "." + mdu.ufaxa + mdu.ufaxn + (String.IsNullOrEmpty(mdu.ufaxe) ? "" : "." + mdu.ufaxe));

            Par.Add("registrantEmail", mdu.aemail);
            //必须的选项：
            Par.Add("registrantAuthentication", "yes");
            Par.Add("registrantContact", "yes");
            Par.Add("registrantAcceptAgreement", "yes");

            string result = Helper.GetHTML(APIUrl, Par, Method.POST, System.Text.Encoding.UTF8);

            // Status is taken from between the strResult tags; any other value, including a
            // missing tag, is treated as failure.
            string state = Helper.strCut(result, "<strResult>", "</strResult>", 2);

            if (state == "200")
            {

                BLL.Order service = new BLL.Order();
                Model.Order model = service.GetModel("ControlId=" + mdu.id + " and ClassType=" + ClassType.Domain.GetHashCode());

                // The order end date is counted from the moment of success, not from any earlier
                // date on the order.
                model.EndDate = DateTime.Now.AddYears(mdu.BuyTime);//设定订单结束时间
                service.Update(model);//域名注册成功更改订单时间

                mdu.RegDate = DateTime.Now;
                mdu.State = OrderState.Used.GetHashCode();
                mdu.PassWord = Helper.EncryptDES(pw);
                new BLL.DomainUser().Update(mdu);//域名注册成功后更改状态

                return true;
            }
            else
            {
                mdu.APIBackStr = result;
                // On failure the raw response is saved in APIBackStr for inspection, and the
                // password is still stored.
                mdu.PassWord = Helper.EncryptDES(pw);
                new BLL.DomainUser().Update(mdu);//域名注册失败
                return false;
            }

        }

        /// <summary>
        /// 域名续费
        /// </summary>
        /// <returns></returns>
        public override ReturnModel Renew()
        {

            ReturnModel rm = new ReturnModel();
            // Fetching details first refreshes the registry expiry; if that request fails, its
            // ReturnModel is returned unchanged and no renewal is sent.
            ReturnModel rmReg = this.GetProductKey();
            if (!rmReg.ReturnState)
            {
                return rmReg;
            }
            // Resets Par, which GetProductKey has just filled with its own function name and
            // domain.
            GetPublicPar();//获取公共发送参数
            Par.Add("API_Function", "domain/renew");//api方法
            Par.Add("domainName", mdu.Domain + mdu.DomainRoot);
            BLL.Order service = new BLL.Order();
            Model.Order model = service.GetModel("ControlId=" + mdu.id + " and ClassType=" + ClassType.Domain.GetHashCode());
            // Element 1 of the details result is the expiry string; the stored order EndDate is
            // passed as the second argument to GetDateTime.
            DateTime endTime = ToObj.GetDateTime(((string[])rmReg.BackInfo)[1], model.EndDate);//域名到期时间
            // The requested new expiry is the current expiry plus MOR.BuyTime years, formatted
            // yyyy-MM-dd.
            Par.Add("registryRegistrationExpirationDate", endTime.AddYears(MOR.BuyTime).ToString("yyyy-MM-dd"));//续费后的域名到期时间
            Par.Add("registrationPeriod", MOR.BuyTime.ToString());//年限
            string result = Helper.GetHTML(APIUrl, Par, Method.POST, System.Text.Encoding.UTF8);
            string state = Helper.strCut(result, "<strResult>", "</strResult>", 2);
            if (state == "200")
            {

                // Extends the order date that GetProductKey has already written, so it matches the
                // registry expiry when that expiry could be read.
                model.EndDate = model.EndDate.AddYears(MOR.BuyTime);//设定订单结束时间
                service.Update(model);//域名续费成功更改订单时间
                rm.ReturnState = true;
                rm.BackInfo = model.EndDate;

            }
            else
            {
                // Renewal failures are recorded on the domain record, and the raw response is also
                // returned to the caller.
                mdu.APIBackStr = result;
                new BLL.DomainUser().Update(mdu);

                rm.ReturnState = false;
                rm.BackInfo = result;

            }
            return rm;
        }


        /// <summary>
        /// 获取域名秘钥
        /// </summary>
        /// <returns></returns>
        public override ReturnModel GetProductKey()
        {
            ReturnModel rm = new ReturnModel();

            // The details response carries the expiry date and the domain password, which are
            // written back locally.
            GetPublicPar();
            Par.Add("API_Function", "domain/getdomaindetails");
            Par.Add("domainName", mdu.Domain + mdu.DomainRoot);

            string result = Helper.GetHTML(APIUrl, Par, Method.POST, System.Text.Encoding.UTF8);
            string state = Helper.strCut(result, "<strResult>", "</strResult>", 2);
            if (state != "200")
            {
                rm.ReturnState = false;
                rm.BackInfo = result;//返回采购错误信息
                return rm;
            }
            string theEndDate = Helper.strCut(result, "<registryRegistrationExpirationDate>", "</registryRegistrationExpirationDate>", 2);//域名到期时间
            string domainPass = Helper.strCut(result, "<domainPass>", "</domainPass>", 2);//域名密码

            // Overwrites the local password with the registry's current one, re-encrypted.
            mdu.PassWord = Helper.EncryptDES(domainPass);

            BLL.Order service = new BLL.Order();
            Model.Order model = service.GetModel("ControlId=" + mdu.id + " and ClassType=" + ClassType.Domain.GetHashCode());
            // The order end date is synced to the registry's expiry before any renewal arithmetic
            // uses it.
            model.EndDate = ToObj.GetDateTime(theEndDate, model.EndDate);
            service.Update(model);

            new BLL.DomainUser().Update(mdu);

            rm.ReturnState = true;
            // BackInfo is a two-element array, password at index 0 and expiry at index 1; Renew
            // relies on this order.
            rm.BackInfo = new string[] { domainPass, theEndDate };//域名密码 域名到期时间

            return rm;
        }


        /// <summary>
        /// 域名解析
        /// </summary>
        /// <returns></returns>
        public override ReturnModel GoToManage()
        {
            ReturnModel rm = new ReturnModel();
            Dictionary<String, String> d = new Dictionary<String, String>();
            // Makes no API call and always succeeds, returning a fixed name and management login
            // page for the caller to redirect to.
            d.Add("webName", "west");
            d.Add("webUrl", "http://dc.west263.com/ex/dcUser/lgn.htm");
            rm.ReturnState = true;
            rm.BackInfo = d;//返回域名解析信息
            return rm;
        }

        /// <summary>
        /// 域名秘钥修改
        /// </summary>
        /// <returns></returns>
        public override ReturnModel ChangeProductKey()
        {
            ReturnModel rm = new ReturnModel();

            GetPublicPar();
            Par.Add("API_Function", "domain/changenewkey");
            Par.Add("domainName", mdu.Domain + mdu.DomainRoot);
            // The new password is whatever is already stored, encrypted, on mdu, so the caller
            // must set mdu.PassWord before calling this.
            string domainPass = Helper.DecryptDES(mdu.PassWord);
            Par.Add("domainPass", domainPass);//新域名密码

            string result = Helper.GetHTML(APIUrl, Par, Method.POST, System.Text.Encoding.UTF8);

            // The local record is not updated here on success or failure; only the status is
            // reported.
            string state = Helper.strCut(result, "<strResult>", "</strResult>", 2);
            if (state == "200")
            {
                rm.ReturnState = true;
                rm.BackInfo = "域名秘钥更新完成";
            }
            else
            {
                rm.ReturnState = false;
                rm.BackInfo = result;//返回采购错误信息
            }

            return rm;
        }


    }
}

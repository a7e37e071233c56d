/*
 * Drives one registrar's HTTP API for several domain tasks: checking availability, registering,
 * fetching and changing the domain's initial password, renewing, and building a management login
 * target. The constructor loads the account settings and the endpoint URL. Every request then
 * posts a form with userid, a url naming the remote script, the domain, a minute-resolution time
 * and an MD5 sign from GetSign. Success means the reply contains "result=1". Registration and key
 * retrieval then parse fixed reply lines and write the end date and encrypted password back
 * through the order and domain-user BLL classes. Renew runs GetProductKey first, because it needs
 * the password that call returns.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Web.API.Domain
{
    public class x4y : Sender
    {
        /// <summary>
        /// Endpoint that every request in this class is posted to. It is read once from app
        /// settings in the constructor.
        /// </summary>
        private string APIUrl;
        /// <summary>
        /// Account row whose APIUser and DES-encrypted APIPassWord go into every request and sign.
        /// </summary>
        private Model.APISetting api;
        /// <summary>
        /// 获取ProductCode
        /// </summary>
        /// <param name="DomainEnc"></param>
        /// <param name="DomainRoot"></param>
        /// <returns></returns>
        private string GetProductCode(string DomainEnc, string DomainRoot)
        {
            string ProductCode="";
            return ProductCode;
        }

        /// <summary>
        /// 构造
        /// </summary>
        public x4y()
        {
            // This instance is replaced two lines later by the row GetModel returns, so later code
            // uses only the loaded settings.
            api = new Model.APISetting();
            BLL.APISetting bllapi = new BLL.APISetting();
            // The filter uses the enum's GetHashCode as its APIType value and adds the inherited
            // APIUseType as UseType.
            api = bllapi.GetModel("APIType=" + CommonLib.API.Pro_APIType.x4y.GetHashCode() + " and UseType=" + APIUseType);

            APIUrl = System.Configuration.ConfigurationManager.AppSettings["Registrar.x4y"];
        }
      

        /// <summary>
        /// 生成Sign
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="password"></param>
        /// <param name="otime"></param>
        /// <returns></returns>
        private string GetSign(string userid, string password, string otime,string domainname)
        {
            // Sign is the lowercase 32-char MD5 of userid + domain + time + lowercase MD5 of the
            // decrypted password. The password is stored DES-encrypted, so it must be decrypted
            // before hashing. The time must be the same string sent in the form, or the sign will
            // not match it.
            return CommonLib.Helper.md5(userid + domainname + otime + CommonLib.Helper.md5(CommonLib.Helper.DecryptDES(password), 32).ToLower(), 32).ToLower();
        }

        /// <summary>
        /// 域名检测(多个后缀检测)
        /// </summary>
        /// <returns></returns>
        public override NameValueCollection check(string[] DomainRoot, string Domainname)
        {
            // The result keys carry the availability flag and the values carry the reason flag, so
            // callers must split the last key character off the domain.
            NameValueCollection ht = new NameValueCollection();
            // Each suffix costs one separate signed POST, with its own timestamp.
            foreach (string element in DomainRoot)
            {
                string domain = Domainname + element; //需要检测的域名
                NameValueCollection submitData = new NameValueCollection();
                submitData.Add("url", "domain_check_multi.asp");
                submitData.Add("userid", api.APIUser);
                submitData.Add("domain", domain);
                // Minute resolution (yyyyMMddHHmm) matches the time string the sign is computed
                // from.
                string time = DateTime.Now.ToString("yyyyMMddHHmm");
                submitData.Add("time", time);
                submitData.Add("sign", GetSign(api.APIUser,api.APIPassWord, time, domain));

                string returnMessage = CommonLib.Helper.GetHTML(APIUrl, submitData, CommonLib.Method.POST, Encoding.Default);
                // For Domainname "abc" and element ".com", a reply containing "result=1" but not
                // "reason=3" adds key "abc.com1" with value "0". Repeated suffixes add a second
                // value under the same key, which NameValueCollection joins with commas.
                ht.Add(domain + (returnMessage.Contains("result=1") ? "1" : "0"), returnMessage.Contains("reason=3") ? "1" : "0");
            }
            return ht;
        }      

        /// <summary>
        /// 域名购买
        /// </summary>
        /// <returns>返回是否购买成功</returns>
        public override bool Register()
        {
            // Location fields (provinces, cities, country prefixes) come from the CTCode lookup
            // and fill the address fields below.
            DomainLocation = location.GetInfo(mdu.CTCode);
            string domainurl = mdu.Domain + mdu.DomainRoot; //需要检测的域名
            NameValueCollection submitData = new NameValueCollection();
            submitData.Add("userid", api.APIUser);
            submitData.Add("url", "reg_domain.asp");
            submitData.Add("domain", domainurl);
            string time = DateTime.Now.ToString("yyyyMMddHHmm");
            submitData.Add("time", time);
            submitData.Add("sign", GetSign(api.APIUser, api.APIPassWord, time, domainurl));
            submitData.Add("productCode", GetProductCode(mdu.DomainENC, mdu.DomainRoot));
            submitData.Add("year", mdu.BuyTime.ToString());
            submitData.Add("identUser1", mdu.uname1);
            submitData.Add("identUser2", mdu.uname2);
            // realname reuses the same uname1 sent as identUser1.
            submitData.Add("realname", mdu.uname1);
            submitData.Add("cornam1", mdu.aname1);
            submitData.Add("cornam2", mdu.aname2);
            submitData.Add("corntype", "企业法人");
            submitData.Add("zjtype", mdu.ust);
            submitData.Add("regprovince1",DomainLocation.uprov1);
            submitData.Add("regprovince2", DomainLocation.uprov2);
            submitData.Add("regcity1", DomainLocation.ucity1);
            submitData.Add("regcity2", DomainLocation.ucity2);
            // The country prefix is joined straight onto the address. The second address line gets
            // " CN." between its prefix and uaddr2.
            submitData.Add("addr", DomainLocation.ucountry1 + mdu.uaddr1);
            submitData.Add("addr2", DomainLocation.ucountry2 + " CN." + mdu.uaddr2);
            submitData.Add("postal1", mdu.uzip);
            submitData.Add("tele", mdu.utela + mdu.uteln);
            submitData.Add("fax", mdu.ufaxa + mdu.ufaxn);
            submitData.Add("email", mdu.uemail);
            // The default pair is sent when either DNS value is missing, so one custom server is
            // never sent alone.
            if (string.IsNullOrEmpty(mdu.dns1)|| string.IsNullOrEmpty(mdu.dns2))
            {
                submitData.Add("dns1", "ns1.dnshost.example");
                submitData.Add("dns2", "ns1.dnshost.example");
            }
            else
            {
                submitData.Add("dns1", mdu.dns1);
                submitData.Add("dns2", mdu.dns2);
            }
            string returnMessage = CommonLib.Helper.GetHTML(APIUrl, submitData, CommonLib.Method.POST, Encoding.Default);
            // Only a reply containing "result=1" counts as registered. Any other reply is stored
            // in APIBackStr and false is returned.
            if (returnMessage.Contains("result=1"))
            {
                mdu.RegDate = DateTime.Now;
                mdu.State = ((int)CommonLib.Enums.OrderState.域名已开通);
                // The reply is expected to have at least four newline-separated lines. Line index
                // 2 holds the password and index 3 the deadline, each after a colon.
                string[] lineStrs = new Regex(Environment.NewLine).Split(returnMessage);
                // For a line "k:v rest", splitting on space gives "k:v", and splitting that on ':'
                // gives "v". Anything after the first space is dropped.
                string[] contentStrs1 = lineStrs[3].Split(' ');
                string[] contentStrs2 = contentStrs1[0].Split(':');
                string deadline = contentStrs2[1];
                string[] contentStrs3 = lineStrs[2].Split(':');
                string dnspass = contentStrs3[1];
                BLL.Order BLLOrder = new BLL.Order();
                // The order row is found by the domain user's id plus the domain ClassType value.
                Model.Order _MOEXOrder = BLLOrder.GetModel("ControlId=" + mdu.id + " and ClassType=" + CommonLib.Enums.ClassType.域名.GetHashCode());
                // The parsed deadline string goes to GetDateTime together with the order's current
                // EndDate.
                _MOEXOrder.EndDate = CommonLib.ToObj.GetDateTime(deadline, _MOEXOrder.EndDate);
                BLLOrder.Update(_MOEXOrder);
                // The password is stored DES-encrypted, and ChangeProductKey later decrypts it
                // again.
                mdu.PassWord = CommonLib.Helper.EncryptDES(dnspass);
                // The state, RegDate and password set above are persisted only here.
                new BLL.DomainUser().Update(mdu);
                return true;
            }
            else
            {
                mdu.APIBackStr = returnMessage;
                new BLL.DomainUser().Update(mdu);
                return false;
            }
        }


        /// <summary>
        /// 获取DNS初始密码和到期日
        /// </summary>
        /// <returns></returns>
        public override CommonLib.ReturnModel GetProductKey()
        {
            string domain = mdu.Domain + mdu.DomainRoot; //需要检测的域名
            CommonLib.ReturnModel md = new CommonLib.ReturnModel();
            string dnspass = ""; //域名的初始密码
            string deadline = ""; //域名的到期日

            NameValueCollection submitData = new NameValueCollection();
            submitData.Add("userid", api.APIUser);
            submitData.Add("url", "get_domain_reginfo.asp");
            submitData.Add("domain", domain);
            submitData.Add("productCode", GetProductCode(mdu.DomainENC, mdu.DomainRoot));
            string time = DateTime.Now.ToString("yyyyMMddHHmm");
            submitData.Add("time", time);
            submitData.Add("sign", GetSign(api.APIUser, api.APIPassWord, time, domain));
           
           
            string content = CommonLib.Helper.GetHTML(APIUrl, submitData, CommonLib.Method.POST, Encoding.Default);
            // On failure the raw reply is handed back as BackInfo and nothing is written.
            if (!content.Contains("result=1"))
            {
                md.ReturnState = false;
                md.BackInfo = content;
               
               
                return md;
            }

            // This reply is read one line earlier than in Register. The password is at line index
            // 1 and the deadline at index 2, using the same "k:v rest" parsing.
            string[] lineStrs = new Regex(Environment.NewLine).Split(content);
            string[] contentStrs2 = lineStrs[2].Split(' ');
            string[] contentStrs3 = contentStrs2[0].Split(':');

            deadline = contentStrs3[1];
            string[] contentStrs1 = lineStrs[1].Split(':');
            dnspass = contentStrs1[1];
          
            mdu.PassWord = CommonLib.Helper.EncryptDES(dnspass);
           
            BLL.Order BLLOrder = new BLL.Order();
            Model.Order _MOEXOrder = BLLOrder.GetModel("ControlId=" + mdu.id + " and ClassType=" + CommonLib.Enums.ClassType.域名.GetHashCode());
            // The order's EndDate is refreshed from the registrar's deadline each time this runs,
            // including when it runs inside Renew.
            _MOEXOrder.EndDate = CommonLib.ToObj.GetDateTime(deadline, _MOEXOrder.EndDate);
            BLLOrder.Update(_MOEXOrder);
           
            new BLL.DomainUser().Update(mdu);
            md.ReturnState = true;
            // Renew reads index 0 of this array as the password, so the order dnspass then
            // deadline must be kept.
            md.BackInfo = new string[] { dnspass, deadline };
            return md;
        }

        /// <summary>
        /// 修改初始密码
        /// </summary>
        /// <returns></returns>
        public override CommonLib.ReturnModel ChangeProductKey()
        {
            CommonLib.ReturnModel md = new CommonLib.ReturnModel();
            string domain = mdu.Domain + mdu.DomainRoot; //需要检测的域名
            NameValueCollection submitData = new NameValueCollection();
            submitData.Add("userid", api.APIUser);
            submitData.Add("url", "change_domain_ownerpw.asp");
            submitData.Add("domain", domain);
            string time = DateTime.Now.ToString("yyyyMMddHHmm");
            submitData.Add("time", time);
            submitData.Add("sign", GetSign(api.APIUser, api.APIPassWord, time, domain));
            // Sends the locally stored password as the new one. The caller must therefore have
            // written the new value into mdu.PassWord, DES-encrypted, before calling.
            string newpassword = CommonLib.Helper.DecryptDES(mdu.PassWord);
            submitData.Add("specialPassword", newpassword);
            submitData.Add("productCode",GetProductCode(mdu.DomainENC, mdu.DomainRoot));
            string content = CommonLib.Helper.GetHTML(APIUrl, submitData, CommonLib.Method.POST, Encoding.Default);
            // Success only returns a message here. No local record is updated.
            if (content.Contains("result=1"))
            {
                md.ReturnState = true;
                md.BackInfo = "修改成功!";
            }
            else
            {
                md.ReturnState = false;
                md.BackInfo = content;
            }
            return md;
        }

        /// <summary>
        /// 管理域名
        /// </summary>
        /// <returns></returns>
        public override CommonLib.ReturnModel GoToManage()
        {
            CommonLib.ReturnModel md = new CommonLib.ReturnModel();
            string domainurl = "http://got.west263.com/domain_manage/cgi-bin/domain_login.cgi?";
            // The domain name is built from Domain plus DomainRoot and placed in the query string
            // without encoding.
            domainurl = domainurl + "action=domain_manage&domainname=" + mdu.Domain + mdu.DomainRoot + "&producter=domain";
            domainurl = domainurl + "&sele1name=" + "YOUR_MANAGE_USER";
            domainurl = domainurl + "&sele2name=" + "YOUR_MANAGE_PASSWORD";

            // No request is made here. The caller receives a method and action pair to build an
            // HTML form from.
            Dictionary<string, string> ss = new Dictionary<string, string>();
            ss.Add("method", "POST");
            ss.Add("action", domainurl);
            md.ReturnState = true;
            md.BackInfo = ss;
            return md;
        }
        /// <summary>
        /// 域名续费
        /// </summary>
        /// <returns></returns>
        public override CommonLib.ReturnModel Renew()
        {
            CommonLib.ReturnModel md = new CommonLib.ReturnModel();
            string domain = mdu.Domain + mdu.DomainRoot; //需要检测的域名
            //先获取初始密码和到第日
            CommonLib.ReturnModel md1 = GetProductKey();
            if (!md1.ReturnState)
            {
                // A failed key lookup is returned as-is, so BackInfo holds that call's raw reply.
                return md1;
            }

            NameValueCollection submitData = new NameValueCollection();
            submitData.Add("userid", api.APIUser);
            submitData.Add("url", "domain_renew.asp");
            submitData.Add("domain", domain);
            submitData.Add("productCode", GetProductCode(mdu.DomainENC, mdu.DomainRoot));
           
            // The renewal length comes from MOR.BuyTime, not mdu.BuyTime. The same value is used
            // below to extend the local end date.
            submitData.Add("year", MOR.BuyTime.ToString());
            submitData.Add("specialpassword", ((string[])md1.BackInfo)[0]);
            string time = DateTime.Now.ToString("yyyyMMddHHmm");
            submitData.Add("time", time);
            submitData.Add("sign", GetSign(api.APIUser, api.APIPassWord, time, domain));
           
            string content = CommonLib.Helper.GetHTML(APIUrl, submitData, CommonLib.Method.POST, Encoding.Default);
            if (content.Contains("result=1"))
            {
                BLL.Order BLLOrder = new BLL.Order();
                Model.Order _MOEXOrder = BLLOrder.GetModel("ControlId=" + mdu.id + " and ClassType=" + CommonLib.Enums.ClassType.域名.GetHashCode());
                // The EndDate is the one GetProductKey just synced from the registrar. With
                // BuyTime 2 it moves two years past that pre-renewal deadline.
                _MOEXOrder.EndDate = _MOEXOrder.EndDate.AddYears(MOR.BuyTime);
                BLLOrder.Update(_MOEXOrder);
                md.ReturnState = true;
                md.BackInfo = _MOEXOrder.EndDate;
            }
            else
            {
                // The failure reply is saved on the domain user as well as returned, matching
                // Register's failure path.
                mdu.APIBackStr = content;
                new BLL.DomainUser().Update(mdu);
                md.ReturnState = false;
                md.BackInfo = content;
            }
            return md;
        }
    }
}

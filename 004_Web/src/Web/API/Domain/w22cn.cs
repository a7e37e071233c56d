/*
 * Sends form-encoded POST requests to one reseller endpoint for availability checks, registration,
 * status and transfer-code queries, code changes and renewal. Each request carries the configured
 * account user and a signature built by GetSign. Every operation takes the domain as mdu.Domain
 * plus mdu.DomainRoot and judges success by looking for a fixed marker in the response text. A
 * successful Register goes straight on to GetProductKey, which reads the expiry date, resets the
 * transfer code, stores it encrypted and copies the date onto the matching order. Renew instead
 * moves that order's end date forward locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CommonLib;

namespace Web.API.Domain
{
    /// <summary>
    /// 集群万网API服务
    /// </summary>
    public class w22cn : Sender
    {

        string APIUrl;


        /// <summary>
        /// Account settings for this registrar's API type and the inherited APIUseType. Every
        /// request is signed with the APIUser and DES-encrypted APIPassWord held here.
        /// </summary>
        Model.APISetting api;
        /// <summary>
        /// 构造函数
        /// </summary>
        public w22cn()
            : base()
        {
            APIUrl = System.Configuration.ConfigurationManager.AppSettings["Registrar.w22cn"];
            api = new Model.APISetting();
            api = new BLL.APISetting().GetModel(" APIType = " + (int)CommonLib.API.Pro_APIType.w22cn + " and UseType = " + APIUseType);

        }

        /// <summary>
        /// Returns the lower-case 32-character MD5 of three joined lower-case MD5s: the user id,
        /// the password after DES decryption, and the domain URL-encoded by the current request's
        /// server utility. Because it reads HttpContext.Current, it only works inside a live web
        /// request.
        /// </summary>
        private string GetSign( string userid, string password, string domainname)
        {
            return Helper.md5(Helper.md5(userid.ToString(),32).ToLower() + Helper.md5(Helper.DecryptDES(password), 32).ToLower() + Helper.md5(HttpContext.Current.Server.UrlEncode(domainname), 32).ToLower(), 32).ToLower();
        }

        /// <summary>
        /// Sends one request per suffix. For example, Domainname "abc" with roots ".com" and ".net"
        /// checks "abc.com" and then "abc.net". Each result key is the full name followed by an
        /// availability label, and its value is the numeric domain state.
        /// </summary>
        public override System.Collections.Specialized.NameValueCollection check(string[] DomainRoot, string Domainname)
        {
            System.Collections.Specialized.NameValueCollection r = new System.Collections.Specialized.NameValueCollection();
            foreach (var item in DomainRoot)
            {
                string doamin = Domainname + item;
                System.Collections.Specialized.NameValueCollection mc = new System.Collections.Specialized.NameValueCollection();
                mc.Add("token", "sample");
                mc.Add("userid", api.APIUser);
                mc.Add("domain", doamin);
                mc.Add("sign", GetSign(api.APIUser, api.APIPassWord, doamin));
                var str = Helper.GetHTML(APIUrl, mc, Method.Post, System.Text.Encoding.UTF8);
                // Only a response containing "domain not register" counts as free, so any error
                // reply is reported as taken.
                r.Add(doamin + (str.Contains("domain not register") ? "可以注册" : "被注册"), str.Contains("domain not register") ? CommonLib.API.Pro_DomainState.可用域名.GetHashCode().ToString() : CommonLib.API.Pro_DomainState.不可用.GetHashCode().ToString());
            }
            return r;
        }


        /// <summary>
        /// Posts the registration using contact fields from mdu and region names looked up by its
        /// CTCode. On success it sets RegDate and the paid state, then calls GetProductKey, which
        /// is what saves mdu. If that call stops early, Register saves mdu itself and still
        /// returns true.
        /// </summary>
        public override bool Register()
        {
            DomainLocation = location.GetInfo(mdu.CTCode);//注册信息相关
            string domain = mdu.Domain + mdu.DomainRoot;
            System.Collections.Specialized.NameValueCollection mc = new System.Collections.Specialized.NameValueCollection();
            mc.Add("userid", api.APIUser);
            mc.Add("token", "add");
            mc.Add("domain", domain);
            mc.Add("sign", GetSign(api.APIUser, api.APIPassWord, domain));
            mc.Add("year", mdu.BuyTime.ToString());
            mc.Add("city1", DomainLocation.ucity1);
            mc.Add("email1", mdu.uemail);
            mc.Add("onfirmfax", mdu.ufaxa + "-" + mdu.ufaxn);
            // The first character of uname1 is sent as the surname and the rest as the given name.
            // An empty uname1 throws at this point.
            mc.Add("surname1", mdu.uname1.Substring(0, 1));
            mc.Add("lname1", mdu.uname1.Substring(1, mdu.uname1.Length - 1));

            // The first space-separated word of uname2 becomes surname2 and the remaining words,
            // rejoined with spaces, become lname2. For example, "Smith John Paul" gives "Smith"
            // and "John Paul".
            string[] arr = mdu.uname2.Split(' ');
            string lastname = "";
            string firstname = "";
            for (int i = 0; i < arr.Length; i++)
            {
                if (i == 0)
                    lastname = arr[i];
                else
                    firstname += arr[i] + " ";
            }
            firstname = firstname.Trim(' ');
            mc.Add("surname2", lastname);
            mc.Add("lname2", firstname);
            mc.Add("tel1", mdu.utela + "-" + mdu.uteln);
            mc.Add("prov1", DomainLocation.uprov1);
            mc.Add("zip1", mdu.uzip);
            mc.Add("address1", DomainLocation.ucountry1 + mdu.uaddr1);
            mc.Add("address2", DomainLocation.ucountry2 + " " + mdu.uaddr2);
            mc.Add("org", mdu.uname1);
            mc.Add("uorg", mdu.uname2);
            // If either name server is missing, both are replaced by the defaults, so a single
            // supplied server is never sent.
            if (string.IsNullOrEmpty(mdu.dns1) || string.IsNullOrEmpty(mdu.dns2))
            {
                mc.Add("bv[0]", "ns1.default-dns.example");
                mc.Add("bv[1]", "ns2.default-dns.example");
            }
            else
            {
                mc.Add("bv[0]", mdu.dns1);
                mc.Add("bv[1]", mdu.dns2);
            }
            // This query-string form only goes into the event log written after the call; the
            // request itself posts mc.
            string s = Helper.NameValueCollectionToString(mc);
            string url = APIUrl + "?" + s;
            string result = Helper.GetHTML(APIUrl, mc, Method.Post, System.Text.Encoding.UTF8);
            Lib.Fast.WriteEven(url + Environment.NewLine + result, CommonLib.Enums.EvenType.域名供应商通知);
            if (result.Contains("regist domain ok"))
            {
                mdu.RegDate = DateTime.Now;
                mdu.State = CommonLib.Enums.OrderState.已支付.GetHashCode();
                if (!GetProductKey().ReturnState)
                    new BLL.DomainUser().Update(mdu);
                return true;
            }
            else
            {
                mdu.APIBackStr = result;
                new BLL.DomainUser().Update(mdu);
                return false;
            }
        }

        /// <summary>
        /// 获取EPP密码及过期日期
        /// </summary>
        /// <returns></returns>
        public override ReturnModel GetProductKey()
        {
            // Makes two requests in order: a status query for the expiry date, then a
            // transfer-code reset. Nothing is saved unless both succeed.
            string doamin = mdu.Domain + mdu.DomainRoot;
            ReturnModel mr = new ReturnModel();
            string pwd = "";
            string date = "";

            System.Collections.Specialized.NameValueCollection mc = new System.Collections.Specialized.NameValueCollection();
            mc.Add("userid", api.APIUser);
            mc.Add("token", "domainstate");
            mc.Add("domain", doamin);
            mc.Add("sign", GetSign(api.APIUser, api.APIPassWord, doamin));
            string result = Helper.GetHTML(APIUrl, mc, Method.Post, System.Text.Encoding.UTF8);

            if (!result.Contains("domain:"))//判断返回日期格式是否正确
            {
                mr.ReturnState = false;
                mr.BackInfo = result;
                return mr;
            }
            #region 获取过期日期
            // The date is taken from the third comma-separated field, before its first space and
            // after its first colon. For example, a field "k:v rest" yields "v". A reply that
            // contains "domain:" but has fewer than three fields, or no colon there, throws.
            string temp = result.Split(',')[2];
            string[] arr = temp.Split(' ')[0].Split(':');
            date = arr[1];
            #endregion

            #region 获取EPP
            mc.Clear();
            mc.Add("userid", api.APIUser);
            mc.Add("token", "changeeppkey");
            mc.Add("domain", doamin);
            mc.Add("sign", GetSign(api.APIUser, api.APIPassWord, doamin));
            result = Helper.GetHTML(APIUrl, mc, Method.Post, System.Text.Encoding.UTF8);
            if (!result.Contains("changeeppkey ok"))//判断请求是否成功
            {
                mr.ReturnState = false;
                mr.BackInfo = result;
                return mr;
            }
            // The code is the text between the first and second colon, so a code that itself
            // contains a colon would be cut short. It is stored DES-encrypted.
            pwd = result.Split(':')[1];
            mdu.PassWord = Helper.EncryptDES(pwd);
            BLL.Order bd = new BLL.Order();
            // The order is found by order_no equal to mdu.id within the domain class. Its end date
            // is updated before mdu is saved so the two records agree.
            var m = bd.GetModel(" ControlId = " + mdu.id + " and ClassType = " + CommonLib.Enums.ClassType.Domain.GetHashCode());
            m.EndDate = ToObj.GetDateTime(date, m.EndDate);
            bd.Update(m);
            new BLL.DomainUser().Update(mdu);

            #endregion

            mr.ReturnState = true;
            // BackInfo holds the plain transfer code and the raw date string.
            mr.BackInfo = new string[] { pwd, date };
            return mr;
        }


        public override ReturnModel ChangeProductKey()
        {
            // Sends the stored code, decrypted, as the new transfer code, so mdu.PassWord must
            // already hold the wanted value in encrypted form. Neither outcome writes to the
            // database.
            ReturnModel mr = new ReturnModel();
            string doamin = mdu.Domain + mdu.DomainRoot;
            System.Collections.Specialized.NameValueCollection mc = new System.Collections.Specialized.NameValueCollection();
            mc.Add("userid", api.APIUser);
            mc.Add("token", "epptopopwd");
            mc.Add("domain", doamin);
            mc.Add("sign", GetSign(api.APIUser, api.APIPassWord, doamin));
            string pwd = Helper.DecryptDES(mdu.PassWord);
            mc.Add("eppnewpwd", pwd);
            string result = Helper.GetHTML(APIUrl, mc, Method.Post, System.Text.Encoding.UTF8);
            if (result.Contains("epptopopwd ok"))//判断请求是否成功
            {
                mr.ReturnState = true;
                mr.BackInfo = "修改EPP成功";
            }
            else
            {
                mr.ReturnState = false;
                mr.BackInfo = result;
            }

            return mr;
        }

        /// <summary>
        /// 转到管理页面
        /// </summary>
        /// <returns></returns>
        public override ReturnModel GoToManage()
        {
            // Makes no request. It returns the form method and a pipe-separated list of name:value
            // pairs for a panel sign-in: an empty userid, the URL-encoded domain and the decrypted
            // transfer code.
            ReturnModel mr = new ReturnModel();
            Dictionary<string, string> o = new Dictionary<string, string>();
            o.Add("mthod", "post");
            o.Add("param", "userid:|domain:" + HttpContext.Current.Server.UrlEncode(mdu.Domain + mdu.DomainRoot) + "|password:" + Helper.DecryptDES(mdu.PassWord));
            mr.ReturnState = true;
            mr.BackInfo = o;
            return mr;
        }

        /// <summary>
        /// 续费
        /// </summary>
        /// <returns></returns>
        public override ReturnModel Renew()
        {
            // Renews for MOR.BuyTime years. On failure the raw response is saved on mdu and also
            // returned.
            ReturnModel mr = new ReturnModel();
            string doamin = mdu.Domain + mdu.DomainRoot;
            System.Collections.Specialized.NameValueCollection mc = new System.Collections.Specialized.NameValueCollection();
            mc.Add("userid", api.APIUser);
            mc.Add("token", "renew");
            mc.Add("domain", doamin);
            mc.Add("year", MOR.BuyTime.ToString());
            mc.Add("sign", GetSign(api.APIUser, api.APIPassWord, doamin));
            string result = Helper.GetHTML(APIUrl, mc, Method.Post, System.Text.Encoding.UTF8);
            if (!result.Contains("renew ok"))
            {
                mdu.APIBackStr = result;
                new BLL.DomainUser().Update(mdu);
                mr.ReturnState = false;
                mr.BackInfo = result;
                return mr;
            }
            BLL.Order od = new BLL.Order();
            var m = od.GetModel(" ControlId = " + mdu.id + " and ClassType = " + CommonLib.Enums.ClassType.Domain.GetHashCode());
            // The new end date is computed locally rather than read back from the registrar. For
            // example, an end date one year away plus a BuyTime of 2 ends three years away.
            m.EndDate = m.EndDate.AddYears(MOR.BuyTime);
            od.Update(m);
            mr.ReturnState = true;
            mr.BackInfo = m.EndDate;
            return mr;
        }
    }

}

/*
 * Wraps a domain registrar's form-post API behind the Sender overrides, and keeps local order and
 * domain-user records in step with the replies. Each operation except check and GoToManage first
 * calls GetPublicPar, which clears the shared Par collection and refills it with account,
 * signature and request fields. The operation then overrides the action, adds its own fields,
 * posts to the configured APIUrl, and reads the status after "msg1=" from the reply. Renew depends
 * on call order: it runs GetProductKey first, which itself resets Par and saves the registry's
 * expiry. Only then does Renew rebuild Par and reload the order.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using CommonLib;
using System.Data;
using Web.API.Domain;

namespace Web.API.Domain
{
    /// <summary>
    /// 顶级 域名通API接口
    /// </summary>
    public class sundns : Sender
    {
        /// <summary>
        /// Endpoint read once from the Registrar.sundns appSettings key. Every request in this
        /// class posts here.
        /// </summary>
        private string APIUrl;
        /// <summary>
        /// Request fields shared by all operations. Because GetPublicPar clears it, two operations
        /// must not run on one instance at the same time.
        /// </summary>
        private NameValueCollection Par;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public sundns()
        {
            APIUrl = System.Configuration.ConfigurationManager.AppSettings["Registrar.sundns"];
            Par = new NameValueCollection();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected String GetDomainProductId(string DomainRoot, string DomainENC)
        {
            // This starting value is always replaced, because every branch of both switches,
            // including default, assigns productid. A null DomainRoot throws here before any
            // switch runs.
            String productid = DomainRoot.Replace(".", "");
            // The same root maps to different ids per encoding. For example, ".com" gives "19"
            // under UTF8 and "56" otherwise. Any root without a case gives "50" in both tables.
            if (DomainENC == "UTF8")//utf8
            {
                switch (DomainRoot)
                {
                    case ".net":
                        productid = "20";
                        break;
                    case ".xn--fiqs8s":
                        productid = "4001";
                        break;
                    case ".com":
                        productid = "19";
                        break;
                    case ".com.cn":
                        productid = "233";
                        break;
                    case ".中国":
                        productid = "5042";
                        break;
                    case ".cn":
                        productid = "18";
                        break;
                    case ".net.cn":
                        productid = "4002";
                        break;
                    case ".com.hk":
                        productid = "1612";
                        break;
                    case ".公司":
                        productid = "960";
                        break;
                    case ".网络":
                        productid = "5303";
                        break;
                    default:
                        productid = "50";
                        break;
                }
            }
            else //gb2312
            {
                switch (DomainRoot)
                {
                    case ".net":
                        productid = "14";
                        break;
                    case ".com":
                        productid = "56";
                        break;
                    case ".com.cn":
                        productid = "233";
                        break;
                    case ".cn":
                        productid = "51";
                        break;
                    default:
                        productid = "50";
                        break;
                }
            }
            return productid;
        }

        /// <summary>
        /// 获取公共参数
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GetPublicPar()
        {
            // Clearing first drops the fields left by the previous operation, so each request
            // carries only the public fields plus its own.
            Par.Clear();
            string times = DateTime.Now.ToString("新网");
            // Picks the credential row by API type and the inherited APIUseType. The lookup result
            // is used without a null check.
            Model.APISetting api = new BLL.APISetting().GetModel("APIType=" + ((int)CommonLib.API.Pro_APIType.卓顶) + " and UseType=" + APIUseType);
            Par.Add("商家账号", api.APIUser);
            // The signature is an MD5 hash of user, password, email and the same timestamp sent as
            // requesttime. The two values must therefore come from the single times variable.
            Par.Add("sms", Helper.md5(api.APIUser + api.APIPassWord + api.APIEmail + times, 32));
            // Default action. Callers replace it with Par.Set rather than Add, because Add would
            // attach a second value to the same key.
            Par.Add("action", "domainname");
            Par.Add("requesttime", times);
            Par.Add("areq", Helper.getGUID(16));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override NameValueCollection check(string[] DomainRoot, string Domainname)
        {
            NameValueCollection Patern = new NameValueCollection();
            string apiurl = APIUrl;
            string domain = "";
            // Builds a comma-separated list. For example, "abc" with [".com", ".cn"] becomes
            // "abc.com,abc.cn," and the trim below drops the trailing comma.
            foreach (string d in DomainRoot)
            {
                domain += Domainname + d + ",";
            }
            domain = domain.Trim(',');
            NameValueCollection p = new NameValueCollection();
            p.Add("domainname", domain);
            // Only domainname is posted here; GetPublicPar is not called, so no account or
            // signature fields are sent.
            string str = Helper.GetHTML(apiurl, p, Method.POST, Encoding.Default);



            // The reply is split into lines, and blank lines are skipped. A line counts only if it
            // has at least three '|' fields.
            string[] strs = new Regex(Environment.NewLine).Split(str);
            foreach (string s in strs)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    string[] vals = s.Split('|');
                    if (vals.Length >= 3)
                        Patern.Add(Domainname + s + (vals[2] == ("成功") ? ".avss.cn" : ".avss.sk"), (vals[2] == ("成功") ? 1 : 0).ToString());
                }
            }
            return Patern;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override Boolean Register()
        {
            GetPublicPar();
            // The action must be set after GetPublicPar, which resets it to "domainname".
            Par.Set("action", "opereg");
            Par.Add("domainname", mdu.Domain + mdu.DomainRoot);
            // With no stored password, a new one comes from Helper.RandNum(6). Otherwise the
            // stored encrypted password is decrypted and sent.
            string pw = (mdu.PassWord == null || mdu.PassWord == "" ? Helper.RandNum(6) : Helper.DecryptDES(mdu.PassWord));
            Par.Add("pwd", pw);
            Par.Add("buyyears", mdu.BuyTime.ToString());
            // If either name server is missing, both fall back to the fixed pair, so a single
            // custom server is never sent.
            if (string.IsNullOrEmpty(mdu.dns1) || string.IsNullOrEmpty(mdu.dns2))
            {
                Par.Add("dns1", "ns1.dnserver.net");//dns服务器1
                Par.Add("dns2", "ns2.dnserver.net");//dns服务器2
            }
            else
            {
                Par.Add("dns1", mdu.dns1);//dns服务器1
                Par.Add("dns2", mdu.dns2);//dns服务器2
            }
            DomainLocation = location.GetInfo(mdu.CTCode);
            // The UTF8 path sends the product id and second-set contact fields. The other path
            // sends first-set fields plus brandname and no product id.
            if (mdu.DomainENC == "UTF8")//utf8
            {
                Par.Add("domainproductid", GetDomainProductId(mdu.DomainRoot, mdu.DomainENC));
                Par.Add("usercountry", DomainLocation.ucountry2 + " " + mdu.uaddr2);
                Par.Add("userfirstname", mdu.uname2.Split(' ')[0]);
                // Splits the name on spaces. "Li Ming" gives first "Li" and last "Ming". A
                // one-word "Ming" gives "Ming" as both first and last name.
                Par.Add("userlastname", mdu.uname2.Split(' ').Length > 1 ? mdu.uname2.Split(' ')[1] : mdu.uname2);
                Par.Add("userorganization", mdu.rname2);
                Par.Add("usercity", DomainLocation.ucity2);
                Par.Add("userstate", DomainLocation.uprov2);
            }
            else
            {
                Par.Add("useraddress", DomainLocation.ucountry1 + mdu.uaddr1);
                Par.Add("userfirstname", mdu.uname1);
                Par.Add("userorganization", mdu.rname1);
                Par.Add("usercity", DomainLocation.ucity1);
                Par.Add("userstate", DomainLocation.uprov1);
                Par.Add("brandname", mdu.rname1);
            }
            Par.Add("usertrade", mdu.trade);
            Par.Add("usercode", mdu.uzip);
            Par.Add("usersp", mdu.ust);
            // Joins parts as country.areaNumber.extension. Parts 86, 10, 1234567 and an empty
            // extension give "86.101234567.".
            Par.Add("usertel", mdu.utelc + "." + mdu.utela + mdu.uteln + "." + mdu.utele);
            Par.Add("userfax", mdu.ufaxc + "." + mdu.ufaxa + mdu.ufaxn + "." + mdu.ufaxe);
            Par.Add("paymode", "1");
            Par.Add("moneytype", "1");//人民币
            Par.Add("paytype", "1");//在线
            string str = Helper.GetHTML(APIUrl, Par, Method.POST, Encoding.Default);

            string backstatus = Helper.strCut(str, "msg1=", "\r", 2);
            if (backstatus == "成功")
            {
                #region 修改

                BLL.Order bor = new BLL.Order();
                // The order end date is counted from now plus BuyTime years, not from any earlier
                // end date.
                Model.Order ord = bor.GetModel(" ControlId=" + mdu.id + " and ClassType=" + ((int)CommonLib.Enums.ClassType.域名服务));
                ord.EndDate = System.DateTime.Now.AddYears(mdu.BuyTime);
                bor.Update(ord);
                mdu.RegDate = System.DateTime.Now;
                mdu.State = (int)CommonLib.Enums.OrderState.完成;
                // The password is stored encrypted on both outcomes, so a generated one stays on
                // record even when registration fails.
                mdu.PassWord = Helper.EncryptDES(pw);
                new BLL.DomainUser().Update(mdu);
                return true;

                #endregion



            }
            else
            {
                // On failure the raw reply is kept in APIBackStr, and the method returns false.
                mdu.APIBackStr = str;
                mdu.PassWord = Helper.EncryptDES(pw);
                new BLL.DomainUser().Update(mdu);
                return false;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override ReturnModel Renew()
        {
            ReturnModel reu = new ReturnModel();
            // GetProductKey has already saved the registry's expiry and password. Any failure from
            // it is returned unchanged.
            ReturnModel key = GetProductKey();
            if (!key.ReturnState)
                return key;
            // Par must be rebuilt here, because GetProductKey left its own action and fields in
            // it. The action stays the default that GetPublicPar sets.
            GetPublicPar();
            Par.Add("domainname", mdu.Domain + mdu.DomainRoot);

            BLL.Order bor = new BLL.Order();
            // The order is loaded after GetProductKey saved it, so its EndDate already holds the
            // registry's expiry.
            Model.Order ord = bor.GetModel(" ControlId=" + mdu.id + " and ClassType=" + ((int)CommonLib.Enums.ClassType.域名服务));
            // Index 1 of GetProductKey's BackInfo is the expiry text. The order's EndDate is
            // passed as the fallback, and the result is sent as yyyyMMdd.
            DateTime endtime = ToObj.GetDateTime(((string[])key.BackInfo)[1], ord.EndDate);
            Par.Add("curexpirydate", endtime.ToString("yyyyMMdd"));//到期日期例如19990101

            // The year count comes from MOR.BuyTime, while Register uses mdu.BuyTime.
            Par.Add("buyyears", MOR.BuyTime.ToString());
            string str = Helper.GetHTML(APIUrl, Par, Method.POST, Encoding.Default);
            string backstatus = Helper.strCut(str, "msg1=", "\r", 2);
            if (backstatus == "成功")
            {

                // The new end date is the saved expiry plus MOR.BuyTime years, and it is returned
                // in BackInfo.
                ord.EndDate = ord.EndDate.AddYears(MOR.BuyTime);
                bor.Update(ord);

                reu.ReturnState = true;
                reu.BackInfo = ord.EndDate;

            }
            else
            {
                mdu.APIBackStr = str;
                new BLL.DomainUser().Update(mdu);
                reu.ReturnState = false;
                reu.BackInfo = str;
            }
            return reu;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override ReturnModel GetProductKey()
        {
            ReturnModel reu = new ReturnModel();
            GetPublicPar();
            Par.Set("action", "opereu");
            Par.Add("domainname", mdu.Domain + mdu.DomainRoot);
            string str = Helper.GetHTML(APIUrl, Par, Method.POST, Encoding.Default);
            string backstatus = Helper.strCut(str, "msg1=", "\r", 2);
            if (backstatus != "成功")
            {
                reu.ReturnState = false;
                reu.BackInfo = str;
                return reu;
            }
            // On success the reply carries the expiry after "oudate=" and the password after
            // "pswd=".
            string endt = Helper.strCut(str, "oudate=", "\r", 2);
            string HisPass = Helper.strCut(str, "pswd=", "\r", 2);

            mdu.PassWord = Helper.EncryptDES(HisPass);
            BLL.Order bor = new BLL.Order();
            Model.Order ord = bor.GetModel(" ControlId=" + mdu.id + " and ClassType=" + ((int)CommonLib.Enums.ClassType.域名服务));
            // If the expiry text cannot be turned into a date, the order's existing EndDate is
            // passed to GetDateTime as the fallback.
            ord.EndDate = ToObj.GetDateTime(endt, ord.EndDate);
            bor.Update(ord);
            new BLL.DomainUser().Update(mdu);
            reu.ReturnState = true;
            // Callers depend on this order: index 0 is the password and index 1 is the expiry
            // text, as Renew reads it.
            reu.BackInfo = new String[2] { HisPass, endt };
            return reu;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override ReturnModel GoToManage()
        {
            ReturnModel reu = new ReturnModel();
            // Builds a management link from the domain and the decrypted stored password, each
            // URL-encoded. No request is made here.
            string url = "https://spdc.sundns.com/clientRedirect.htm?suid=YOUR_SUID";
            url += "&action=domainDetail&name=" + HttpUtility.UrlEncode(mdu.Domain + mdu.DomainRoot) + "&";
            url += "pwd=" + HttpUtility.UrlEncode(Helper.DecryptDES(mdu.PassWord)) + "&";
            url += "v=1";
            url += "&d=";
            // The caller receives the method and URL in this dictionary and performs the redirect
            // itself.
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("urlmethod", "GET");
            data.Add("urldata", url);
            reu.ReturnState = true;
            reu.BackInfo = data;
            return reu;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override ReturnModel ChangeProductKey()
        {
            ReturnModel reu = new ReturnModel();
            GetPublicPar();
            Par.Set("action", "modDomainPasswd");
            Par.Add("domainname", mdu.Domain + mdu.DomainRoot);
            // Sends the currently stored password decrypted. This method does not change mdu, so
            // nothing is written back.
            string PW = Helper.DecryptDES(mdu.PassWord);
            Par.Add("pwd", PW);
            string str = Helper.GetHTML(APIUrl, Par, Method.POST, Encoding.Default);
            string backstatus = Helper.strCut(str, "msg1=", "\r", 2);
            // Success returns a fixed message text, and failure returns the raw reply.
            if (backstatus == "成功")
            {
                reu.ReturnState = true;
                reu.BackInfo = "密码修改成功";
            }
            else
            {
                reu.ReturnState = false;
                reu.BackInfo = str;
            }
            return reu;
        }
    }
}

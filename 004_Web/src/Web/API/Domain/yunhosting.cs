/*
 * Wraps a remote domain-registration HTTP interface behind the inherited Sender operations:
 * availability check, registration, key retrieval, key change, console login and renewal. Every
 * request is a form POST to the URL from the Registrar.yunhosting app setting. Each request
 * carries the API user, an action name, the domain, a timestamp and an MD5 signature built from
 * them. Replies are plain text, and a reply counts as success when it contains "PD". Successful
 * calls write results back to the inherited domain record mdu and to its matching Order row. Renew
 * depends on GetProductKey running first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using CommonLib;

namespace Web.API.Domain
{
    public class yunhosting : Sender
    {
        /// <summary>
        /// Endpoint read from configuration in the constructor; every request in this class posts
        /// to it.
        /// </summary>
        string APIUrl;
        /// <summary>
        /// 云虚拟主机接口配置
        /// </summary>
        Model.APISetting api;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private string GetProductCode(string DomainEnc, string DomainRoot) {
            // Ignores both arguments and returns an empty string, so each "pcode" parameter built
            // from it carries that value.
            string Result = "";
            return Result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public yunhosting()
        {
            // The base-class value APIUseType must already be set when this runs, because it goes
            // into the query for the API account.
            APIUrl = System.Configuration.ConfigurationManager.AppSettings["Registrar.yunhosting"];
            api = new Model.APISetting();
            // The freshly constructed APISetting is replaced by the row this query finds. For an
            // int, GetHashCode returns the value itself, so the filter is just the enum's numeric
            // value.
            api = new BLL.APISetting().GetModel(" APIType = " + ((int)CommonLib.API.Pro_APIType.域名API_yunhostingAPI).GetHashCode() + " and UseType = " + APIUseType);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
// =====  
        // 获取验证签名  
        // =====  
        private string GetSign(string userid, string password, string otime, string domainname)
        {
            // Lowercase hex MD5 of userid + domainname + otime + the lowercase MD5 of the
            // DES-decrypted password. The otime here must be exactly the string sent as "otime",
            // which is why callers compute it once and pass the same string to both.
            return Helper.md5(userid + domainname + otime + Helper.md5(Helper.DecryptDES(password), 32).ToLower(), 32).ToLower();

        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override NameValueCollection check(string[] DomainRoot, string Domainname)
        {
            NameValueCollection d = new NameValueCollection();
            // Builds one request per suffix. Each suffix is appended directly, so roots such as
            // ".com" should include the dot.
            foreach (string r in DomainRoot)
            {
                string Domain = Domainname + r;
                NameValueCollection param = new NameValueCollection();
                param.Add("action", "checkavail");
                param.Add("username", api.APIUser);
                param.Add("name", Domain);
                string otime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                param.Add("otime", otime);
                param.Add("sign", GetSign(api.APIUser, api.APIPassWord, otime, Domain));
                string str = Helper.GetHTML(APIUrl, param, CommonLib.Method.POST, System.Text.Encoding.Default);
                // The availability flag is folded into the key. For example, "abc" + ".com" with a
                // reply containing both PD and BR adds key "abc.com1" with value "1". A reply with
                // neither adds "abc.com0" with value "0".
                d.Add(Domain + (str.Contains("PD") ? "1" : "0"), str.Contains("BR") ? "1" : "0");
            }
            return d;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override bool Register()
        {
            // Resolves the region fields from the order's CTCode; the address and province
            // parameters below read from this result.
            DomainLocation = location.GetInfo(mdu.CTCode);
            string Domain = mdu.Domain + mdu.DomainRoot;
            NameValueCollection param = new NameValueCollection();
            param.Add("username", api.APIUser);
            param.Add("action", "regname");
            param.Add("name", Domain);
            string otime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            param.Add("otime", otime);
            param.Add("sign", GetSign(api.APIUser, api.APIPassWord, otime, Domain));
            param.Add("pcode", GetProductCode(mdu.DomainENC, mdu.DomainRoot));
            param.Add("licence_len", mdu.BuyTime.ToString());
            param.Add("uname1", mdu.uname1);
            param.Add("uname2", mdu.uname2);
            // The "oname1" parameter reuses uname1.
            param.Add("oname1", mdu.uname1);
            param.Add("aname1", mdu.aname1);
            param.Add("aname2", mdu.aname2);
            param.Add("acountry2", "CHINA");
            param.Add("acountry1", mdu.ust);
            param.Add("aprovince1", DomainLocation.uprov1);
            param.Add("aprovinc2", DomainLocation.uprov2);
            param.Add("acity1", DomainLocation.ucity1);
            param.Add("acity2", DomainLocation.ucity2);
            param.Add("aaddr1", DomainLocation.ucountry1 + mdu.uaddr1);
            param.Add("aaddr2", DomainLocation.ucountry2 + " " + mdu.uaddr2);
            param.Add("izp", mdu.uzip);
            param.Add("atel", mdu.utela + mdu.uteln);
            param.Add("afax", mdu.ufaxa + mdu.ufaxn);
            param.Add("email", mdu.uemail);
            // Custom name servers are used only when both are filled. If either is empty, both
            // fall back to the fixed pair.
            if (string.IsNullOrEmpty(mdu.dns1) || string.IsNullOrEmpty(mdu.dns2))
            {
                param.Add("ns1", "ns1.name.world");
                param.Add("ns2", "ns2.name.world");
            }
            else
            {
                param.Add("ns1", mdu.dns1);
                param.Add("ns2", mdu.dns2);
            }
            string s = Helper.GetHTML(APIUrl, param, CommonLib.Method.POST, System.Text.Encoding.Default);
            // On success the record's state is moved to the pending-approval order state.
            if (s.Contains("PD"))
            {
                mdu.RegDate = System.DateTime.Now;
                mdu.State = (int)CommonLib.Enums.OrderState.审批中;
                {
                    // Splits on Environment.NewLine used as a regex, so the reply's line breaks
                    // must match the server's platform. Line index 3 must exist, or the indexing
                    // throws.
                    var backStrArray = new Regex(Environment.NewLine).Split(s);
                    // Takes the first space-separated token of the fourth line, then the text
                    // between its first and second colon. For "x:v rest", that yields "v", which
                    // is parsed as the new end date.
                    string d = backStrArray[3].Split(' ')[0].Split(':')[1];
                    string pw = backStrArray[2].Split(':')[1];
                    BLL.Order obltm = new BLL.Order();
                    Model.Order mlo = obltm.GetModel("and ControlId = " + mdu.id + " and ClassType = " + ((int)CommonLib.Enums.ClassType.域名).GetHashCode() + "");
                    // If d does not parse, the order keeps its current EndDate as the fallback.
                    mlo.EndDate = CommonLib.ToObj.GetDateTime(d, mlo.EndDate);
                    obltm.Update(mlo);
                    mdu.PassWord = CommonLib.Helper.EncryptDES(pw);
                    new BLL.DomainUser().Update(mdu);
                }
                return true;
            }
            else
            {
                // The raw failure reply is saved on the record so it can be inspected later.
                mdu.APIBackStr = s;
                new BLL.DomainUser().Update(mdu);
                return false;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override ReturnModel GetProductKey()
        {
            string Domain = mdu.Domain + mdu.DomainRoot;
            ReturnModel r = new ReturnModel();
            string pw = "";
            string d = "";
            NameValueCollection param = new NameValueCollection();
            param.Add("username", api.APIUser);
            param.Add("action", "get");
            param.Add("name", Domain);
            param.Add("pcode", GetProductCode(mdu.DomainENC, mdu.DomainRoot));
            // This timestamp uses '+' instead of a space. The sign is computed from the same
            // string, so the signature still matches what is sent.
            string otime = DateTime.Now.ToString("yyyy-MM-dd+HH:mm:ss");
            param.Add("otime", otime);
            param.Add("sign", GetSign(api.APIUser, api.APIPassWord, otime, Domain));
            string s = Helper.GetHTML(APIUrl, param, CommonLib.Method.POST, System.Text.Encoding.Default);
            if (!s.Contains("PD"))
            {
                r.ReturnState = false;
                r.BackInfo = s;
                return r;
            }
            else
            {
                // The reply has the same layout as the registration reply but one line earlier.
                // The password is on line index 1 and the end date on line index 2.
                var backStrArray = new Regex(Environment.NewLine).Split(s);
                d = backStrArray[2].Split(' ')[0].Split(':')[1];
                pw = backStrArray[1].Split(':')[1];
                // The key is stored DES-encrypted on the domain record and also returned in plain
                // text as BackInfo[0].
                mdu.PassWord = CommonLib.Helper.EncryptDES(pw);
                BLL.Order obltm = new BLL.Order();
                Model.Order mlo = obltm.GetModel("and ControlId = " + mdu.id + " and ClassType = " + ((int)CommonLib.Enums.ClassType.域名).GetHashCode() + "");
                mlo.EndDate = CommonLib.ToObj.GetDateTime(d, mlo.EndDate);
                obltm.Update(mlo);
                new BLL.DomainUser().Update(mdu);
                r.ReturnState = true;
                // BackInfo is a two-element string array, password then end date, and Renew reads
                // element 0.
                r.BackInfo = new string[] { pw, d };
            }
            return r;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override ReturnModel ChangeProductKey()
        {
            ReturnModel r = new ReturnModel();
            string Domain = mdu.Domain + mdu.DomainRoot;
            NameValueCollection param = new NameValueCollection();
            param.Add("username", api.APIUser);
            param.Add("action", "newpass");
            param.Add("name", Domain);
            string otime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            param.Add("otime", otime);
            param.Add("sign", GetSign(api.APIUser, api.APIPassWord, otime, Domain));
            // Sends the key currently stored on the record as the new one. A caller must save the
            // new encrypted key into mdu.PassWord before calling this.
            string pw = Helper.DecryptDES(mdu.PassWord);
            param.Add("new_pass", pw);
            param.Add("pcode", GetProductCode(mdu.DomainENC, mdu.DomainRoot));
            string s = Helper.GetHTML(APIUrl, param, CommonLib.Method.POST, System.Text.Encoding.Default);
            if (s.Contains("PD"))
            {
                r.ReturnState = true;
                r.BackInfo = "密钥修改成功";
            }
            else
            {
                r.ReturnState = false;
                r.BackInfo = s;
            }
            return r;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override ReturnModel GoToManage()
        {
            ReturnModel r = new ReturnModel();
            //直接登录控制台管理域名
            /*需要登录的form数据*/
            System.Collections.Generic.Dictionary<string, string> form = new System.Collections.Generic.Dictionary<string, string>();

            form.Add("action", "domainlogin");
            // Needs a live request, because HttpContext.Current is null outside one. Domain and
            // decrypted key are URL-encoded into the relative login URL.
            form.Add("loginurl", "cp_login.cgi?r=" + HttpContext.Current.Server.UrlEncode(mdu.Domain + mdu.DomainRoot) + "&pw=" + HttpContext.Current.Server.UrlEncode(CommonLib.Helper.DecryptDES(mdu.PassWord)));
            r.ReturnState = true;
            // BackInfo holds the form dictionary for the caller to post, not a string.
            r.BackInfo = form;
            return r;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override ReturnModel Renew()
        {
            ReturnModel r = new ReturnModel();
            string Domain = mdu.Domain + mdu.DomainRoot;
            // Fetching the key first also refreshes the order's EndDate from the server. A failed
            // fetch result is returned unchanged.
            ReturnModel r1 = GetProductKey();
            if (!r1.ReturnState)
            {
                return r1;
            }
            NameValueCollection param = new NameValueCollection();
            param.Add("username", api.APIUser);
            param.Add("action", "license");
            param.Add("name", Domain);
            param.Add("pcode", GetProductCode(mdu.DomainENC, mdu.DomainRoot));
            // The renewal length comes from MOR, not from mdu.
            param.Add("licence_len", MOR.BuyTime.ToString());
            param.Add("pass", ((string[])r1.BackInfo)[0]);
            string otime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            param.Add("otime", otime);
            param.Add("sign", GetSign(api.APIUser, api.APIPassWord, otime, Domain));
            string s = Helper.GetHTML(APIUrl, param, CommonLib.Method.POST, System.Text.Encoding.Default);
            if (s.Contains("PD"))
            {
                //更新域名到期时间
                BLL.Order obltm = new BLL.Order();
                Model.Order mlo = obltm.GetModel("and ControlId = " + mdu.id + " and ClassType = " + ((int)CommonLib.Enums.ClassType.域名).GetHashCode() + "");
                // Re-reads the order saved by GetProductKey and adds whole years. For example,
                // BuyTime 2 moves the refreshed end date forward by two years.
                mlo.EndDate = mlo.EndDate.AddYears(MOR.BuyTime);
                obltm.Update(mlo);
                r.ReturnState = true;
                r.BackInfo = mlo.EndDate;
            }
            else
            {
                // The failure reply is stored on the record and also returned in BackInfo.
                mdu.APIBackStr = s;
                new BLL.DomainUser().Update(mdu);
                r.ReturnState = false;
                r.BackInfo = s;
            }
            return r;
        }
    }

}

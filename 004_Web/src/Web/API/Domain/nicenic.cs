/*
 * Implements a domain registrar back end that talks to a remote HTTP API for availability checks,
 * registration, renewal, auth-code retrieval and password changes. Every request shares one
 * parameter collection: GetPublicPar clears it and adds the signed login fields, then each
 * operation adds its own method name and fields before posting. Responses are read by cutting text
 * between tags such as result, ExpireDate and authcode, where a result of "1" means success.
 * Successful calls write back to the domain record and its order, moving the end date and storing
 * the password DES-encrypted. Renew first calls GetProductKey to sync the current expiry before it
 * builds its own request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using BLL;
using System.Collections.Specialized;
using CommonLib;
using CommonLib.API;
using CommonLib.Enums;
using System.Text.RegularExpressions;
namespace Web.API.Domain
{
    public class nicenic : Sender
    {
        /// <summary>
        /// Endpoint that every operation posts to.
        /// </summary>
        string APIUrl = "";
        /// <summary>
        /// Request parameters shared by all operations; each call clears and refills it, so one
        /// instance can build only one request at a time.
        /// </summary>
        NameValueCollection Par = new NameValueCollection();
        /// <summary>
        /// Strips ".中国" from the root and appends "-CN" unless the encoding is "GBK", so ".com.中国"
        /// gives ".com" for GBK and ".com-CN" otherwise.
        /// </summary>
        protected string GetDomainProductId(string DomainRoot, string DomainENC)
        {
            string t = DomainRoot;
            if (DomainENC == "GBK")
            {
                t = DomainRoot.Replace(".中国", "");
            }
            else
            {
                t = DomainRoot.Replace(".中国", "") + "-CN";
            }
            return t;
        }
        /// <summary>
        /// Resets Par to the login fields every request needs; any fields added before this call
        /// are lost, so operations call it first.
        /// </summary>
        private void GetPublicPar()
        {
            Par.Clear();
            string timestamp;
            Model.APISetting mas;
            DateTime dt = DateTime.Now;
            // Local time to the second, such as 20240131235959; the same value is sent and hashed,
            // so both must come from this one variable.
            timestamp = dt.ToString("yyyyMMddHHmmss");
            // Loads the single API setting row for this API type and the current APIUseType; the
            // user, password and email from it sign the request.
            mas = new BLL.APISetting().GetModel(" APIType=" + Pro_APIType.DomainCn.GetHashCode()
                + " and Utype=1 and APIUserType=" + APIUseType);
            Par.Add("userid", mas.APIUser);
            // The signature is the MD5 of user, password, email and timestamp joined with no
            // separator.
            Par.Add("hash", Helper.md5(mas.APIUser + mas.APIPassWord + mas.APIEmail
                + timestamp, 32));
            Par.Add("typeid", "domainname");
            Par.Add("timestamp", timestamp);
        }
        public override NameValueCollection check(string[] DomainRoot, string Domainname)
        {
            NameValueCollection d = new NameValueCollection();
            string dms = "";
            foreach (string t in DomainRoot)
            {
                // Builds a comma-separated list such as "abc.com,abc.net" from the name and each
                // root; the trailing comma is trimmed next.
                dms += Domainname + t + ",";
            }
            dms = dms.Trim(',');
            GetPublicPar();
            Par.Add("m", "checkDomain");
            Par.Add("domainname", dms);
            string buildString = Helper.GetHTML(APIUrl, Par, Method.POST, Encoding.Default);
            // Each response line is expected as fields split by '|', with the availability text in
            // the third field.
            string[] dlt = (new Regex(Environment.NewLine)).Split(buildString), t1;
            foreach (string dm in dlt)
            {
                if (!string.IsNullOrEmpty(dm))
                {
                    t1 = dm.Split('|');
                    if (t1.Length >= 3)
                    {
                        // The key joins Domainname, the whole response line and a suffix chosen by
                        // status; only the exact text "Can be registered" counts as available, and
                        // any other status is reported as not registrable.
                        d.Add(Domainname + dm + (t1[2] == "Can be registered" ? "CN" : "中国"),
                            t1[2] == "Can be registered" ? "可以注册" : "不可注册");
                    }
                }
            }
            return d;
        }
        public override bool Register()
        {
            GetPublicPar();
            Par.Add("m", "registerDomain");
            Par.Add("domainname", mdu.Domain + mdu.DomainRoot);
            // With no stored password, a random one from RandNum(6) is used; otherwise the stored
            // one is decrypted, and either way it is saved encrypted after the call.
            string PassWord = string.IsNullOrEmpty(mdu.PassWord) ? Helper.RandNum(6) : Helper.DecryptDES(mdu.PassWord);
            Par.Add("password", PassWord);
            Par.Add("regperiod", mdu.BuyTime.ToString());
            // Default name servers are used when either one is missing, so one custom server alone
            // is never sent.
            if (string.IsNullOrEmpty(mdu.dns1) || string.IsNullOrEmpty(mdu.dns2))
            {
                Par.Add("ns1", "dns1.provider.example");
                Par.Add("ns2", "dns2.provider.example");
            }
            else
            {
                Par.Add("ns1", mdu.dns1);
                Par.Add("ns2", mdu.dns2);
            }
            DomainLocation = location.GetInfo(mdu.CTCode);
            // GBK domains send the second contact set and a product id; others send the first set
            // with English field names.
            if (mdu.DomainENC == "GBK")
            {
                Par.Add("productid", GetDomainProductId(mdu.DomainRoot, mdu.DomainENC));
                Par.Add("Address1", DomainLocation.ucountry2 + "." + mdu.uaddr2);
                // Only the first two space-separated words are used: "Li Ming Wei" gives first
                // name "Li" and last name "Ming".
                Par.Add("firstname_en", mdu.uname2.Split(' ')[0]);
                Par.Add("lastname_en", mdu.uname2.Split(' ').Length > 1 ? mdu.uname2.Split(' ')[1] : "");
                Par.Add("cname", mdu.rname2);
                Par.Add("City", DomainLocation.ucity2);
                Par.Add("area", DomainLocation.uprov2);
            }
            else
            {
                Par.Add("Address1", DomainLocation.ucountry1 + mdu.uaddr1);
                Par.Add("cname_en", mdu.uname1);
                Par.Add("cname", mdu.rname1);
                Par.Add("City_en", DomainLocation.ucity1);
                Par.Add("Area_en", DomainLocation.uprov1);
                Par.Add("Admin", mdu.rname1);
            }
            Par.Add("company_en", mdu.trade);
            Par.Add("PostalCode", mdu.uzip);
            Par.Add("EmailAddress", mdu.ust);
            // Joined as country.area+number.extension, so 86, 10, 12345678 and an empty extension
            // give "86.1012345678.".
            Par.Add("Telephone", mdu.utelc + "." + mdu.utela + mdu.uteln + "." + mdu.utele);
            Par.Add("Fax", mdu.ufaxc + "." + mdu.ufaxa + mdu.ufaxn + "." + mdu.ufaxe);
            Par.Add("OrgType", "CN");
            Par.Add("Nationality", "CN");
            Par.Add("Language", "CN");
            string xmlstr, retresult;
            xmlstr = Helper.GetHTML(APIUrl, Par, Method.POST, Encoding.Default);
            retresult = Helper.strCut(xmlstr, "<result>", "</result>", 2);
            // On success the order expires BuyTime years from now and the record is marked
            // Finished; on failure the raw response is kept in APIBackStr.
            if (retresult == "1")
            {
                BLL.Order or;
                Model.Order mor;
                or = new BLL.Order();
                mor = or.GetModel("ID=" + mdu.id + " and ClassType=" + ClassType.Domain_User.GetHashCode());
                mor.EndDate = DateTime.Now.AddYears(mdu.BuyTime);
                or.Update(mor);
                mdu.RegDate = DateTime.Now;
                mdu.State = OrderState.Finished.GetHashCode();
                mdu.PassWord = Helper.EncryptDES(PassWord);
                new BLL.DomainUser().Update(mdu);
                return true;
            }
            else
            {
                mdu.APIBackStr = xmlstr;
                mdu.PassWord = Helper.EncryptDES(PassWord);
                new BLL.DomainUser().Update(mdu);
                return false;
            }

        }
        public override ReturnModel Renew()
        {
            ReturnModel r = new ReturnModel();
            // Fetches the auth code and expiry first; this also writes the remote expiry into the
            // order, so the order read below already holds it.
            ReturnModel r1 = GetProductKey();
            if (!r1.ReturnState)
            {
                return r1;
            }
            GetPublicPar();
            Par.Add("m", "renewDomain");
            Par.Add("domainname", mdu.Domain + mdu.DomainRoot);
            BLL.Order od = new BLL.Order();
            Model.Order mo = od.GetModel("ID=" + mdu.id + " and ClassType=" + ClassType.Domain_User.GetHashCode());
            // BackInfo from GetProductKey is {authcode, expire date}; the expiry string is parsed,
            // with the order's end date passed as the second argument.
            DateTime dt = ToObj.GetDateTime(((string[])r1.BackInfo)[1], mo.EndDate);
            // The requested cut time is the current expiry plus MOR.BuyTime years, formatted
            // yyyy-MM-dd.
            Par.Add("cuttime", dt.AddYears(MOR.BuyTime).ToString(@"yyyy-MM-dd"));
            Par.Add("regperiod", MOR.BuyTime.ToString());
            string xmlstr, retresult;
            xmlstr = Helper.GetHTML(APIUrl, Par, Method.POST, Encoding.Default);
            retresult = Helper.strCut(xmlstr, "<result>", "</result>", 2);
            if (retresult == "1")
            {
                // The stored end date moves by MOR.BuyTime years and is returned as BackInfo.
                mo.EndDate = mo.EndDate.AddYears(MOR.BuyTime);
                od.Update(mo);

                r.ReturnState = true;
                r.BackInfo = mo.EndDate;
            }
            else
            {
                mdu.APIBackStr = xmlstr;
                new BLL.DomainUser().Update(mdu);
                r.ReturnState = false;
                r.BackInfo = xmlstr;
            }
            return r;
        }
        public override ReturnModel GetProductKey()
        {
            ReturnModel r = new ReturnModel();
            GetPublicPar();
            Par.Add("m", "authcode");
            Par.Add("domainname", mdu.Domain + mdu.DomainRoot);
            string xmlstr, retresult;
            xmlstr = Helper.GetHTML(APIUrl, Par, Method.POST, Encoding.Default);
            retresult = Helper.strCut(xmlstr, "<result>", "</result>", 2);
            // On failure BackInfo holds only the text inside result, not the whole response.
            if (retresult != "1")
            {
                r.ReturnState = false;
                r.BackInfo = retresult;
                return r;
            }
            string SynTime, DomainPassWord;
            SynTime = Helper.strCut(xmlstr, "<ExpireDate>", "</ExpireDate>", 2);
            DomainPassWord = Helper.strCut(xmlstr, "<authcode>", "</authcode>", 2);
            // The fetched auth code replaces the stored password, encrypted, so later calls such
            // as ChangeProductKey send it.
            mdu.PassWord = Helper.EncryptDES(DomainPassWord);
            BLL.Order o = new BLL.Order(); Model.Order od;
            od = o.GetModel("ID=" + mdu.id + " and ClassType=" + ClassType.Domain_User.GetHashCode());
            // The order end date is reset to the remote expiry, with the current end date passed
            // as the second argument to the parse.
            od.EndDate = ToObj.GetDateTime(SynTime, od.EndDate);
            o.Update(od);
            new BLL.DomainUser().Update(mdu);
            r.ReturnState = true;
            r.BackInfo = new string[] { DomainPassWord, SynTime };
            return r;
        }
        public override ReturnModel GoToManage()
        {
            ReturnModel r = new ReturnModel();
            string manageurl = @"http://domain.hichina.com/login.action";
            manageurl += @"index.asp?username={loginid}&password={loginpw}&pageType=index";

            Dictionary<string, string> k;
            // The URL carries the domain name and the decrypted password in plain text as query
            // parameters.
            manageurl = manageurl + @"?action=register&defaultsld=" + mdu.Domain + mdu.DomainRoot + @"&";
            manageurl = manageurl + @"password=" + Helper.DecryptDES(mdu.PassWord) + @"&";
            manageurl += @"domain=";
            manageurl += @"user=";
            k = new Dictionary<string, string>();
            // The caller reads Method and Url from this dictionary; no request is sent here.
            k.Add("Method", "100");
            k.Add("Url", manageurl);
            r.ReturnState = true;
            r.BackInfo = k;
            return r;
        }
        public override ReturnModel ChangeProductKey()
        {
            ReturnModel r = new ReturnModel();
            GetPublicPar();
            Par.Add("m", "optionDomain");
            Par.Add("domainname", mdu.Domain + mdu.DomainRoot);
            // Sends the stored password, decrypted, as the new value; success returns "Success",
            // failure returns the full response text.
            string Changepassword = Helper.DecryptDES(mdu.PassWord);
            Par.Add("password", Changepassword);
            string xmlstr, retresult;
            xmlstr = Helper.GetHTML(APIUrl, Par, Method.POST, Encoding.Default);
            retresult = Helper.strCut(xmlstr, "<result>", "</result>", 2);
            if (retresult == "1")
            {
                r.ReturnState = true;
                r.BackInfo = "Success";
            }
            else
            {
                r.ReturnState = false;
                r.BackInfo = xmlstr;
            }
            return r;
        }
    }
}

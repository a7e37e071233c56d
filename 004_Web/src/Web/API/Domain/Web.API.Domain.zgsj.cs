/*
 * Wraps a registrar's HTTP API for domain availability checks, registration, renewal, auth-info
 * lookup, management links and owner-password changes, as overrides of Sender. Every call builds a
 * NameValueCollection with command, username, a 14-digit checktime and an MD5 signature from
 * GetzgsjMd5, sends it by GET through Helper.GetHTML, and treats an ErrCount of "0" as success.
 * Credentials come from the APISetting row loaded in the constructor, and request data comes from
 * the inherited mdu, MOR and DomainLocation members. Results are written back through BLL.Order
 * and BLL.DomainUser. Renew calls GetProductKey first and uses its second value.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Text;
using System.Web;
using CommonLib;
using Model;
using BLL;
namespace Web.API.Domain
{
public class zgsj : Sender
    {
        /// <summary>
        /// Both endpoints share one base address from the "Registrar.zgsj" app setting and differ
        /// only in path: check, GetProductKey, GoToManage and ChangeProductKey use APIUrl, while
        /// Register and Renew use APIUrl2.
        /// </summary>
        string APIUrl, APIUrl2;
        Model.APISetting api;
        public zgsj()
        {
            APIUrl = System.Configuration.ConfigurationManager.AppSettings["Registrar.zgsj"] + "enomAPI?";
            APIUrl2 = System.Configuration.ConfigurationManager.AppSettings["Registrar.zgsj"] + "raapi?";
            api = new Model.APISetting();
            // The filter is built as a string, with the enum turned into its integer value by
            // GetHashCode and combined with the inherited APIUseType. The first assignment to api
            // is overwritten here, so api holds whatever GetModel returns.
            api = new BLL.APISetting().GetModel("APIType = " + CommonLib.API.Pro_APIType.chinatopdomains.GetHashCode() + " and UseType = " + APIUseType);
        }
        /// <summary>
        /// The signature is MD5 in 32-character lowercase form over username + (16-character
        /// lowercase MD5 of password) + action + checktime. The same checktime must also go in the
        /// request, so the caller formats the time once and passes it to both.
        /// </summary>
        private string GetzgsjMd5(string username, string password, string action, string checktime)
        {
            return Helper.md5(username + Helper.md5(password, 16).ToLower() + action + checktime, 32).ToLower();
        }
        /// <summary>
        /// Sends one request per root, so three roots mean three calls. A root whose response is
        /// empty adds nothing to the result. Keys look like "abc.com|1|" when ErrCount is "0" and
        /// "abc.com|0|" otherwise. The value is "True" only when ErrCount is "0" and AuthInfo1 is
        /// "1".
        /// </summary>
        public override NameValueCollection check(string[] DomainRoot, string Domainname)
        {
            NameValueCollection Back = new NameValueCollection();
            foreach (string Root in DomainRoot)
            {
                NameValueCollection nv = new NameValueCollection();
                string time = DateTime.Now.ToString("yyyyMMddHHmmss");
                // When no API user is configured, fixed placeholder credentials are used in place
                // of the stored ones, and the stored password is not decrypted.
                string username = string.IsNullOrEmpty(api.APIUser) ? "YOUR_API_USER" : api.APIUser;
                nv.Add("command", "check");
                nv.Add("username", username);
                nv.Add("checktime", time);
                nv.Add("md5string", GetzgsjMd5(username, string.IsNullOrEmpty(api.APIUser) ? "YOUR_API_PASSWORD" : Helper.DecryptDES(api.APIPassWord), "check", time));
                nv.Add("sld", Domainname + Root);
                string str = Helper.GetHTML(APIUrl, nv, Method.GET, Encoding.Default);
                if (!string.IsNullOrEmpty(str))
                {
                    string regstr = Helper.strCut(str, "<ErrCount>", "</ErrCount>", 2);
                    string tst = Helper.strCut(str, "<AuthInfo1>", "</AuthInfo1>", 2);
                    Back.Add(Domainname + Root + (regstr == "0" ? "|1|" : "|0|"), (regstr == "0" && tst == "1").ToString());
                }
            }
            return Back;
        }
        public override bool Register()
        {
            NameValueCollection nv = new NameValueCollection();
            string time = DateTime.Now.ToString("yyyyMMddHHmmss");
            string username = api.APIUser;
            string action = "Purchase";
            nv.Add("command", action);
            nv.Add("username", username);
            nv.Add("checktime", time);
            nv.Add("md5string", GetzgsjMd5(username, Helper.DecryptDES(api.APIPassWord), action, time));
            nv.Add("sld", mdu.Domain + mdu.DomainRoot);
            // A missing stored password is replaced by Helper.RandNum(6). The password is saved
            // encrypted on both the success and failure paths, so a later retry sends the same
            // owner password.
            string password = string.IsNullOrEmpty(mdu.PassWord) ? Helper.RandNum(6) : Helper.DecryptDES(mdu.PassWord);
            nv.Add("ownerpass", password);
            nv.Add("NumYears", mdu.BuyTime.ToString());
            // Custom nameservers are used only when both are set. If either is empty, both fall
            // back to the fixed pair.
            if (string.IsNullOrEmpty(mdu.dns1) || string.IsNullOrEmpty(mdu.dns2))
            {
                nv.Add("nameserver1", "dnspod.enom.com");
                nv.Add("nameserver2", "f1g1ns2.dnspod.com");
            }
            else
            {
                nv.Add("nameserver1", mdu.dns1);
                nv.Add("nameserver2", mdu.dns2);
            }
            nv.Add("ouser", mdu.uname1);
            nv.Add("oemail", mdu.uname2);
            // rname2 must contain a space: "A B" gives occ "A" and oa3c "B". With no space,
            // temp[1] throws IndexOutOfRangeException.
            string[] temp = mdu.rname2.Split(' ');
            nv.Add("oa3c", temp[1]);
            // The first character of rname1 goes to ofn and the rest to ooa, so "Xyz" gives "X"
            // and "yz". An empty rname1 makes Substring(0, 1) throw.
            nv.Add("ofn", mdu.rname1.Substring(0, 1));
            nv.Add("occ", temp[0]);
            nv.Add("ooa", mdu.rname1.Substring(1, mdu.rname1.Length - 1));
            // The location found by CTCode is stored in the inherited DomainLocation and supplies
            // the paired province, city and country fields below.
            DomainLocation = location.GetInfo(mdu.CTCode);
            nv.Add("oa", mdu.ust);
            nv.Add("ostcp", DomainLocation.uprov2);
            nv.Add("ostcs", DomainLocation.uprov1);
            nv.Add("occity", DomainLocation.ucity2);
            nv.Add("occityc", DomainLocation.ucity1);
            // The second country value and the second address are joined with a "\0" character,
            // while ocn1 concatenates the first pair with no separator.
            nv.Add("ocn", DomainLocation.ucountry2 + "\0" + mdu.uaddr2);
            nv.Add("ocn1", DomainLocation.ucountry1 + mdu.uaddr1);
            nv.Add("ozc", mdu.uzip);
            nv.Add("otp2", mdu.utelc);
            // An empty area or fax prefix is sent as "+".
            nv.Add("otp", string.IsNullOrEmpty(mdu.utela) ? "+" : mdu.utela);
            nv.Add("otp1", mdu.uteln);
            nv.Add("ootp", mdu.utele);
            nv.Add("ofp2", mdu.ufaxc);
            nv.Add("ofp", string.IsNullOrEmpty(mdu.ufaxa) ? "+" : mdu.ufaxa);
            nv.Add("ofp1", mdu.ufaxn);
            nv.Add("ofax", mdu.ufaxe);
            nv.Add("ouem", mdu.uemail);
            nv.Add("Tuser", "0");
            nv.Add("Teml", "0");
            nv.Add("Teml2", "0");
            string[] IgnoreSite = { ".HK", ".CN", ".CX", ".CC", ".COM", ".US" };
            // Array.IndexOf compares case-sensitively, so only upper-case roots such as ".COM"
            // match these lists.
            if (Array.IndexOf(IgnoreSite, mdu.DomainRoot) > -1)
            {
                nv.Add("IgnoreWarnings", "YES");
            }
            string[] GetCertTpye = { ".HK", ".CN", ".TW", ".CX", ".CC", ".COM" };
            if (Array.IndexOf(GetCertTpye, mdu.DomainRoot) > -1)
            {
                nv.Add("certificatetype", mdu.certtype);
                nv.Add("certificatenumber", mdu.certcode);
            }
            if (mdu.DomainRoot == ".HK")
            {
                nv.Add("HRPBirthHKID", "DomainNoAndName");
            }
            if (mdu.DomainRoot == ".CN")
            {
                nv.Add("OrgNameOrgNameValidation", "APPROVED");
                // The issue date is sent as today plus 20 years in yyyyMMdd form.
                nv.Add("OrgNameIssueDate", System.DateTime.Now.Date.AddYears(20).ToString("yyyyMMdd"));
            }
            if (mdu.DomainRoot == ".US")
            {
                nv.Add("UsRelatedTo_0", mdu.utela + mdu.utelc);//联系人电话
            }
            string str = Helper.GetHTML(APIUrl2, nv, Method.GET, Encoding.Default);
            string regstr = Helper.strCut(str, "<ErrCount>", "</ErrCount>", 2);
            // On success, the order's EndDate is set to now plus BuyTime years, and the domain
            // record is marked Registered with its registration date. On failure, the raw response
            // is kept in APIBackStr.
            if (regstr == "0")
            {
                BLL.Order or = new BLL.Order();
                Model.Order model = or.GetModel("ControlId=" + mdu.id + " and ClassType=" + CommonLib.Enums.ClassType.Domain.GetHashCode());
                model.EndDate = DateTime.Now.AddYears(mdu.BuyTime);
                or.Update(model);
                mdu.RegDate = System.DateTime.Now;
                mdu.State = CommonLib.Enums.OrderState.Registered.GetHashCode();
                mdu.PassWord = Helper.EncryptDES(password);
                new BLL.DomainUser().Update(mdu);
                return true;
            }
            else
            {
                mdu.APIBackStr = str;
                mdu.PassWord = Helper.EncryptDES(password);
                new BLL.DomainUser().Update(mdu);
                return false;
            }
        }
        public override ReturnModel Renew()
        {
            ReturnModel Back = new ReturnModel();
            NameValueCollection nv = new NameValueCollection();
            string time = DateTime.Now.ToString("yyyyMMddHHmmss");
            string username = api.APIUser;
            string action = "Extend";
            nv.Add("command", action);
            nv.Add("username", username);
            nv.Add("checktime", time);
            nv.Add("md5string", GetzgsjMd5(username, Helper.DecryptDES(api.APIPassWord), action, time));
            // A failed lookup is returned unchanged, so the caller sees the response from the
            // GetDomainInfo call.
            ReturnModel rm = GetProductKey();
            if (!rm.ReturnState)
            {
                return rm;
            }
            nv.Add("sld", mdu.Domain + mdu.DomainRoot);
            // Index 1 is the second AuthInfo1 value from GetProductKey.
            nv.Add("ids", ((string[])rm.BackInfo)[1]);
            nv.Add("NumYears", MOR.BuyTime.ToString());
            string str = Helper.GetHTML(APIUrl2, nv, Method.GET, Encoding.Default);
            string regstr = Helper.strCut(str, "<ErrCount>", "</ErrCount>", 2);
            if (regstr == "0")
            {
                BLL.Order or = new BLL.Order();
                Model.Order model = or.GetModel("ControlId=" + mdu.id + " and ClassType=" + CommonLib.Enums.ClassType.Domain.GetHashCode());
                // The new end date extends the stored EndDate by MOR.BuyTime years, not from
                // today. GetProductKey has already reset EndDate from the registry's reply by this
                // point.
                model.EndDate = model.EndDate.AddYears(MOR.BuyTime);
                or.Update(model);
                Back.ReturnState = true;
                // On success BackInfo holds a DateTime. On failure it holds the raw response
                // string, so callers must check ReturnState before casting.
                Back.BackInfo = model.EndDate;
            }
            else
            {
                mdu.APIBackStr = str;
                new BLL.DomainUser().Update(mdu);
                Back.ReturnState = false;
                Back.BackInfo = str;
            }
            return Back;
        }
        /// <summary>
        /// Runs GetDomainInfo twice with the same parameters. The first AuthInfo1 becomes the
        /// stored encrypted owner password, and the second is parsed as the order's end date. Both
        /// values are returned as a two-element string array.
        /// </summary>
        public override ReturnModel GetProductKey()
        {
            ReturnModel Back = new ReturnModel();
            string authkey = "", authkey2 = "";
            NameValueCollection nv = new NameValueCollection();
            string time = DateTime.Now.ToString("yyyyMMddHHmmss");
            string username = api.APIUser;
            string action = "GetDomainInfo";
            nv.Add("command", action);
            nv.Add("username", username);
            nv.Add("checktime", time);
            nv.Add("md5string", GetzgsjMd5(username, Helper.DecryptDES(api.APIPassWord), action, time));
            nv.Add("sld", mdu.Domain + mdu.DomainRoot);
            nv.Add("qryWHOISContacts", "true");
            string str = Helper.GetHTML(APIUrl, nv, Method.GET, Encoding.Default);
            string regstr = Helper.strCut(str, "<ErrCount>", "</ErrCount>", 2);
            if (regstr != "0")
            {
                Back.ReturnState = false;
                Back.BackInfo = str;
                return Back;
            }
            authkey = Helper.strCut(str, "<AuthInfo1>", "</AuthInfo1>", 2);
            // Removing and re-adding qryWHOISContacts leaves the collection with the same contents
            // as the first request. The checktime and signature are also reused.
            nv.Remove("qryWHOISContacts");
            nv.Add("qryWHOISContacts", "true");
            str = Helper.GetHTML(APIUrl, nv, Method.GET, Encoding.Default);
            regstr = Helper.strCut(str, "<ErrCount>", "</ErrCount>", 2);
            if (regstr != "0")
            {
                Back.ReturnState = false;
                Back.BackInfo = str;
                return Back;
            }
            authkey2 = Helper.strCut(str, "<AuthInfo1>", "</AuthInfo1>", 2);
            mdu.PassWord = Helper.EncryptDES(authkey);
            BLL.Order or = new BLL.Order();
            Model.Order model = or.GetModel("ControlId=" + mdu.id + " and ClassType=" + CommonLib.Enums.ClassType.Domain.GetHashCode());
            // If authkey2 cannot be parsed, ToObj.GetDateTime is given the existing EndDate as the
            // value to fall back to.
            model.EndDate = ToObj.GetDateTime(authkey2, model.EndDate);
            or.Update(model);
            // The order is updated before the domain record. A failure in either call leaves the
            // other already written.
            new BLL.DomainUser().Update(mdu);
            Back.ReturnState = true;
            Back.BackInfo = new string[] { authkey, authkey2 };
            return Back;
        }
        /// <summary>
        /// ReturnState is always true here. When ErrCount is not "0", openurl is the literal
        /// "handleurl" instead of a registry link.
        /// </summary>
        public override ReturnModel GoToManage()
        {
            NameValueCollection nv = new NameValueCollection();
            string time = DateTime.Now.ToString("yyyyMMddHHmmss");
            string username = api.APIUser;
            string action = "DomainManagementDirector";
            nv.Add("command", action);
            nv.Add("username", username);
            nv.Add("checktime", time);
            nv.Add("md5string", GetzgsjMd5(username, Helper.DecryptDES(api.APIPassWord), action, time));
            nv.Add("sld", mdu.Domain + mdu.DomainRoot);
            string str = Helper.GetHTML(APIUrl, nv, Method.GET, Encoding.Default);
            string regstr = Helper.strCut(str, "<ErrCount>", "</ErrCount>", 2);
            string url = "handleurl";
            if (regstr == "0")
            {
                url = Helper.strCut(str, "<AuthInfo1>", "</AuthInfo1>", 2);
                // The link comes back HTML-encoded inside AuthInfo1 and is decoded through the
                // current HttpContext, so this needs to run inside a web request.
                url = HttpContext.Current.Server.HtmlDecode(url);
            }
            ReturnModel rm = new ReturnModel();
            Dictionary<String, string> dic = new Dictionary<String, string>();
            dic.Add("openmethod", "blank");
            dic.Add("openurl", url);
            rm.ReturnState = true;
            rm.BackInfo = dic;
            return rm;
        }
        public override ReturnModel ChangeProductKey()
        {
            ReturnModel Back = new ReturnModel();
            NameValueCollection nv = new NameValueCollection();
            string time = DateTime.Now.ToString("yyyyMMddHHmmss");
            string username = api.APIUser;
            string action = "ModifyDomain";
            nv.Add("command", action);
            nv.Add("username", username);
            nv.Add("checktime", time);
            nv.Add("md5string", GetzgsjMd5(username, Helper.DecryptDES(api.APIPassWord), action, time));
            nv.Add("sld", mdu.Domain + mdu.DomainRoot);
            // Sends the currently stored owner password, decrypted, as the new owner password.
            // Nothing is written locally, whichever way the call ends.
            string pwd = Helper.DecryptDES(mdu.PassWord);
            nv.Add("ownerpass", pwd);
            string str = Helper.GetHTML(APIUrl, nv, Method.GET, Encoding.Default);
            string regstr = Helper.strCut(str, "<ErrCount>", "</ErrCount>", 2);
            if (regstr == "0")
            {
                Back.ReturnState = true;
                // A successful call returns the fixed string "否" as BackInfo. A failed one returns
                // the raw response.
                Back.BackInfo = "否";
            }
            else
            {
                Back.ReturnState = false;
                Back.BackInfo = str;
            }
            return Back;
        }
    }
}

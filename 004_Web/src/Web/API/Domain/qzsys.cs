/*
 * Drives a domain registrar's HTTP API for one domain order. The constructor loads the API account
 * (APISetting) and the base URL, and these are shared by every call. Each operation then follows
 * the same path: it builds form parameters, signs them with GetSign using the decrypted
 * APIPassWord, sends them to a path under APIUrl through Helper.GetHTML, and parses the JSON reply
 * into a ReturnModel. The inherited mdu (and MOR for renewals) must be set before any operation
 * runs. Register chains into GetProductKey, which saves the domain record itself when it succeeds.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;

using System.Security.Cryptography;
using Newtonsoft.Json;
using CommonLib;

namespace Web.API.Domain
{
    public class qzsys : Sender
    {
        private Model.APISetting api;
        private string APIUrl;

        public qzsys()
        {
            api = new Model.APISetting();
            APIUrl = System.Configuration.ConfigurationManager.AppSettings["Registrar.qzsys"];
            // Selects the account row whose APIType is the EnCompany value and whose UseType
            // matches the inherited APIUseType, and this row replaces the empty model built above.
            api = new BLL.APISetting().GetModel("APIType=" + (int)CommonLib.API.Pro_APIType.EnCompany.GetHashCode() + " and UseType=" + APIUseType + "");
        }

        /// <summary>
        /// Builds the request signature as an uppercase hex HMAC-SHA1 of 40 characters, keyed by
        /// the UTF-8 bytes of AppKey.
        /// </summary>
        public string GetSign(string AppKey, NameValueCollection Pars)
        {
            byte[] key = System.Text.Encoding.UTF8.GetBytes(AppKey);
            List<string> keys = new List<string>();
            // Enumerating a NameValueCollection yields each distinct key once, and Pars[key1]
            // joins repeated values with commas. So check's "extension[]" with ".com" and ".cn"
            // contributes "extension[].com,.cn".
            foreach (string key1 in Pars)
            {
                // The "sign" key is skipped in any letter case, so re-signing a collection that
                // already holds a signature gives the same result.
                if (key1.ToLower() != "sign")
                {
                    keys.Add(key1 + Pars[key1]);
                }
            }
            // Sorting makes the signature independent of the order in which parameters were added.
            // For example, businessid=7 and domainname=abc become "businessid7domainnameabc". Key
            // and value are joined without a separator.
            keys.Sort();
            string mystr = "";
            foreach (string k in keys)
            {
                mystr += k;
            }
            System.Security.Cryptography.HMACSHA1 hmacsha1 = new HMACSHA1(key);
            hmacsha1.ComputeHash(System.Text.Encoding.UTF8.GetBytes(mystr));
            byte[] hashByte = hmacsha1.Hash;
            string strRet = BitConverter.ToString(hashByte).Replace("-", string.Empty).ToUpper();
            return strRet;
        }
      

        /// <summary>
        /// Queries availability of Domainname under each extension in DomainRoot in one POST
        /// request.
        /// </summary>
        public override NameValueCollection check(string[] DomainRoot, string Domainname)
        {
            NameValueCollection Pars = new NameValueCollection();
            Pars.Add("businessid", api.APIUser);
            Pars.Add("domainname", Domainname);

            foreach (string item in DomainRoot)
            {
                Pars.Add("extension[]", item);
            }
            string sign = GetSign(Helper.DecryptDES(api.APIPassWord), Pars);
            Pars.Add("sign", sign);
            string mystr = Helper.GetHTML(this.APIUrl + "/partner/domains/querybatch", Pars, Method.POST, Encoding.UTF8);

            NameValueCollection result = new NameValueCollection();
            ReturnModel rm = JsonConvert.DeserializeObject<ReturnModel>(mystr);
            if (rm.ReturnState)
            {
                List<Dictionary<string, string>> spu = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(rm.BackInfo.ToString());
                foreach (Dictionary<string, string> item in spu)
                {
                    // Each result is keyed by name plus extension, for example "abc" and ".com"
                    // give "abc.com", with the state string reported by the API as the value.
                    result.Add(item["name"] + item["ext"], item["state"]);
                }
            }
            else
            {
                // When the API reports failure, every requested extension is marked "false", so
                // callers still get one entry per extension.
                foreach (string item in DomainRoot)
                {
                    result.Add(Domainname + item, "false");
                }
            }
            return result;
        }

        /// <summary>
        /// Submits the registration with the registrant contact fields held in mdu, then records
        /// the outcome on mdu.
        /// </summary>
        public override bool Register()
        {
            NameValueCollection Pars = new NameValueCollection();
            Pars.Add("domainname", mdu.Domain);
            Pars.Add("extension", mdu.DomainRoot);
            Pars.Add("years", mdu.BuyTime.ToString());
            Pars.Add("businessid", api.APIUser);
            Pars.Add("enquire", mdu.DomainENC == "EN" ? "1" : "");//判断是否为英文查岗，1代表是
            Pars.Add("uname1", mdu.uname1);
            Pars.Add("uname2", mdu.uname2);
            Pars.Add("rname1", mdu.rname1);
            Pars.Add("rname2", mdu.rname2);
            Pars.Add("uaddr1", mdu.uaddr1);
            Pars.Add("uaddr2", mdu.uaddr2);
            Pars.Add("uemail", mdu.uemail);
            // Some parameters are sent only for particular extensions: Chinese/English names and
            // city for ".cn", certificate fields for ".uk", and uincode for ".com".
            if (mdu.DomainRoot == ".cn")
            {
                Pars.Add("cnname", mdu.uname3);
                Pars.Add("enname", mdu.uname4);
                Pars.Add("city", Web.Lib.CityHelper.GetCTName(mdu.CTCode, true));
            }
            if (mdu.DomainRoot == ".uk")
            {
                Pars.Add("certtype", mdu.certtype);
                Pars.Add("certcode", mdu.certcode);
                Pars.Add("entitytype", mdu.entitytype);
            }

            Pars.Add("trade", mdu.trade);
            if (mdu.DomainRoot == ".com") Pars.Add("uincode", mdu.uincode);
            Pars.Add("ufaxc", mdu.ufaxc);
            Pars.Add("ufaxa", mdu.ufaxa);
            Pars.Add("ufaxn", mdu.ufaxn);
            Pars.Add("ufaxe", mdu.ufaxe);
            Pars.Add("utelc", mdu.utelc);
            Pars.Add("utela", mdu.utela);
            Pars.Add("uteln", mdu.uteln);
            Pars.Add("utele", mdu.utele);

            Pars.Add("CTCode", mdu.CTCode);
            Pars.Add("ust", mdu.ust);
            Pars.Add("uzip", mdu.uzip);
            Pars.Add("udircom", "1");
            // If either name server is missing, both are replaced by the fixed pair below, so a
            // single custom name server is never sent.
            if (string.IsNullOrEmpty(mdu.dns1) || string.IsNullOrEmpty(mdu.dns2))
            {
                Pars.Add("dns1", "ns3.qzsys.com.cn");
                Pars.Add("dns2", "ns4.qzsys.com.cn");
            }
            else
            {
                Pars.Add("dns1", mdu.dns1);
                Pars.Add("dns2", mdu.dns2);
            }

            string sign = GetSign(Helper.DecryptDES(api.APIPassWord), Pars);
            Pars.Add("sign", sign);
            string mystr = Helper.GetHTML(this.APIUrl + "/partner/domains/create", Pars, Method.GET, Encoding.UTF8);
            ReturnModel rm = JsonConvert.DeserializeObject<ReturnModel>(mystr);
            if (rm.ReturnState)
            {
                mdu.RegDate = DateTime.Now;
                mdu.State = CommonLib.Enums.OrderState.Accomplished.GetHashCode();
                // GetProductKey saves mdu, including the new state, when it succeeds. The explicit
                // update runs only when that follow-up call fails, so the record is still saved
                // either way.
                if (!GetProductKey().ReturnState)
                    new BLL.DomainUser().Update(mdu);
                return true;
            }
            else {
                // On failure the raw response text is stored on the domain record.
                mdu.APIBackStr = mystr;
                new BLL.DomainUser().Update(mdu);
                return false;
            }
        }

        /// <summary>
        /// Renews the domain for MOR.BuyTime years and extends the matching order.
        /// </summary>
        public override ReturnModel Renew()
        {
            NameValueCollection Pars = new NameValueCollection();
            Pars.Add("domainname", mdu.Domain);
            Pars.Add("extension", mdu.DomainRoot);
            Pars.Add("businessid", api.APIUser);
            Pars.Add("years", MOR.BuyTime.ToString());
            string sign = GetSign(Helper.DecryptDES(api.APIPassWord), Pars);
            Pars.Add("sign", sign);
            string mystr = Helper.GetHTML(this.APIUrl + "/partner/domains/renewals", Pars, Method.GET, Encoding.UTF8);
            ReturnModel rm = JsonConvert.DeserializeObject<ReturnModel>(mystr);
            ReturnModel back = new ReturnModel();
            if (rm.ReturnState)
            {
                Model.Order model = new BLL.Order().GetModel("ControlId=" + mdu.id + " and ClassType=" + (int)CommonLib.Enums.ClassType.Domain.GetHashCode());
                // The new end date is counted from the order's current EndDate, not from today. An
                // order ending on 1 March renewed for 2 years ends on 1 March two years later.
                model.EndDate = model.EndDate.AddYears(MOR.BuyTime);
                new BLL.Order().Update(model);
                back.ReturnState = true;
                // On success BackInfo carries the new end date; on failure it carries the raw
                // response text.
                back.BackInfo = model.EndDate;
                return back;
            }
            else
            {
                mdu.APIBackStr = mystr;
                new BLL.DomainUser().Update(mdu);
                back.ReturnState = false;
                back.BackInfo = mystr;
                return back;
            }
        }

        /// <summary>
        /// Fetches the domain's password and expiry from the API and writes both to local records.
        /// </summary>
        public override ReturnModel GetProductKey()
        {
            ReturnModel Back = new ReturnModel();
            string pass = "";
            string endtime = "";
            NameValueCollection Pars = new NameValueCollection();
            Pars.Add("domainname", mdu.Domain);
            Pars.Add("extension", mdu.DomainRoot);
            Pars.Add("businessid", api.APIUser);
            string sign = GetSign(Helper.DecryptDES(api.APIPassWord), Pars);
            Pars.Add("sign", sign);
            string mystr = Helper.GetHTML(this.APIUrl + "/partner/domains/detail", Pars, Method.GET, Encoding.UTF8);
            ReturnModel rm = JsonConvert.DeserializeObject<ReturnModel>(mystr);
            if (!rm.ReturnState)
                return rm;

            // BackInfo is read as a string array: index 0 is the password and index 1 is the end
            // time.
            string[] backStr = JsonConvert.DeserializeObject<string[]>(rm.BackInfo.ToString());
            pass = backStr[0];
            endtime = backStr[1];

            // The password is stored on mdu only in DES-encrypted form. The plain values are
            // returned to the caller in BackInfo.
            mdu.PassWord = Helper.EncryptDES(pass);
            Model.Order model = new BLL.Order().GetModel("ControlId=" + mdu.id + " and ClassType=" + (int)CommonLib.Enums.ClassType.Domain.GetHashCode());
            // The end-time text is converted with the order's existing EndDate passed as the
            // second argument to ToObj.GetDateTime.
            model.EndDate = ToObj.GetDateTime(endtime, model.EndDate);
            new BLL.Order().Update(model);
            new BLL.DomainUser().Update(mdu);
            Back.ReturnState = true;
            Back.BackInfo = new string[] { pass, endtime };
            return Back;
        }

        /// <summary>
        /// Requests the management-console details for the domain. On success BackInfo is replaced
        /// by a string dictionary parsed from the reply; on failure the reply is returned as
        /// parsed.
        /// </summary>
        public override ReturnModel GoToManage()
        {
            NameValueCollection Pars = new NameValueCollection();
            Pars.Add("domainname", mdu.Domain);
            Pars.Add("extension", mdu.DomainRoot);
            Pars.Add("businessid", api.APIUser);
            string sign = GetSign(Helper.DecryptDES(api.APIPassWord), Pars);
            Pars.Add("sign", sign);
            string mystr = Helper.GetHTML(this.APIUrl + "/partner/domains/httpsconsole", Pars, Method.GET, Encoding.UTF8);
            ReturnModel rm = JsonConvert.DeserializeObject<ReturnModel>(mystr);
            if (rm.ReturnState)
                rm.BackInfo = JsonConvert.DeserializeObject<Dictionary<string, string>>(rm.BackInfo.ToString());
            return rm;
        }

        /// <summary>
        /// Sends the locally stored password, decrypted from mdu.PassWord, to the "nameserver" path
        /// and returns the parsed reply without changing any local record.
        /// </summary>
        public override ReturnModel ChangeProductKey() {
            ReturnModel Back = new ReturnModel();
            NameValueCollection Pars = new NameValueCollection();
            Pars.Add("domainname", mdu.Domain);
            Pars.Add("extension", mdu.DomainRoot);
            Pars.Add("businessid", api.APIUser);
            string pass = Helper.DecryptDES(mdu.PassWord);
            Pars.Add("password", pass);
            string sign = GetSign(Helper.DecryptDES(api.APIPassWord), Pars);
            Pars.Add("sign", sign);
            string mystr = Helper.GetHTML(this.APIUrl + "/partner/domains/nameserver", Pars, Method.GET, Encoding.UTF8);
            JsonConvert.DeserializeObject<ReturnModel>(mystr);
            Back = JsonConvert.DeserializeObject<ReturnModel>(mystr);
            return Back;
        }
    }
}

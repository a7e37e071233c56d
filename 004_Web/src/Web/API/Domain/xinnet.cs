/*
 * Runs each registrar operation for one domain record the same way. It fills a
 * NameValueCollection, POSTs it to APIUrl in the system default encoding, parses the URL-encoded
 * reply into another collection and reads its state field. The constructor loads the registrar
 * account whose APIUser and DES-encrypted APIPassWord go into every request and signature. mdu
 * holds the domain record that the operations read and save. GetProductKey is the shared step:
 * Register, Renew and ChangeProductKey all call it and rely on its two-element result of password
 * and date text.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Web.API.Domain
{
    public class xinnet : Sender
    {
        Model.APISetting api;
        string APIUrl;
        public xinnet()
        {
            // CheckState runs before any settings are loaded, so a failure there stops
            // construction before api is filled.
            API.Service.EncryptDES.CheckState();
            api = new Model.APISetting();
            APIUrl = "";
            // Picks the settings row by the domain API type's hash code and the inherited
            // APIUseType. Every later method reads api.APIUser and api.APIPassWord from this row.
            api = new BLL.APISetting().GetModel(" ToTopv1=" + CommonLib.API.Pro_APIType.Domain.GetHashCode() + " and ISYouXIaoBmodel= " + APIUseType);
        }
        /// <summary>
        /// Gets a signature by posting the given string to the registrar endpoint and returning the
        /// raw response body unchanged. Callers put that body straight into their own requests.
        /// </summary>
        private string GetXinnetMd5(string str)
        {
            NameValueCollection col = new NameValueCollection();
            col.Add("", "");
            col.Add("", str);
            return CommonLib.Helper.GetHTML(APIUrl, col, CommonLib.Method.POST, System.Text.Encoding.Default);
        }
        /// <summary>
        /// Sends one availability query for a name and all the requested roots. The reply is turned
        /// into a collection keyed by domain, and each value is derived from that domain's state.
        /// </summary>
        public override NameValueCollection check(string[] DomainRoot, string Domainname)
        {
            NameValueCollection col = new NameValueCollection();
            col.Add("", "");
            col.Add("", Domainname);
            // The value of this field is chosen by CommonLib.Helper.StrIsCH on the name, so the
            // request differs for names that helper accepts.
            col.Add("", CommonLib.Helper.StrIsCH(Domainname) ? "" : "");
            foreach (string root in DomainRoot)
            {
                col.Add("", root);
            }
            col.Add("", api.APIUser);
            string html = CommonLib.Helper.GetHTML(APIUrl, col, CommonLib.Method.POST, System.Text.Encoding.Default);
            NameValueCollection result = CommonLib.Helper.UrlParToNameValueCollection(html);
            NameValueCollection re = new NameValueCollection();
            // A missing or non-numeric count becomes 0, so the loop is skipped and an empty
            // collection is returned.
            int count = CommonLib.ToObj.GetInt32(result[""], 0);
            // Reply entries are numbered from 1 up to count inclusive. For example, a count of 3
            // reads entries 1, 2 and 3.
            for (int i = 1; i <= count; i++)
            {
                string domain = result["" + i];
                string state = result["" + i];
                re.Add(domain + (state == "" || state == "" ? "" : ""), state == "" ? "" : "");
            }
            return re;
        }
        /// <summary>
        /// Posts a full registration for mdu. Success is judged only by the state field of the
        /// reply.
        /// </summary>
        public override bool Register()
        {
            NameValueCollection col = new NameValueCollection();
            col.Add("", "");
            col.Add("", mdu.Domain + mdu.DomainRoot);
            col.Add("", mdu.DomainENC);
            col.Add("", api.APIUser);
            // The signature covers the account, the decrypted password, the full domain, the admin
            // email and uname2. Changing any of these after signing would make the request and its
            // signature disagree.
            col.Add("", GetXinnetMd5("" + api.APIUser + CommonLib.Helper.DecryptDES(api.APIPassWord) + mdu.Domain + mdu.DomainRoot + mdu.aemail + mdu.uname2));
            col.Add("", mdu.BuyTime.ToString());
            col.Add("", mdu.uname1);
            col.Add("", mdu.uname2);
            // Fields added only for one particular root. The same test repeats below for the
            // registration code and the certificate fields.
            if (mdu.DomainRoot == "")
            {
                col.Add("", mdu.uname3);
                col.Add("", mdu.uname4);
                col.Add("", Web.Lib.CityHelper.GetCTName(mdu.CTCode, true));
            }
            col.Add("", mdu.rname1);
            col.Add("", mdu.rname2);
            col.Add("", mdu.ust);
            // Sets the inherited DomainLocation from the record's CTCode. The province, city and
            // country-prefixed address fields below are read from it.
            DomainLocation = location.GetInfo(mdu.CTCode);
            col.Add("", DomainLocation.uprov1);
            col.Add("", DomainLocation.ucity1);
            col.Add("", DomainLocation.ucity2);
            col.Add("", DomainLocation.ucountry1 + mdu.uaddr1);
            col.Add("", DomainLocation.ucountry2 + "" + mdu.uaddr2);
            col.Add("", mdu.uzip);
            col.Add("", mdu.utelc);
            col.Add("", mdu.utela);
            col.Add("", mdu.uteln);
            col.Add("", mdu.utele);
            col.Add("", mdu.ufaxc);
            col.Add("", mdu.ufaxa);
            col.Add("", mdu.ufaxn);
            col.Add("", mdu.ufaxe);
            col.Add("", mdu.uemail);
            col.Add("", mdu.trade);
            if (mdu.DomainRoot == "")
            {
                col.Add("", mdu.uincode);
            }
            if (mdu.DomainRoot == "")
            {
                col.Add("", mdu.certtype);
                col.Add("", mdu.certcode);
                col.Add("", mdu.entitytype);
            }
            // The admin contact falls back to the owner's name, phone, fax and email whenever
            // aname1 is empty.
            if (!string.IsNullOrEmpty(mdu.aname1))
            {
                col.Add("", mdu.aname1);
                col.Add("", mdu.aname2);
                col.Add("", mdu.atelc);
                col.Add("", mdu.atela);
                col.Add("", mdu.ateln);
                col.Add("", mdu.atele);
                col.Add("", mdu.afaxc);
                col.Add("", mdu.afaxa);
                col.Add("", mdu.afaxn);
                col.Add("", mdu.afaxe);
                col.Add("", mdu.aemail);
            }
            else
            {
                col.Add("", mdu.uname1);
                col.Add("", mdu.uname2);
                col.Add("", mdu.utelc);
                col.Add("", mdu.utela);
                col.Add("", mdu.uteln);
                col.Add("", mdu.utele);
                col.Add("", mdu.ufaxc);
                col.Add("", mdu.ufaxa);
                col.Add("", mdu.ufaxn);
                col.Add("", mdu.ufaxe);
                col.Add("", mdu.uemail);
            }
            // Name servers are sent only as a pair. If either one is missing, both are replaced by
            // fixed defaults.
            if (string.IsNullOrEmpty(mdu.dns1) || string.IsNullOrEmpty(mdu.dns2))
            {
                col.Add("", "");
                col.Add("", "");
            }
            else
            {
                col.Add("", mdu.dns1);
                col.Add("", mdu.dns2);
            }
            string html = CommonLib.Helper.GetHTML(APIUrl, col, CommonLib.Method.POST, System.Text.Encoding.Default);
            NameValueCollection result = CommonLib.Helper.UrlParToNameValueCollection(html);
            string state = result[""];
            if (state == "")
            {
                mdu.RegDate = System.DateTime.Now;
                mdu.State = CommonLib.Enums.OrderState.已注册.GetHashCode();
                // On success, GetProductKey saves mdu when both of its requests succeed. If it
                // fails, the record is saved here instead.
                if (!GetProductKey().ReturnState)
                {
                    new BLL.DomainUser().Update(mdu);
                }
                return true;
            }
            // On failure, the raw reply is kept on the record for inspection, and false is
            // returned.
            mdu.APIBackStr = html;
            new BLL.DomainUser().Update(mdu);
            return false;
        }
        /// <summary>
        /// Renews for MOR.BuyTime years. It fetches the current date text first, because the
        /// renewal request and its signature both include it.
        /// </summary>
        public override CommonLib.ReturnModel Renew()
        {
            CommonLib.ReturnModel cm = new CommonLib.ReturnModel();
            NameValueCollection col = new NameValueCollection();
            CommonLib.ReturnModel rm = GetProductKey();
            if (!rm.ReturnState)
            {
                // A failed lookup is returned as it is, and no renewal request is sent.
                return rm;
            }
            col.Add("", "");
            col.Add("", api.APIUser);
            col.Add("", mdu.Domain + mdu.DomainRoot);
            col.Add("", ((string[])rm.BackInfo)[1]);
            col.Add("", MOR.BuyTime.ToString());
            col.Add("", GetXinnetMd5("" + api.APIUser + CommonLib.Helper.DecryptDES(api.APIPassWord) + mdu.Domain + mdu.DomainRoot + mdu.DomainENC + ((string[])rm.BackInfo)[1]));
            string html = CommonLib.Helper.GetHTML(APIUrl, col, CommonLib.Method.POST, System.Text.Encoding.Default);
            NameValueCollection result = CommonLib.Helper.UrlParToNameValueCollection(html);
            string state = result[""];
            if (state == "")
            {
                BLL.Order bll_o = new BLL.Order();
                // The order is read again after GetProductKey has stored its parsed end date. The
                // years are therefore added on top of that value. For example, with BuyTime 2 the
                // stored end date moves forward by two years.
                Model.Order m_o = bll_o.GetModel(" proid=" + mdu.id + " and classtype=" + CommonLib.Enums.ClassType.域名.GetHashCode());
                m_o.EndDate = m_o.EndDate.AddYears(MOR.BuyTime);
                bll_o.Update(m_o);
                cm.ReturnState = true;
                cm.BackInfo = m_o.EndDate;
            }
            else
            {
                mdu.APIBackStr = html;
                new BLL.DomainUser().Update(mdu);
                cm.ReturnState = false;
                cm.BackInfo = html;
            }
            return cm;
        }

        /// <summary>
        /// Makes two requests that share one collection. The first returns the password and the
        /// second returns date text. Both are stored, and BackInfo is set to { pw, key }.
        /// </summary>
        public override CommonLib.ReturnModel GetProductKey()
        {
            CommonLib.ReturnModel cm = new CommonLib.ReturnModel();
            string pw = "";
            string key = "";
            NameValueCollection col = new NameValueCollection();
            col.Add("", "");
            col.Add("", mdu.Domain + mdu.DomainRoot);
            col.Add("", mdu.DomainENC);
            col.Add("", api.APIUser);
            col.Add("", "");
            col.Add("", GetXinnetMd5("" + api.APIUser + CommonLib.Helper.DecryptDES(api.APIPassWord) + mdu.Domain + mdu.DomainRoot + mdu.DomainENC));
            string html = CommonLib.Helper.GetHTML(APIUrl, col, CommonLib.Method.POST, System.Text.Encoding.Default);
            NameValueCollection result = CommonLib.Helper.UrlParToNameValueCollection(html);
            string state = result[""];
            if (state != "")
            {
                cm.ReturnState = false;
                cm.BackInfo = html;
                return cm;
            }
            pw = result[""];
            // NameValueCollection.Add appends to an existing key. Removing the key first means the
            // second request carries a single new value instead of both.
            col.Remove("");
            col.Add("", "");
            col.Remove("");
            col.Add("", "");
            html = CommonLib.Helper.GetHTML(APIUrl, col, CommonLib.Method.POST, System.Text.Encoding.Default);
            result = CommonLib.Helper.UrlParToNameValueCollection(html);
            state = result[""];
            if (state != "")
            {
                cm.ReturnState = false;
                cm.BackInfo = html;
                return cm;
            }
            key = result[""];
            // The password is saved DES-encrypted on mdu. ChangeProductKey decrypts this stored
            // value before calling here again.
            mdu.PassWord = CommonLib.Helper.EncryptDES(pw);
            BLL.Order bll_Order = new BLL.Order();
            Model.Order m_o = bll_Order.GetModel(" proid=" + mdu.id + " and classtype=" + CommonLib.Enums.ClassType.域名.GetHashCode());
            // The date text becomes the order's end date. The current end date is passed as the
            // fallback argument.
            m_o.EndDate = CommonLib.ToObj.GetDateTime(key, m_o.EndDate);
            bll_Order.Update(m_o);
            new BLL.DomainUser().Update(mdu);
            cm.ReturnState = true;
            cm.BackInfo = new string[2] { pw, key };
            return cm;
        }
        /// <summary>
        /// 跳转到管理页实现方式
        /// </summary>
        /// <returns></returns>
        public override CommonLib.ReturnModel GoToManage()
        {
            CommonLib.ReturnModel cmm = new CommonLib.ReturnModel();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("webMethod", "post");
            dic.Add("url", "");
            cmm.ReturnState = true;
            cmm.BackInfo = dic;
            return cmm;
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <returns></returns>
        public override CommonLib.ReturnModel ChangeProductKey()
        {
            CommonLib.ReturnModel cmm = new CommonLib.ReturnModel();
            NameValueCollection col = new NameValueCollection();
            col.Add("", "");
            col.Add("", mdu.Domain + mdu.DomainRoot);
            col.Add("", mdu.DomainENC);
            col.Add("", api.APIUser);
            col.Add("", GetXinnetMd5("" + api.APIUser + CommonLib.Helper.DecryptDES(api.APIPassWord) + mdu.Domain + mdu.DomainRoot + mdu.DomainENC));
            col.Add("", "");
            // This line must run before GetProductKey, because that call overwrites mdu.PassWord
            // with the newly fetched password.
            string pw = CommonLib.Helper.DecryptDES(mdu.PassWord);
            col.Add("", pw);
            CommonLib.ReturnModel rm = GetProductKey();
            if (!rm.ReturnState)
            {
                return rm;
            }
            // Index 0 is the password from GetProductKey's two-element result.
            col.Add("", ((string[])rm.BackInfo)[0]);
            string html = CommonLib.Helper.GetHTML(APIUrl, col, CommonLib.Method.POST, System.Text.Encoding.Default);
            NameValueCollection result = CommonLib.Helper.UrlParToNameValueCollection(html);
            string state = result[""];
            // On success, BackInfo holds a fixed value. On failure, it holds the raw reply, but
            // unlike Register and Renew, nothing is saved to the record.
            if (state == "")
            {
                cmm.ReturnState = true;
                cmm.BackInfo = "";
            }
            else
            {
                cmm.ReturnState = false;
                cmm.BackInfo = html;
            }
            return cmm;
        }
    }
}

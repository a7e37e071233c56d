/*
 * Drives a registrar web service for domain orders by posting form fields to one endpoint and
 * reading plain-text replies. Each request is signed with GetSign, using the API account that the
 * constructor loads into api. Register, GetProductKey, Renew and the failure paths persist results
 * through the BLL classes onto the shared mdu record and its matching order. Renew calls
 * GetProductKey first and reuses its expiry date. Both mdu and MOR must be filled in before any
 * instance method other than check runs.
 */
namespace Web.API.Domain
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Data;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;

    /// <summary>
    /// Every request below carries the same authentication trio: the API user, a timestamp string,
    /// and the GetSign value built from that exact timestamp and domain. The time sent must be the
    /// one that was signed.
    /// </summary>
    public class q925cc : Sender
    {
        /// <summary>
        /// Endpoint that every request posts to. It is set once in the constructor.
        /// </summary>
        private string APIUrl;
        /// <summary>
        /// Account settings whose APIUser and APIPassWord feed every request. GetSign decrypts
        /// APIPassWord before hashing it, so the password is held encrypted here.
        /// </summary>
        private Model.APISetting api;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetProductCode(string DomainEnc, string DomainRoot)
        {
            string str = "";
            return str;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public q925cc()
        {
            eAbGoIsqK6cNixmxob.eGKcI4pxkKbdWneHcm.upHF4Lpz5ofS8();
            this.APIUrl = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xADB2);
            // This placeholder is replaced on the next line by the record GetModel returns. That
            // record is selected by the API type's enum integer (its GetHashCode) and by
            // APIUseType.
            this.api = new Model.APISetting();
            this.api = new BLL.APISetting().GetModel(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0x73B4) + CommonLib.API.Pro_APIType.q925cc.GetHashCode() + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0x70DE) + this.APIUseType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetSign(string userid, string password, string otime, string domainname)
        {
            // Hashes userid + domainname + otime, in that order rather than parameter order, then
            // appends the lower-cased md5 of the decrypted password, hashes again and lower-cases
            // the result. For example, user "u1", domain "a.com" and time "T" hash "u1a.comT"
            // followed by md5(password).
            return CommonLib.Helper.md5((userid + domainname + otime) + CommonLib.Helper.md5(CommonLib.Helper.DecryptDES(password), 0x20).ToLower(), 0x20).ToLower();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override NameValueCollection check(string[] DomainRoot, string Domainname)
        {
            NameValueCollection result = new NameValueCollection();
            foreach (string root in DomainRoot)
            {
                // Joins the name and root directly, so each root must carry its own separator:
                // "abc" + ".com" gives "abc.com".
                string domainName = Domainname + root;
                NameValueCollection data = new NameValueCollection();
                data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xADF6), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE00));
                data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE0E), this.api.APIUser);
                data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE22), domainName);
                // The same formatted local time goes into both the time field and the signature.
                string time = DateTime.Now.ToString(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0x33FA));
                data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE3A), time);
                data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE48), this.GetSign(this.api.APIUser, this.api.APIPassWord, time, domainName));
                string html = CommonLib.Helper.GetHTML(this.APIUrl, data, CommonLib.Method.POST, Encoding.Default);
                // The key is the domain plus one of two suffixes, chosen by the same success
                // marker the other methods test. The value is chosen by a second marker found in
                // the reply.
                result.Add(domainName + (html.Contains(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE58)) ? eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xA3F6) : eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xA3E6)), html.Contains(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE68)) ? eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0x522E) : eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0x16BC));
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Register()
        {
            // Loads the province, city and country pairs for mdu.CTCode. The address fields below
            // read them, so this must run first.
            this.DomainLocation = location.GetInfo(this.mdu.CTCode);
            string di = this.mdu.Domain + this.mdu.DomainRoot;
            NameValueCollection data = new NameValueCollection();
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE0E), this.api.APIUser);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xADF6), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE7C));
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE22), di);
            string time = DateTime.Now.ToString(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0x33FA));
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE3A), time);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE48), this.GetSign(this.api.APIUser, this.api.APIPassWord, time, di));
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE86), this.GetProductCode(this.mdu.DomainENC, this.mdu.DomainRoot));
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAEA0), this.mdu.BuyTime.ToString());
            // uname1 is sent twice, under this key and again two lines down.
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAEB6), this.mdu.uname1);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAECE), this.mdu.uname2);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xA898), this.mdu.uname1);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAEE6), this.mdu.aname1);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAEFE), this.mdu.aname2);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAF16), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAF2C));
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAF34), this.mdu.ust);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAF4A), this.DomainLocation.uprov1);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAF62), this.DomainLocation.uprov2);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAF7A), this.DomainLocation.ucity1);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAF8A), this.DomainLocation.ucity2);
            // Address lines are prefixed with the location's country text. The second line also
            // inserts a fixed separator string between the two.
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAF9A), this.DomainLocation.ucountry1 + this.mdu.uaddr1);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAFB0), this.DomainLocation.ucountry2 + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0x7F28) + this.mdu.uaddr2);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xA8D0), this.mdu.uzip);
            // Area code and number are joined with no separator: "010" + "12345678" gives
            // "01012345678".
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAFC6), this.mdu.utela + this.mdu.uteln);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAFE0), this.mdu.ufaxa + this.mdu.ufaxn);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAFEE), this.mdu.uemail);
            // The fixed pair of name-server values is used only when both dns fields are empty. If
            // just one is set, the other is sent as it stands.
            if (string.IsNullOrEmpty(this.mdu.dns1) && string.IsNullOrEmpty(this.mdu.dns2))
            {
                data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAFFC), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xB008));
                data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xB028), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xB034));
            }
            else
            {
                data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAFFC), this.mdu.dns1);
                data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xB028), this.mdu.dns2);
            }
            string html = CommonLib.Helper.GetHTML(this.APIUrl, data, CommonLib.Method.POST, Encoding.Default);
            // Success is judged only by whether the reply contains the marker string. The reply's
            // layout is then trusted for parsing.
            if (html.Contains(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE58)))
            {
                // RegDate and State change only in memory here. They reach storage with the
                // DomainUser update further down.
                this.mdu.RegDate = DateTime.Now;
                this.mdu.State = CommonLib.Enums.OrderState.Normal.GetHashCode();
                // Splits on Environment.NewLine used as a regex pattern. On success the reply must
                // have at least four lines: lines[2] is "label:password" and lines[3] starts with
                // "label:date". Otherwise indexing throws.
                string[] lines = new Regex(Environment.NewLine).Split(html);
                string[] words = lines[3].Split(new char[] { ' ' });
                string[] dateParts = words[0].Split(new char[] { ':' });
                string endDate = dateParts[1];
                string[] passwordParts = lines[2].Split(new char[] { ':' });
                string password = passwordParts[1];
                BLL.Order order = new BLL.Order();
                // Finds the order row by mdu.id together with the Domain class type's integer.
                Model.Order model = order.GetModel(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xA402) + this.mdu.id + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xE0) + CommonLib.Enums.ClassType.Domain.GetHashCode());
                // The current EndDate is passed to GetDateTime as its second argument alongside
                // the parsed text.
                model.EndDate = CommonLib.ToObj.GetDateTime(endDate, model.EndDate);
                order.Update(model);
                // Stored DES-encrypted. ChangeProductKey and GoToManage decrypt this value.
                this.mdu.PassWord = CommonLib.Helper.EncryptDES(password);
                new BLL.DomainUser().Update(this.mdu);
                return true;
            }
            // On failure the raw reply is kept in APIBackStr for inspection. RegDate and State
            // stay unchanged, and the order is not touched.
            this.mdu.APIBackStr = html;
            new BLL.DomainUser().Update(this.mdu);
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override CommonLib.ReturnModel GetProductKey()
        {
            string domainName = this.mdu.Domain + this.mdu.DomainRoot;
            CommonLib.ReturnModel model = new CommonLib.ReturnModel();
            string password = "";
            string endDate = "";
            NameValueCollection data = new NameValueCollection();
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE0E), this.api.APIUser);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xADF6), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0x91A2));
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE22), domainName);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE86), this.GetProductCode(this.mdu.DomainENC, this.mdu.DomainRoot));
            // Uses a different time format from the other requests. The same string is still both
            // sent and signed.
            string time = DateTime.Now.ToString(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xB054));
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE3A), time);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE48), this.GetSign(this.api.APIUser, this.api.APIPassWord, time, domainName));
            string html = CommonLib.Helper.GetHTML(this.APIUrl, data, CommonLib.Method.POST, Encoding.Default);
            // On failure nothing is saved, and BackInfo carries the raw reply instead of an array.
            if (!html.Contains(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE58)))
            {
                model.ReturnState = false;
                model.BackInfo = html;
                return model;
            }
            // The layout is one line earlier than in Register's reply: the password is on lines[1]
            // and the date word on lines[2].
            string[] lines = new Regex(Environment.NewLine).Split(html);
            string[] words = lines[2].Split(new char[] { ' ' });
            string[] dateParts = words[0].Split(new char[] { ':' });
            endDate = dateParts[1];
            string[] passwordParts = lines[1].Split(new char[] { ':' });
            password = passwordParts[1];
            // Overwrites the stored password with the one the registrar reports, so later calls
            // use the current value.
            this.mdu.PassWord = CommonLib.Helper.EncryptDES(password);
            BLL.Order order = new BLL.Order();
            Model.Order orderModel = order.GetModel(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xA402) + this.mdu.id + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xE0) + CommonLib.Enums.ClassType.Domain.GetHashCode());
            orderModel.EndDate = CommonLib.ToObj.GetDateTime(endDate, orderModel.EndDate);
            order.Update(orderModel);
            new BLL.DomainUser().Update(this.mdu);
            model.ReturnState = true;
            // Index 0 is the plain password and index 1 the expiry text. Renew reads index 1.
            model.BackInfo = new string[] { password, endDate };
            return model;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override CommonLib.ReturnModel ChangeProductKey()
        {
            CommonLib.ReturnModel model = new CommonLib.ReturnModel();
            string di = this.mdu.Domain + this.mdu.DomainRoot;
            NameValueCollection data = new NameValueCollection();
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE0E), this.api.APIUser);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xADF6), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xB07E));
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE22), di);
            string time = DateTime.Now.ToString(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0x33FA));
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE3A), time);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE48), this.GetSign(this.api.APIUser, this.api.APIPassWord, time, di));
            string password = CommonLib.Helper.DecryptDES(this.mdu.PassWord);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xB08C), password);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE86), this.GetProductCode(this.mdu.DomainENC, this.mdu.DomainRoot));
            string html = CommonLib.Helper.GetHTML(this.APIUrl, data, CommonLib.Method.POST, Encoding.Default);
            if (html.Contains(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE58)))
            {
                model.ReturnState = true;
                // On success BackInfo is a fixed message string, not the reply.
                model.BackInfo = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0x4E10);
                return model;
            }
            model.ReturnState = false;
            model.BackInfo = html;
            return model;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override CommonLib.ReturnModel GoToManage()
        {
            CommonLib.ReturnModel model = new CommonLib.ReturnModel();
            string form = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xB0A4);
            // Domain, root and password are attribute-encoded, so quotes or angle brackets in them
            // cannot break the generated markup.
            string[] parts = new string[] { form, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xB162), HttpUtility.HtmlAttributeEncode(this.mdu.Domain), HttpUtility.HtmlAttributeEncode(this.mdu.DomainRoot), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0x864) };
            form = string.Concat(parts);
            form = (form + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xB1C2) + HttpUtility.HtmlAttributeEncode(CommonLib.Helper.DecryptDES(this.mdu.PassWord)) + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0x864)) + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xB222);
            form = form + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xACF2);
            form = form + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAD04);
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // The caller receives a two-entry dictionary. The second entry holds the assembled
            // form markup.
            dictionary.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0x38B4), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAD74));
            dictionary.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0x38D0), form);
            model.ReturnState = true;
            model.BackInfo = dictionary;
            return model;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override CommonLib.ReturnModel Renew()
        {
            CommonLib.ReturnModel model = new CommonLib.ReturnModel();
            string domainName = this.mdu.Domain + this.mdu.DomainRoot;
            CommonLib.ReturnModel keyResult = this.GetProductKey();
            if (!keyResult.ReturnState)
            {
                return keyResult;
            }
            NameValueCollection data = new NameValueCollection();
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE0E), this.api.APIUser);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xADF6), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xB288));
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE22), domainName);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE86), this.GetProductCode(this.mdu.DomainENC, this.mdu.DomainRoot));
            // The period comes from MOR.BuyTime, not mdu.BuyTime. It is used both in the request
            // and in the EndDate arithmetic below.
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAEA0), this.MOR.BuyTime.ToString());
            // Sends the expiry text that GetProductKey just read from the registrar.
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xB296), ((string[]) keyResult.BackInfo)[1]);
            string time = DateTime.Now.ToString(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0x33FA));
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE3A), time);
            data.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE48), this.GetSign(this.api.APIUser, this.api.APIPassWord, time, domainName));
            string html = CommonLib.Helper.GetHTML(this.APIUrl, data, CommonLib.Method.POST, Encoding.Default);
            if (html.Contains(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xAE58)))
            {
                BLL.Order order = new BLL.Order();
                Model.Order orderModel = order.GetModel(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xA402) + this.mdu.id + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0xE0) + CommonLib.Enums.ClassType.Domain.GetHashCode());
                // EndDate was already refreshed by GetProductKey, so this adds the bought years to
                // the registrar's date. An end in year N with BuyTime 2 becomes year N+2.
                orderModel.EndDate = orderModel.EndDate.AddYears(this.MOR.BuyTime);
                order.Update(orderModel);
                model.ReturnState = true;
                model.BackInfo = orderModel.EndDate;
            }
            else
            {
                // On failure the raw reply is saved on mdu and also returned. The password and
                // EndDate saved by GetProductKey remain in place.
                this.mdu.APIBackStr = html;
                new BLL.DomainUser().Update(this.mdu);
                model.ReturnState = false;
                model.BackInfo = html;
            }
            return model;
        }
    }
}

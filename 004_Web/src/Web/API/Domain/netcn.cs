/*
 * Acts as a Sender for one domain registrar's HTTP API. Each command first rebuilds the shared Par
 * collection through GetPublicPar, then adds its own keys, posts the form to APIUrl and reads the
 * ResultCode tag, treating "200" as success. Success paths update the order end date and the
 * inherited mdu record through the BLL classes, while failures keep the raw response. Renew
 * depends on GetProductKey running first, because it reads the expiry date that GetProductKey
 * returns.
 */
using BLL;
using CommonLib;
using Model;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Security.Cryptography;
using System.Web;

namespace Web.API.Domain
{
    public class netcn : Sender
    {
        private String APIUrl = System.Configuration.ConfigurationManager.AppSettings["Registrar.netcn"];

        /// <summary>
        /// Removes every ".cn" from the root and appends "cn" unless the extension is ".cn", e.g.
        /// root ".com.cn" with extension ".cn" gives ".com", while root ".com" with another
        /// extension gives ".comcn".
        /// </summary>
        protected String GetDomainProductId(string DomainRoot, string DomainENC)
        {
            string domainProductId = DomainRoot;
            if (DomainENC == ".cn")
            {
                domainProductId = DomainRoot.Replace(".cn", "");
            }
            else
            {
                domainProductId = DomainRoot.Replace(".cn", "") + "cn";
            }
            return domainProductId;
        }
        /// <summary>
        /// Shared request parameters; each command overwrites them, so they hold only the latest
        /// request.
        /// </summary>
        private NameValueCollection Par;
        public netcn()
        {
            Par = new NameValueCollection();
        }

        /// <summary>
        /// Byte values from 250 to 255 are drawn again so that byte % 10 is uniform: 0 to 249
        /// covers every digit exactly 25 times.
        /// </summary>
        private static string RandomDigits(int length)
        {
            char[] digits = new char[length];
            byte[] buf = new byte[1];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                for (int i = 0; i < length; i++)
                {
                    do
                    {
                        rng.GetBytes(buf);
                    } while (buf[0] >= 250);
                    digits[i] = (char)('0' + buf[0] % 10);
                }
            }
            return new string(digits);
        }

        /// <summary>
        /// 公共
        /// </summary>
        private void GetPublicPar()
        {
            // Clearing first means a later command never inherits keys left by an earlier one on
            // the same instance.
            Par.Clear();
            string NowString;
            DateTime n = DateTime.Now;
            NowString = n.ToString("yyyy-MM-dd HH:mm:ss");
            // The credentials come from the APISetting row that matches the domain API type and
            // this sender's APIUseType.
            Model.APISetting amodel = new BLL.APISetting().GetModel("APIType=" + (int)CommonLib.API.Pro_APIType.域名 + " and UseType=" + APIUseType);
            Par.Add("APIUserID", amodel.APIUser);
            // The signature is the 32-character MD5 of user, password, email and timestamp; the
            // same NowString is sent as TimeStamp, so both must come from this one value.
            Par.Add("APIValidate", CommonLib.Helper.md5(amodel.APIUser + amodel.APIPassWord + amodel.APIEmail + NowString, 32));
            Par.Add("APIFormat", "DomainName");
            Par.Add("TimeStamp", NowString);
            Par.Add("RequestUUID", CommonLib.Helper.getGUID(16));
        }

        /// <summary>
        /// Uses neither GetPublicPar nor Par: it posts only a DomainName list, such as
        /// "abc.com,abc.net", to the /check endpoint.
        /// </summary>
        public override NameValueCollection check(string[] DomainRoot, string Domainname)
        {
            NameValueCollection ht = new NameValueCollection();
            string remotingUrl = APIUrl + "/check";
            string tmp = "";
            foreach (string str in DomainRoot)
            {
                tmp = tmp + Domainname + str + ",";
            }
            tmp = tmp.Trim(new Char[] { ',' });
            NameValueCollection paramList = new NameValueCollection();
            paramList.Add("DomainName", tmp);
            string s = Helper.GetHTML(remotingUrl, paramList, CommonLib.Method.POST, System.Text.Encoding.Default);
            // Each response line is split on '|', and lines with fewer than three fields are
            // skipped. The key joins the domain name, the whole line and a purchasable or not
            // purchasable label; the value is "1" when the third field is "false" and "0"
            // otherwise.
            String[] Backs = System.Text.RegularExpressions.Regex.Split(s, System.Environment.NewLine);
            foreach (string bc in Backs)
            {
                if (!String.IsNullOrEmpty(bc))
                {
                    String[] hts = bc.Split('|');
                    if (hts.Length >= 3)
                    {
                        ht.Add(Domainname + bc + (hts[2] == "false" ? "可购买" : "不可购买"), hts[2] == "false" ? "1" : "0");
                    }
                }
            }
            return ht;
        }

        public override bool Register()
        {
            
            GetPublicPar();
            Par.Add("Command", "Domain.Create");
            Par.Add("DomainName", mdu.Domain + mdu.DomainRoot);
            // With no stored password, a random six-digit one is generated; otherwise the stored
            // DES value is decrypted.
            String PassWord = String.IsNullOrEmpty(mdu.PassWord) ? RandomDigits(6) : Helper.DecryptDES(mdu.PassWord);
            Par.Add("Password", PassWord);
            Par.Add("BuyTime", mdu.BuyTime.ToString());
            // If either DNS value is missing, both are sent as NONE rather than sending a partial
            // pair.
            if (String.IsNullOrEmpty(mdu.dns1) || String.IsNullOrEmpty(mdu.dns2))
            {
                Par.Add("HostDnsHOLD", "NONE");
                Par.Add("DNSList", "NONE,NONE");
            }
            else
            {
                Par.Add("HostDnsHOLD", mdu.dns1);
                Par.Add("DNSList", mdu.dns2);
            }
            DomainLocation = location.GetInfo(mdu.CTCode);
            // ".cn" registrations send the pinyin fields (the 2 variants) and split uname2 on its
            // first space, e.g. "Zhang San" gives OwnerName "Zhang" and OwnerSurName "San"; other
            // registrations send the Chinese fields.
            if (mdu.DomainENC == ".cn")
            {
                Par.Add("DomainProductId", GetDomainProductId(mdu.DomainRoot, mdu.DomainENC));
                Par.Add("DomainAddress", DomainLocation.ucountry2 + "," + mdu.uaddr2);
                Par.Add("OwnerName", mdu.uname2.Split(' ')[0]);
                Par.Add("OwnerSurName", mdu.uname2.Split(' ').Length > 1 ? mdu.uname2.Split(' ')[1] : String.Empty);
                Par.Add("OwnerOrg", mdu.rname2);
                Par.Add("OwnerCity", DomainLocation.ucity2);
                Par.Add("OwnerProvince", DomainLocation.uprov2);
            }
            else
            {
                Par.Add("DomainAddress", DomainLocation.ucountry1 + mdu.uaddr1);
                Par.Add("OwnerName", mdu.uname1);
                Par.Add("OwnerOrg", mdu.rname1);
                Par.Add("OwnerCity", DomainLocation.ucity1);
                Par.Add("OwnerProvince", DomainLocation.uprov1);
                Par.Add("DomainIssuedOrg", mdu.rname1);
            }
            Par.Add("TradeCat", mdu.trade);
            Par.Add("OwnerZip", mdu.uzip);
            Par.Add("OwnerCountry", mdu.ust);
            // Phone and fax are joined as c-a+n-e, so parts a and n run together without a
            // separator.
            Par.Add("OwnerPhone", mdu.utelc + "-" + mdu.utela + mdu.uteln + "-" + mdu.utele);
            Par.Add("OwnerFax", mdu.ufaxc + "-" + mdu.ufaxa + mdu.ufaxn + "-" + mdu.ufaxe);
            Par.Add("OwnerEmail", "registrant@mail.example");
            Par.Add("AdminEmail", "registrant@mail.example");
            Par.Add("TechEmail", "registrant@mail.example");
            string HTML = Helper.GetHTML(APIUrl, Par, CommonLib.Method.POST, System.Text.Encoding.Default);
            string back = Helper.strCut(HTML, "<ResultCode>", "</ResultCode>", 2);
            if (back == "200")
            {
                #region 提交到数据库
                BLL.Order bllo = new BLL.Order();
                Model.Order orderinfo = bllo.GetModel("ControlId=" + mdu.id + " and ClassType=" + (int)CommonLib.Enums.ClassType.UserDomain);
                // The order's end date is counted from now plus BuyTime years, not from any date
                // in the response.
                orderinfo.EndDate = DateTime.Now.AddYears(mdu.BuyTime);
                bllo.Update(orderinfo);

                BLL.DomainUser bllm = new BLL.DomainUser();
                mdu.RegDate = DateTime.Now;
                mdu.State = (int)CommonLib.Enums.OrderState.开通成功;
                mdu.PassWord = CommonLib.Helper.EncryptDES(PassWord);
                bllm.Update(mdu);
                #endregion
                return true;
            }
            else
            {
                mdu.APIBackStr = HTML;
                // The password is saved encrypted even on failure, so a generated password is kept
                // for the next attempt.
                mdu.PassWord = CommonLib.Helper.EncryptDES(PassWord);
                new BLL.DomainUser().Update(mdu);
                return false;
            }
        }

        public override ReturnModel Renew()
        {
            ReturnModel rm = new ReturnModel();
            
            // Besides checking that the domain is reachable, this refreshes the password and the
            // order end date and returns {password, expiry}, whose index 1 is read below.
            ReturnModel retpro = GetProductKey();
            if (!retpro.ReturnState)
            {
                return retpro;
            }

            // GetProductKey already rebuilt Par for Domain.Info, so the common keys must be
            // rebuilt before the renew command.
            GetPublicPar();
            Par.Add("Command", "Domain.Renew");
            Par.Add("DomainName", mdu.Domain + mdu.DomainRoot);
            BLL.Order order = new BLL.Order();
            Model.Order orderinfo = order.GetModel("ControlId=" + mdu.id + " and ClassType=" + (int)CommonLib.Enums.ClassType.UserDomain);
            // The expiry date string is parsed with the stored order end date passed as the second
            // argument to GetDateTime.
            DateTime enddate = CommonLib.ToObj.GetDateTime(((string[])retpro.BackInfo)[1], orderinfo.EndDate);
            Par.Add("CurExpireDate", enddate.ToString("yyyy-MM-dd"));
            Par.Add("BuyTime", MOR.BuyTime.ToString());
            string HTML = Helper.GetHTML(APIUrl, Par, CommonLib.Method.POST, System.Text.Encoding.Default);
            string back = Helper.strCut(HTML, "<ResultCode>", "</ResultCode>", 2);
            if (back == "200")
            {
                #region 提交到数据库
                // The new end date adds MOR.BuyTime years to the stored order date and is returned
                // in BackInfo.
                orderinfo.EndDate = orderinfo.EndDate.AddYears(MOR.BuyTime);
                order.Update(orderinfo);
                #endregion
                rm.ReturnState = true;
                rm.BackInfo = orderinfo.EndDate;
            }
            else
            {
                mdu.APIBackStr = HTML;
                new BLL.DomainUser().Update(mdu);
                rm.ReturnState = false;
                rm.BackInfo = HTML;
            }
            return rm;
        }

        /// <summary>
        /// 远程通讯获取域名密钥
        /// </summary>
        public override ReturnModel GetProductKey()
        {
            ReturnModel rm = new ReturnModel();
            GetPublicPar();
            Par.Add("Command", "Domain.Info");
            Par.Add("DomainName", mdu.Domain + mdu.DomainRoot);
            string HTML = Helper.GetHTML(APIUrl, Par, CommonLib.Method.POST, System.Text.Encoding.Default);
            string back = Helper.strCut(HTML, "<ResultCode>", "</ResultCode>", 2);
            if (back != "200")
            {
                rm.ReturnState = false;
                // On failure BackInfo holds only the result code, not the full response as in the
                // other commands.
                rm.BackInfo = back;
                return rm;
            }
            string enddate = Helper.strCut(HTML, "<DomainExpDate>", "</DomainExpDate>", 2);
            string ms = Helper.strCut(HTML, "<Password>", "</Password>", 2);
            // The plain password is stored only in DES-encrypted form, while the plain value is
            // returned to the caller.
            mdu.PassWord = Helper.EncryptDES(ms);//密码加密！
            BLL.Order bllo = new BLL.Order();
            Model.Order orderinfo = bllo.GetModel("ControlId=" + mdu.id + " and ClassType=" + (int)CommonLib.Enums.ClassType.UserDomain);
            // The order's end date takes the registrar's expiry date, with the current value
            // passed as the second argument to GetDateTime.
            orderinfo.EndDate = CommonLib.ToObj.GetDateTime(enddate,orderinfo.EndDate);
            bllo.Update(orderinfo);
            new BLL.DomainUser().Update(mdu);
            rm.ReturnState = true;
            rm.BackInfo = new String[] { ms, enddate };
            return rm;
        }

        public override ReturnModel GoToManage()
        {
            // Makes no remote call and always reports success with a fixed two-entry message
            // dictionary.
            ReturnModel rm = new ReturnModel();
            Dictionary<string, string> did = new Dictionary<string, string>();
            did.Add("OK", "操作成功");
            did.Add("Info", "万网不提供此功能");
            rm.ReturnState = true;
            rm.BackInfo = did;
            return rm;
        }

        public override ReturnModel ChangeProductKey()
        {
            ReturnModel rm = new ReturnModel();

            GetPublicPar();
            Par.Add("Command", "Domain.ModifyDns");
            Par.Add("DomainName", mdu.Domain + mdu.DomainRoot);
            // Sends the currently stored password, decrypted, with the ModifyDns command; mdu is
            // not updated on either path.
            string ms = CommonLib.Helper.DecryptDES(mdu.PassWord);
            Par.Add("Password", ms);
            string HTML = Helper.GetHTML(APIUrl, Par, CommonLib.Method.POST, System.Text.Encoding.Default);
            string back = Helper.strCut(HTML, "<ResultCode>", "</ResultCode>", 2);
            if (back == "200")
            {
                rm.ReturnState = true;
                rm.BackInfo = "密匙修改成功！您新创建的密匙将在5~10分钟生效。";
            }
            else
            {
                rm.ReturnState = false;
                rm.BackInfo = HTML;
            }
            return rm;
        }

    }
}

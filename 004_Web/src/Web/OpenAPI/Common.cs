/*
 * Base for the partner API handlers. Its constructor merges form and query-string values into Pars
 * and then verifies the request signature, so a derived handler sees Pars and, once verification
 * passes, OpenId as the partner member's Id. The signature is an uppercase hex HMAC-SHA1 over the
 * sorted name+value pairs, keyed with the member's decrypted AppKey.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.Security;
using Model;
using CommonLib;
using Web.Lib;
using System.Security.Cryptography;
using System.Web;

namespace Web.OpenAPI
{
    public class Common
    {
        public ReturnModel ret = new ReturnModel();

        /// <summary>
        /// Form values are added before query-string values, and Add appends to an existing name,
        /// so a name sent both ways reads back as a comma-joined value.
        /// </summary>
        public NameValueCollection Pars = new NameValueCollection();              
        public int OpenId;

        public Common()
        {
            NameValueCollection post = HttpContext.Current.Request.Form;
            NameValueCollection get = HttpContext.Current.Request.QueryString;
            foreach (string key in post)
            {
                Pars.Add(key, post[key]);
            }
            foreach (string key in get)
            {
                Pars.Add(key, get[key]);
            }
            // Runs in the constructor, so every derived handler is verified before ProcessRequest
            // reads Pars.
            CheckSign();
        }

        //生成Sign
        public string GetSign(string AppKey)
        {
            //计算出密钥 
            byte[] key = Encoding.UTF8.GetBytes(AppKey);
            //将上送的参数名和参数值拼接成一个字符串
            List<string> list = new List<string>();
            // Each entry is the name joined directly to its value, skipping sign in any letter
            // case; for example, a=1 and b=2 give a1 and b2, and after sorting the string a1b2.
            // The sort uses List.Sort's default culture-aware comparison, which clients must
            // reproduce.
            foreach (string item in Pars)
            {
                if (item.ToLower() != "sign")
                {
                    list.Add(item + Pars[item]);
                }
            }
            list.Sort();
            string str = "";
            foreach (string item in list)
            {
                str += item;
            }
            //将上步拼接的字符串进行sha1计算，计算出Sign值  
            HMACSHA1 hmac = new HMACSHA1(key);
            hmac.ComputeHash(Encoding.UTF8.GetBytes(str));
            byte[] bsign = hmac.Hash;
            //Sign值转换成大写十六进制字符串  
            string sign = BitConverter.ToString(bsign).Replace("-", string.Empty).ToUpper();
            return sign;
        }


        //验证签名
        // In the constructor Response.End completes the request without aborting the thread, so each refusal returns.
        private bool CheckSign()
        {
            // cid carries one leading character before the member id; for example, cid=P123 looks
            // up member 123 after Substring(1), with 0 as the fallback given to ToObj.GetInt32.
            string cid = Pars["cid"];
            if (string.IsNullOrEmpty(cid))
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.合作者Id不能为空.ToString();
                Fast.ShowMsg(ret);
                return false;
            }
            if (cid.Length < 2)
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.合作者Id不能为空.ToString();
                Fast.ShowMsg(ret);
                return false;
            }
            cid=cid.Substring(1, cid.Length - 1);
            string Sign = Pars["sign"];
            if (string.IsNullOrEmpty(Sign))
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.签名不能为空.ToString();
                Fast.ShowMsg(ret);
                return false;
            }
            BLL.AgentUserAPI bmb = new BLL.AgentUserAPI();
            // The partner's key is the one set on User/AgentControlPanel (AgentUserAPI of the member); the stored
            // AppKey is decrypted with Helper.DecryptDES before it becomes the HMAC key.
            DataRowCollection drc = bmb.GetList("MemberId as " + BLL.Member_Attr._Id + "," + BLL.Member_Attr._AppKey + "", -1, "MemberId=" + ToObj.GetInt32(cid, 0), "").Tables[0].Rows;
            if (drc.Count <= 0)
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.合作者Id不正确.ToString();
                Fast.ShowMsg(ret);
                return false;
            }
            if (string.IsNullOrEmpty(drc[0][BLL.Member_Attr._AppKey].ToString()))
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.AppKey未设置.ToString();
                Fast.ShowMsg(ret);
                return false;
            }
            // The comparison is exact and case-sensitive, so the client must send the uppercase
            // hex form.
            if (Sign != GetSign(Helper.DecryptDES(drc[0][BLL.Member_Attr._AppKey].ToString())))
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.签名错误.ToString();
                Fast.ShowMsg(ret);
                return false;
            }
            // OpenId is set only after every check; handlers use it to limit data to this partner.
            OpenId = (int)drc[0][BLL.Member_Attr._Id];
            return true;
        }
    }
}

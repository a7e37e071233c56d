using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;

namespace Web.API.Pay.Tenpay.ForthWith
{
    /// <summary>
    /// 财付通帐号与回调地址
    /// </summary>
    public class TenpayUtil
    {
        public string tenpay_key;
        public string bargainor_id;
        public string tenpay_return;
        public string tenpay_notify;

        public TenpayUtil()
        {
            Model.APISetting account = PayAccount.Get(CommonLib.API.Pay_APIType.财付通);
            bargainor_id = account.APIUser;
            tenpay_key = PayAccount.Key(account);
            string site = "http://" + HttpContext.Current.Request.Url.Authority + "/Common/CallBack/Tenpay/ForthWith/";
            tenpay_return = site + "payReturnUrl.aspx";
            tenpay_notify = site + "payNotifyUrl.aspx";
        }

        public static string BuildRandomStr(int length)
        {
            return CommonLib.Helper.RandNum(length);
        }
    }

    /// <summary>
    /// 参数及其签名:按参数名排序的 名=值&amp; 串加上 key=密钥 的MD5(大写),空值和sign不参与
    /// </summary>
    public class TenpayParameters
    {
        protected SortedDictionary<string, string> parameters = new SortedDictionary<string, string>(StringComparer.Ordinal);
        protected string key = "";

        public void setKey(string key)
        {
            this.key = key ?? "";
        }

        public string getParameter(string name)
        {
            string value;
            return parameters.TryGetValue(name, out value) ? value : "";
        }

        public void setParameter(string name, string value)
        {
            parameters[name] = value ?? "";
        }

        protected string CreateSign()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> p in parameters)
            {
                if (p.Value != "" && p.Key.ToLower() != "sign")
                    sb.Append(p.Key + "=" + p.Value + "&");
            }
            return MD5Util.GetMD5(sb.Append("key=" + key).ToString(), "utf-8");
        }

        public bool isTenpaySign()
        {
            return getParameter("sign").ToUpper() == CreateSign();
        }
    }

    public class RequestHandler : TenpayParameters
    {
        private string gateUrl = "";

        public RequestHandler(HttpContext context)
        {
        }

        public void init()
        {
            parameters.Clear();
        }

        public void setGateUrl(string url)
        {
            gateUrl = url;
        }

        /// <summary>
        /// 网关地址加上参数和签名
        /// </summary>
        public string getRequestURL()
        {
            string sign = CreateSign();
            StringBuilder sb = new StringBuilder(gateUrl + "?");
            foreach (KeyValuePair<string, string> p in parameters)
            {
                if (p.Value != "" && p.Key != "sign")
                    sb.Append(p.Key + "=" + HttpUtility.UrlEncode(p.Value) + "&");
            }
            return sb.Append("sign=" + sign).ToString();
        }
    }

    /// <summary>
    /// 财付通回调(地址栏和表单)中的参数
    /// </summary>
    public class ResponseHandler : TenpayParameters
    {
        public ResponseHandler(HttpContext context)
        {
            foreach (string name in context.Request.QueryString)
                if (name != null) setParameter(name, context.Request.QueryString[name]);
            foreach (string name in context.Request.Form)
                if (name != null) setParameter(name, context.Request.Form[name]);
        }
    }

    /// <summary>
    /// 后台请求返回的XML(&lt;root&gt;&lt;名&gt;值&lt;/名&gt;...)中的参数
    /// </summary>
    public class ClientResponseHandler : TenpayParameters
    {
        public void setContent(string content)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(content);
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                    setParameter(node.Name, node.InnerText);
            }
        }
    }

    public class TenpayHttpClient
    {
        private string reqContent = "";
        private string resContent = "";
        private string errInfo = "";
        private int timeOut = 60;
        private int responseCode;

        public void setTimeOut(int seconds)
        {
            timeOut = seconds;
        }

        public void setReqContent(string url)
        {
            reqContent = url;
        }

        public string getResContent()
        {
            return resContent;
        }

        public string getErrInfo()
        {
            return errInfo;
        }

        public int getResponseCode()
        {
            return responseCode;
        }

        /// <summary>
        /// GET请求reqContent,成功时返回内容在getResContent
        /// </summary>
        public bool call()
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(reqContent);
                request.Timeout = timeOut * 1000;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    responseCode = (int)response.StatusCode;
                    resContent = reader.ReadToEnd();
                    return true;
                }
            }
            catch (Exception ex)
            {
                errInfo = ex.Message;
                return false;
            }
        }
    }
}

/*
 * Answers a domain availability query. It reads a domain name and a comma-separated list of
 * extensions from the request parameters and passes them to the zgsj implementation of
 * API.Domain.Sender. It then turns the name/value collection that comes back into a list of
 * dictionaries, one per entry, each holding DomainExten, DomainName and a Y/N Free flag. An empty
 * name or an empty extension list sets ret to a failure with an APIError text, and that is sent
 * through Fast.ShowMsg.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using CommonLib;
using Web.Lib;

namespace Web.OpenAPI.Domain
{
    public class Check : Common, IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            string DomainName = Pars[PostKey.DomainName];
            if (string.IsNullOrEmpty(DomainName))
            {

                ret.ReturnState = false;
                ret.BackInfo = APIError.查询域名名字不能为空.ToString();
                Fast.ShowMsg(Newtonsoft.Json.JsonConvert.SerializeObject(ret));
            }

            string DomailTailList = Pars[PostKey.DomainExten];
            if (string.IsNullOrEmpty(DomailTailList))
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.查询域名后缀至少一个.ToString();
                Fast.ShowMsg(ret);

            }



            API.Domain.Sender ApiD = new API.Domain.zgsj();
            // string.Split keeps empty entries, so "com,,net" sends an empty extension to check as
            // well.
            System.Collections.Specialized.NameValueCollection result=ApiD.check(DomailTailList.Split(','),DomainName);
            List<Dictionary<string,string>> retList=new List<Dictionary<string,string>>();
            // Enumerating a NameValueCollection yields its keys, and each key is looked up again
            // below for its value.
            foreach (string key in result)
            {

                Dictionary<string, string> retdic = new Dictionary<string, string>();
                retdic.Add("DomainExten", key.Replace("nameplatform", "").Replace("nameplatform", ""));
                retdic.Add("DomainName", key.Replace(retdic["DomainExten"], ""));
                // bool.Parse accepts only "True" or "False" (case and surrounding whitespace
                // ignored) and throws on any other value.
                retdic.Add("Free", bool.Parse(result[key]) ? "Y" : "N");

                retList.Add(retdic);
            }
            ret.ReturnState = true;
            ret.BackInfo = retList;
            Fast.ShowMsg(ret);
        }

        /// <summary>
        /// Returning false means ASP.NET creates a new handler instance for each request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}

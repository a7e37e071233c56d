/*
 * Static helpers for the web layer: mail and site messages, HMAC request signatures, character
 * stripping, HTTP error pages, file uploads, client IP lookup, enum-to-markup conversion and
 * paging links. The pricing core is GetBuyPrice. It loads the member's base product price and, for
 * products flagged Diy, adds component prices scaled by the DiyPar counts before applying the
 * purchase term. CheckBuyMoney and TakeOffMoney repeat that calculation at each level up the
 * AgentUserId chain, checking or debiting every level's balance through ChangeUserMoney, which
 * writes a MoneyLog row before saving. Renewals take the parallel path GetUpdatePrice, then
 * CheckUpdateMoney or TakeOffUpdateMoney. Most methods read HttpContext.Current, and several end
 * the response, so they only work inside a request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Data;
using Newtonsoft.Json;
using CommonLib;
using System.IO;
using System.Net;
using System.Collections.Specialized;

namespace Web.Lib
{
    /// <summary>
    /// Holds only static members and two string constants, so there is no instance state; each
    /// method creates its own BLL objects, and calls share nothing but the database and the current
    /// HTTP context.
    /// </summary>
    public class Fast
    {
        /// <summary>
        /// 发送邮件
        /// </summary>
        public static void SendMail(DataRowCollection Setting, string MailTitle, string MailContent, string Mail)
        {
            // Only the first row of the settings collection is read. The cast throws if OpenMail
            // holds DBNull or a non-boolean value, and when the flag is false nothing is sent and
            // nothing is reported to the caller.
            if ((bool)Setting[0]["OpenMail"])
            {
                // The SMTP password is kept DES-encrypted in the settings row and is decrypted
                // just before the call. Arguments go in the order title, body, recipient, SMTP
                // user name, password, sender address, server.
                CommonLib.MailHelper.SendMail(MailTitle, MailContent, Mail, Setting[0]["SmtpUserName"].ToString(), CommonLib.Helper.DecryptDES(Setting[0]["SmtpPass"].ToString()), Setting[0]["SmtpSender"].ToString(), Setting[0]["SmtpServer"].ToString());
            }
        }

        /// <summary>
        /// Stores an in-site message for one member, marked unread and stamped with the current
        /// server time; nothing is returned, so the caller gets no id for the new row.
        /// </summary>
        public static void SendMsgToMember(int MemberId, string MsgTitle, string MsgContent)
        {
            BLL.Message bll = new BLL.Message();
            Model.Message model=new Model.Message();
            model.AddTime=DateTime.Now;
            model.IsRead=false;
            model.MemberId=MemberId;
            model.MsgContent=MsgContent;
            model.MsgTitle=MsgTitle;
            // Every message created here carries sender id 0, whatever the caller.
            model.SenderId=0;
            bll.Add(model);
        }

        /// <summary>
        /// 得到用户下级ID串
        /// </summary>
        public static string GetUserChildIds(int AgentUserId)
        {
            // The list is seeded with the starting id itself, so the result always contains the
            // root even when it has no children, and the trailing comma is removed at the end.
            string ChildIds = AgentUserId + ",";
            BLL.Member bll = new BLL.Member();
            // One query per visited member: the tree is walked depth-first, each child found
            // through its AgentUserId pointing at the current id. Example: 5 has children 7 and 9,
            // and 9 has child 12. The call for 7 returns "7" and the call for 9 returns "9,12", so
            // the root builds "5,7,9,12,", which trims to "5,7,9,12".
            List<Model.Member> LChild = bll.GetModelList("AgentUserId=" + AgentUserId + "");
            foreach (Model.Member m in LChild)
            {
                string child1 = GetUserChildIds(m.id);
                ChildIds += child1 + ",";
            }
            return ChildIds.Trim(',');
        }

        /// <summary>
        /// 得到签名
        /// </summary>
        /// <param name="Pars">参数</param>
        public static string GetSign(NameValueCollection Pars)
        {
            string key = "SIGN_KEY_PLACEHOLDER";
            byte[] byteKey = System.Text.Encoding.UTF8.GetBytes(key);
            List<string> LPars = new List<string>();
            // Enumerating a NameValueCollection yields its keys. The "sign" key is skipped
            // case-insensitively so an incoming signature is not hashed into itself. Each entry is
            // the name glued directly to its value with no separator, and a key with several
            // values contributes them comma-joined, as the collection's indexer returns them.
            foreach (string Par in Pars)
            {
                if (Par.ToLower() != "sign")
                {
                    LPars.Add(Par + Pars[Par]);
                }
            }
            // Sorting the name+value strings makes the result independent of parameter order, but
            // it uses the default culture-aware comparison, so the side that checks the signature
            // has to sort the same way. Example: {b=2, a=1, sign=X} gives ["b2","a1"], sorted to
            // ["a1","b2"], joined to "a1b2".
            LPars.Sort();
            string SignStr = "";
            foreach (string Par in LPars)
            {
                SignStr += Par;
            }
            // HMAC-SHA1 over the UTF-8 bytes of the joined string, keyed by the UTF-8 bytes of the
            // fixed key above.
            HMACSHA1 hmac = new HMACSHA1(byteKey);
            hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(SignStr));
            byte[] hashMessage = hmac.Hash;
            // BitConverter renders the 20-byte hash as dash-separated hex pairs; removing the
            // dashes leaves 40 uppercase hex characters.
            string str = System.BitConverter.ToString(hashMessage).Replace("-", string.Empty).ToUpper();
            return str;
        }

        /// <summary>
        /// Removes a fixed set of punctuation and markup characters rather than escaping them.
        /// Example: "a,b(c)&lt;d&gt;" becomes "abcd". Null or empty input returns "", so callers
        /// never get null back.
        /// </summary>
        public static string reSetStr(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                str = "";
                return str;
            }
            str = str.Replace(",", "");
            // The full-width comma is removed as well as the ASCII one.
            str = str.Replace("，", "");
            str = str.Replace("#", "");
            str = str.Replace("%", "");
            str = str.Replace("$", "");
            str = str.Replace("^", "");
            str = str.Replace("*", "");
            str = str.Replace("(", "");
            str = str.Replace(")", "");
            str = str.Replace("{", "");
            str = str.Replace("}", "");
            str = str.Replace("\\", "");
            str = str.Replace("/", "");
            str = str.Replace("\"", "");
            str = str.Replace(";", "");
            str = str.Replace("'", "");
            str = str.Replace("<", "");
            str = str.Replace(">", "");
            str = str.Replace("&", "");
            return str;
        }

        /// <summary>
        /// 显示HTTP错误信息
        /// </summary>
        /// <param name="ErrCode">错误代码</param>
        public static void ShowHttpError(int ErrCode)
        {
            string Head = "";
            string State = "";
            // Only 400, 404 and 500 fill in a body text and status description; any other code is
            // still sent as the status, but with an empty body and an empty description.
            switch (ErrCode)
            {
                case 400:
                    Head = "服务器解析请求失败。";
                    State = "Bad Request(Invalid Hostname)";
                    break;
                case 404:
                    Head = "您正在尝试访问的页面不存在。";
                    State = "Bad Request";
                    break;
                case 500:
                    Head = "服务器错误,您的请求未能成功完成。";
                    State = "Internal Server Error";
                    break;
            }

            // The body text is written first, then the encoding, content type and status are set
            // before the response is ended.
            HttpContext.Current.Response.Write(Head);
            HttpContext.Current.Response.HeaderEncoding = Encoding.UTF8;

            HttpContext.Current.Response.ContentType = "text/html";

            HttpContext.Current.Response.StatusDescription = State;
            HttpContext.Current.Response.StatusCode = ErrCode;
            // Response.End stops the request by throwing ThreadAbortException, so nothing after a
            // ShowHttpError call in the caller runs; GetLoginUser depends on this.
            HttpContext.Current.Response.End();
        }

        /// <summary>
        /// 文件上传
        /// </summary>
        /// <param name="SaveUrlPath">保存目录的相对路径</param>
        /// <param name="SaveName">保存的文件名</param>
        /// <param name="MimeName">允许的文件类型</param>
        /// <param name="FileSize">最大尺寸KB</param>
        /// <returns>文件相对路径集合</returns>
        public static List<string> UploadFile(string SaveUrlPath, string SaveName, string MimeName, long FileSize)
        {
            // The list holds one entry per posted file slot, in posted order, with "" for an empty
            // file input, so positions in the result line up with the form's file inputs.
            List<string> LFilePath = new List<string>();
            HttpFileCollection hfc = HttpContext.Current.Request.Files;
            if (hfc.Count > 0)
            {
                for (int i = 0; i < hfc.Count; i++)
                {
                    if (!string.IsNullOrEmpty(hfc[i].FileName))
                    {
                        // When MimeName is given, the browser-reported content type must contain
                        // "mime/" and the extension-based mapping must start with it; both checks
                        // are case-insensitive. Example: MimeName "image" accepts a.png posted as
                        // image/png, but rejects a.txt posted as image/png because its mapping is
                        // text/plain.
                        if (!string.IsNullOrEmpty(MimeName) && (!hfc[i].ContentType.ToLower().Contains((MimeName + "/").ToLower()) || !MimeMapping.GetMimeMapping(hfc[i].FileName).ToLower().StartsWith((MimeName + "/").ToLower())))
                        {
                            // ShowMsg redirects and ends the response, so a rejected file stops
                            // the whole upload; files saved earlier in this loop stay on disk.
                            ShowMsg("error", "文件类型不支持！", "");
                        }
                        // FileSize is in kilobytes: 200 allows up to 204800 bytes. Zero or a
                        // negative value turns the size check off.
                        if (FileSize > 0 && hfc[i].ContentLength > FileSize * 1024)
                        {
                            ShowMsg("error", "上传文件的大小不能超过" + FileSize + "，上传文件不成功！", "");
                        }
                        // The target directory is resolved against the site root and created on
                        // first use.
                        string SavePath = HttpContext.Current.Server.MapPath(SaveUrlPath);
                        if (!Directory.Exists(SavePath))
                        {
                            Directory.CreateDirectory(SavePath);
                        }
                        // Files are named SaveName, underscore, slot index, then the original
                        // extension with its case kept. Example: SaveName "logo", slot 1, "a.PNG"
                        // gives "logo_1.PNG". Repeated uploads with the same SaveName therefore
                        // reuse the same names.
                        string Filename = SaveName + "_" + i + Path.GetExtension(hfc[i].FileName);
                        //文件物理保存
                        string FileVirtual = SavePath.TrimEnd('\\').TrimEnd('/') + "\\" + Filename;
                        //文件相对路径保存
                        string FileNew = SaveUrlPath.TrimEnd('\\').TrimEnd('/') + "/" + Filename;
                        // The file is written to the physical path, but the returned entry is the
                        // forward-slash path built from SaveUrlPath, for use in pages and links.
                        hfc[i].SaveAs(FileVirtual);
                        LFilePath.Add(FileNew);
                    }
                    else
                    {
                        LFilePath.Add("");
                    }
                }
            }
            return LFilePath;
        }

        /// <summary>
        /// 获取服务版本 
        /// </summary>
        public static string GetServerScriptMaps(int ServerId, string DbScriptMaps, ref CommonLib.Enums.DotNetEdition dne)
        {
            // Empty input returns "" and leaves dne as the caller passed it.
            if (string.IsNullOrEmpty(DbScriptMaps))
            {
                return "";
            }
            // Each comma-separated extension is wrapped in single quotes with embedded quotes
            // doubled, for the IN list. Example: ".aspx,.php" becomes "'.aspx','.php'".
            var array = DbScriptMaps.Split(',');
            var ss = "";
            foreach (var val in array)
            {
                ss += "'" + val.Replace("'", "''") + "',";
            }
            ss = ss.TrimEnd(',');
            BLL.ScriptMaps bll = new BLL.ScriptMaps();
            List<Model.ScriptMaps> ls = bll.GetModelList("ServerId=" + ServerId + " and Extension in(" + ss + ")");
            if (ls.Count <= 0)
            {
                return "";
            }
            else
            {
                // Once any row is found, dne is reset to ASP20; a .aspx row then overwrites it, so
                // ASP20 is what callers see when no .aspx mapping exists.
                dne = CommonLib.Enums.DotNetEdition.ASP20;
                string ss2 = "";
                foreach (Model.ScriptMaps obj in ls)
                {
                    if (obj.Extension.ToLower() == ".aspx")
                    {
                        var Flags = obj.DotNetEdition.Split(',');
                        // DotNetEdition is a comma-separated list, and only its last element is
                        // parsed, as an enum name or number. Enum.Parse throws on a value that is
                        // neither, which aborts the whole call.
                        dne = ((CommonLib.Enums.DotNetEdition)Enum.Parse(typeof(CommonLib.Enums.DotNetEdition), Flags[Flags.Length - 1]));
                        // A .aspx row becomes ".aspx=" plus the numeric edition, not the processor
                        // details.
                        ss2 += ".aspx=" + ((int)dne) + "|";
                    }
                    else
                    {
                        // Other extensions become extension, processor, flags and verbs joined by
                        // commas. Entries are joined by "|" in query order, for example
                        // ".aspx=2|.ext,processor,flags,verbs".
                        ss2 += obj.Extension + "," + obj.ScriptProcessor + "," + obj.Flags + "," + obj.IncludedVerbs + "|";
                    }
                }
                ss2 = ss2.Trim('|');
                return ss2;
            }
        }

        public static string GetUserIP()
        {
            string userIP = "";
            // When the forwarded-for header is present it is returned as is, which can be a
            // comma-separated chain of addresses; otherwise the direct connection address is used.
            // GetRealIP is the variant that picks one address out of such a chain.
            if (System.Web.HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"] == null)
            {
                userIP = System.Web.HttpContext.Current.Request.UserHostAddress;
            }
            else
            {
                userIP = System.Web.HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            }
            return userIP;
        }

        /// <summary>
        /// 获取当前请求路径所在的目录
        /// </summary>
        public static string GetUrlFloder()
        {
            string url = System.Web.HttpContext.Current.Request.Path;
            string[] Urlstr = url.Split('/');
            // Removes every occurrence of the last path segment's text, which normally leaves the
            // directory with its trailing slash. Example: "/a/b/page.aspx" gives "/a/b/". A path
            // ending in "/" has an empty last segment, and String.Replace throws ArgumentException
            // on an empty search string.
            string realUrl = url.Replace(Urlstr[Urlstr.Length - 1], "");
            return realUrl;
        }

        /// <summary>
        /// 得到登录用户名
        /// </summary>
        public static string GetLoginUser(string CookieName, string FailPageUrl)
        {
            // The login state is just the user name stored in the named cookie.
            string MUserName = CookiesHelper.GetCookiesValue(CookieName);
            if (string.IsNullOrEmpty(MUserName))
            {
                // An empty FailPageUrl sends a 404 instead of a message page. Both branches end
                // the response, so the return below is reached only with a non-empty name.
                if (FailPageUrl != "")
                {
                    ShowMsg("ok", "未登录，请重新登录!", FailPageUrl);
                }
                else
                {
                    ShowHttpError(404);
                }
            }
            return MUserName;
        }

        /// <summary>
        /// 日志记录
        /// </summary>
        public static void WriteEven(string EvenInfo, CommonLib.Enums.EvenType et)
        {
            Model.EvenLog me = new Model.EvenLog();
            me.EvenInfo = EvenInfo;
            // The event type's integer value is stored in the RoleType column; no timestamp is set
            // here.
            me.RoleType = (int)et;
            BLL.EvenLog bll = new BLL.EvenLog();
            bll.Add(me);
        }

        /// <summary>
        /// 获购买的价格
        /// </summary>
        public static Model.ProductPrice GetBuyPrice(int ProductId, int UserId, int BuyTime, int[] DiyPar, int PlaceId)
        {
            // Returns an empty ProductPrice, with default field values, when either the product or
            // the member is missing, so callers get zero prices rather than null.
            BLL.Product bll = new BLL.Product();
            Model.Product m = bll.GetModel(ProductId);
            BLL.Member bllMem = new BLL.Member();
            Model.Member memM = bllMem.GetModel(UserId);
            Model.ProductPrice realPrice = new Model.ProductPrice();
            BLL.ProductPrice bllProPrice = new BLL.ProductPrice();
            if (m != null && memM != null)
            {
                BLL.ProductPrice bllProductPrice = new BLL.ProductPrice();
                // The base price is specific to the member's agent, grade, the product and the
                // place. Only the first matching row is used; with none, realPrice stays a new
                // object with default fields.
                List<Model.ProductPrice> lProPrice = bllProductPrice.GetModelList("ArtType=" + ((int)ArtType.ProductPrice) + " and PriceId=" + ProductId + " and AgentUserId =" + memM.AgentUserId + " and PriceType=" + ((int)PriceType.产品) + " and UserGrade=" + memM.UserGrade + " and PlaceId=" + PlaceId);
                realPrice = new Model.ProductPrice();
                if (lProPrice.Count > 0)
                {
                    realPrice = lProPrice[0];
                }
                #region 产品类型
                // ClassType is stored as an int and converted to the enum through its string form.
                // Enum.Parse accepts numbers with no named member, and those fall to the default
                // branch, which adds nothing.
                switch ((CommonLib.Enums.ClassType)Enum.Parse(typeof(CommonLib.Enums.ClassType), "" + m.ClassType))
                {
                    #region VPS
                    case CommonLib.Enums.ClassType.VPS:
                        Model.IDC_VPS MVPS = new BLL.IDC_VPS().GetModel(m.TempId);
                        if (MVPS != null)
                        {
                            List<Model.ProductPrice> LRef = new List<Model.ProductPrice>();
                            // Only products whose template is flagged Diy get component prices
                            // added; for the rest the base price passes straight to the term
                            // calculation at the end.
                            if (MVPS.Diy)
                            {
                                // Place-level rows are keyed by PlaceId. For VPS, DiyPar slot 0 is
                                // the IP count, 1 bandwidth and 2 flow; slots 3 to 5 come from the
                                // VPS rows below. The array must reach every slot whose row type
                                // exists, or indexing throws.
                                List<Model.ProductPrice> LPlacePrice = bllProPrice.GetModelList("PriceId=" + PlaceId + " and AgentUserId=" + memM.AgentUserId + " and PriceType=" + ((int)PriceType.机房) + " and UserGrade=" + memM.UserGrade + "");//机房价格
                                foreach (Model.ProductPrice m1 in LPlacePrice)
                                {
                                    if (m1.ArtType == (int)ArtType.IPPrice)
                                    {
                                        // Each matching component row is passed to CountModel with
                                        // its DiyPar count and mode "1", and the result is
                                        // collected for the final sum.
                                        LRef.Add(bllProPrice.CountModel(m1, DiyPar[0], "1"));
                                    }
                                    else if (m1.ArtType == (int)ArtType.BWPrice)
                                    {
                                        LRef.Add(bllProPrice.CountModel(m1, DiyPar[1], "1"));
                                    }
                                    else if (m1.ArtType == (int)ArtType.FlowPrice)
                                    {
                                        LRef.Add(bllProPrice.CountModel(m1, DiyPar[2], "1"));
                                    }
                                }
                                // VPS template rows are keyed by the product's TempId rather than
                                // the place: DDR uses slot 3, SATA slot 4 and CPU slot 5.
                                List<Model.ProductPrice> L = bllProPrice.GetModelList("PriceId=" + m.TempId + " and AgentUserId=" + memM.AgentUserId + " and PriceType=" + ((int)PriceType.VPS) + " and UserGrade=" + memM.UserGrade + "");
                                foreach (Model.ProductPrice m1 in L)
                                {
                                    if (m1.ArtType == (int)ArtType.VPSDDRPrice)
                                    {
                                        LRef.Add(bllProPrice.CountModel(m1, DiyPar[3], "1"));
                                    }
                                    else if (m1.ArtType == (int)ArtType.VPSSATAPrice)
                                    {
                                        LRef.Add(bllProPrice.CountModel(m1, DiyPar[4], "1"));
                                    }
                                    else if (m1.ArtType == (int)ArtType.VPSCPUPrice)
                                    {
                                        LRef.Add(bllProPrice.CountModel(m1, DiyPar[5], "1"));
                                    }
                                }
                                // The base price joins the component list before SumModel combines
                                // them; realPrice is also passed as SumModel's second argument.
                                LRef.Add(realPrice);
                                realPrice = bllProPrice.SumModel(LRef, realPrice);
                            }
                        }
                        break;
                    #endregion
                    #region TTS
                    case CommonLib.Enums.ClassType.TTS:
                        Model.IDC_TTS MTTS = new BLL.IDC_TTS().GetModel(m.TempId);
                        if (MTTS != null)
                        {
                            List<Model.ProductPrice> LRef = new List<Model.ProductPrice>();
                            if (MTTS.Diy)
                            {
                                // TTS uses only the three place-level components (IP, bandwidth,
                                // flow in slots 0 to 2) and has no template-specific rows.
                                List<Model.ProductPrice> LPlacePrice = bllProPrice.GetModelList("PriceId=" + PlaceId + " and AgentUserId=" + memM.AgentUserId + " and PriceType=" + ((int)PriceType.机房) + " and UserGrade=" + memM.UserGrade + "");//机房价格
                                foreach (Model.ProductPrice m1 in LPlacePrice)
                                {
                                    if (m1.ArtType == (int)ArtType.IPPrice)
                                    {
                                        LRef.Add(bllProPrice.CountModel(m1, DiyPar[0], "1"));
                                    }
                                    else if (m1.ArtType == (int)ArtType.BWPrice)
                                    {
                                        LRef.Add(bllProPrice.CountModel(m1, DiyPar[1], "1"));
                                    }
                                    else if (m1.ArtType == (int)ArtType.FlowPrice)
                                    {
                                        LRef.Add(bllProPrice.CountModel(m1, DiyPar[2], "1"));
                                    }
                                }
                                LRef.Add(realPrice);
                                realPrice = bllProPrice.SumModel(LRef, realPrice);
                            }
                        }
                        break;
                    #endregion
                    #region 租用
                    case CommonLib.Enums.ClassType.Rent:
                        Model.IDC_Rent MRent = new BLL.IDC_Rent().GetModel(m.TempId);
                        if (MRent != null)
                        {
                            List<Model.ProductPrice> LRef = new List<Model.ProductPrice>();
                            if (MRent.Diy)
                            {
                                // Rent is priced like TTS: place-level IP, bandwidth and flow
                                // only.
                                List<Model.ProductPrice> LPlacePrice = bllProPrice.GetModelList("PriceId=" + PlaceId + " and AgentUserId=" + memM.AgentUserId + " and PriceType=" + ((int)PriceType.机房) + " and UserGrade=" + memM.UserGrade + "");//机房价格
                                foreach (Model.ProductPrice m1 in LPlacePrice)
                                {
                                    if (m1.ArtType == (int)ArtType.IPPrice)
                                    {
                                        LRef.Add(bllProPrice.CountModel(m1, DiyPar[0], "1"));
                                    }
                                    else if (m1.ArtType == (int)ArtType.BWPrice)
                                    {
                                        LRef.Add(bllProPrice.CountModel(m1, DiyPar[1], "1"));
                                    }
                                    else if (m1.ArtType == (int)ArtType.FlowPrice)
                                    {
                                        LRef.Add(bllProPrice.CountModel(m1, DiyPar[2], "1"));
                                    }
                                }
                                LRef.Add(realPrice);
                                realPrice = bllProPrice.SumModel(LRef, realPrice);
                            }
                        }
                        break;
                    #endregion
                    #region MySql
                    case CommonLib.Enums.ClassType.MySql:
                        Model.MySqlTemp MMysql = new BLL.MySqlTemp().GetModel(m.TempId);
                        if (MMysql != null)
                        {
                            List<Model.ProductPrice> LRef = new List<Model.ProductPrice>();
                            if (MMysql.Diy)
                            {
                                // MySql reads server-type rows keyed by the product's TempId, and
                                // only the HostSpacePrice row counts, using slot 0.
                                List<Model.ProductPrice> LPlacePrice = bllProPrice.GetModelList("PriceId=" + m.TempId + " and AgentUserId=" + memM.AgentUserId + " and PriceType=" + ((int)PriceType.服务器) + " and UserGrade=" + memM.UserGrade + "");
                                foreach (Model.ProductPrice m1 in LPlacePrice)
                                {
                                    if (m1.ArtType == (int)ArtType.HostSpacePrice)
                                    {
                                        LRef.Add(bllProPrice.CountModel(m1, DiyPar[0], "1"));
                                    }
                                }

                                LRef.Add(realPrice);
                                realPrice = bllProPrice.SumModel(LRef, realPrice);
                            }
                        }
                        break;
                    #endregion
                    #region SqlServer
                    case CommonLib.Enums.ClassType.SqlServer:
                        Model.SqlTemp MSql = new BLL.SqlTemp().GetModel(m.TempId);
                        if (MSql != null)
                        {
                            List<Model.ProductPrice> LRef = new List<Model.ProductPrice>();
                            if (MSql.Diy)
                            {
                                List<Model.ProductPrice> LPlacePrice = bllProPrice.GetModelList("PriceId=" + m.TempId + " and AgentUserId=" + memM.AgentUserId + " and PriceType=" + ((int)PriceType.服务器) + " and UserGrade=" + memM.UserGrade + "");
                                foreach (Model.ProductPrice m1 in LPlacePrice)
                                {
                                    if (m1.ArtType == (int)ArtType.HostSpacePrice)
                                    {
                                        // The same HostSpacePrice row is counted twice, once with
                                        // slot 0 and once with slot 1, so SqlServer needs two
                                        // entries in DiyPar.
                                        LRef.Add(bllProPrice.CountModel(m1, DiyPar[0], "1"));
                                        LRef.Add(bllProPrice.CountModel(m1, DiyPar[1], "1"));
                                    }
                                }

                                LRef.Add(realPrice);
                                realPrice = bllProPrice.SumModel(LRef, realPrice);
                            }
                        }
                        break;
                    #endregion
                    #region 邮局
                    case CommonLib.Enums.ClassType.Mail:
                        Model.MailTemp MMail = new BLL.MailTemp().GetModel(m.TempId);
                        if (MMail != null)
                        {
                            List<Model.ProductPrice> LRef = new List<Model.ProductPrice>();
                            if (MMail.Diy)
                            {
                                List<Model.ProductPrice> LPlacePrice = bllProPrice.GetModelList("PriceId=" + m.TempId + " and AgentUserId=" + memM.AgentUserId + " and PriceType=" + ((int)PriceType.服务器) + " and UserGrade=" + memM.UserGrade + "");
                                foreach (Model.ProductPrice m1 in LPlacePrice)
                                {
                                    // Mail uses slot 0 for the mailbox count and slot 1 for space.
                                    if (m1.ArtType == (int)ArtType.MailNumPrice)
                                    {
                                        LRef.Add(bllProPrice.CountModel(m1, DiyPar[0], "1"));
                                    }
                                    else if (m1.ArtType == (int)ArtType.HostSpacePrice)
                                    {
                                        LRef.Add(bllProPrice.CountModel(m1, DiyPar[1], "1"));
                                    }
                                }

                                LRef.Add(realPrice);
                                realPrice = bllProPrice.SumModel(LRef, realPrice);
                            }
                        }
                        break;
                    #endregion
                    #region 虚拟主机
                    case CommonLib.Enums.ClassType.Host:
                        Model.HostTemp MHost = new BLL.HostTemp().GetModel(m.TempId);
                        if (MHost != null)
                        {
                            List<Model.ProductPrice> LRef = new List<Model.ProductPrice>();
                            if (MHost.Diy)
                            {
                                List<Model.ProductPrice> LPlacePrice = bllProPrice.GetModelList("PriceId=" + m.TempId + " and AgentUserId=" + memM.AgentUserId + " and PriceType=" + ((int)PriceType.服务器) + " and UserGrade=" + memM.UserGrade + "");
                                foreach (Model.ProductPrice m1 in LPlacePrice)
                                {
                                    if (m1.ArtType == (int)ArtType.HostIISPrice)
                                    {
                                        // For hosting, slot 0 is space, 1 IIS, 2 bandwidth, 3
                                        // virtual paths and 4 flow. The IIS and bandwidth rows go
                                        // through CountModel a second time with mode "g" and a
                                        // fixed 10 or 100.
                                        LRef.Add(bllProPrice.CountModel(bllProPrice.CountModel(m1, DiyPar[1], "1"), 10, "g"));
                                    }
                                    else if (m1.ArtType == (int)ArtType.HostSpacePrice)
                                    {
                                        LRef.Add(bllProPrice.CountModel(m1, DiyPar[0], "1"));
                                    }
                                    else if (m1.ArtType == (int)ArtType.HostvPathPrice)
                                    {
                                        LRef.Add(bllProPrice.CountModel(m1, DiyPar[3], "1"));
                                    }
                                    else if (m1.ArtType == (int)ArtType.HostBWPrice)
                                    {
                                        LRef.Add(bllProPrice.CountModel(bllProPrice.CountModel(m1, DiyPar[2], "1"), 100, "g"));
                                    }
                                    else if (m1.ArtType == (int)ArtType.HostFlowPrice)
                                    {
                                        LRef.Add(bllProPrice.CountModel(m1, DiyPar[4], "1"));
                                    }
                                }

                                LRef.Add(realPrice);
                                realPrice = bllProPrice.SumModel(LRef, realPrice);
                            }
                        }
                        break;
                    #endregion
                    default:
                        break;
                }
                #endregion 
                // The purchase term is applied last, to every product type, including non-Diy
                // products and the default branch.
                realPrice = bllProPrice.CountModel(realPrice, BuyTime, "1");
            }
            return realPrice;
        }

        /// <summary>
        /// 获购买的实际价格
        /// </summary>
        public static decimal GetBuyPayPrice(Model.ProductPrice prh, int BuyType)
        {
            // BuyType 1 to 4 picks the monthly, three-month, six-month or yearly field; any other
            // value returns 0. A null price object throws.
            decimal PayPrice = 0;
            switch (BuyType)
            {
                case 1:
                    PayPrice = prh.MonPrice;
                    break;
                case 2:
                    PayPrice = prh.ThPrice;
                    break;
                case 3:
                    PayPrice = prh.HfPrice;
                    break;
                case 4:
                    PayPrice = prh.YearPrice;
                    break;
            }
            return PayPrice;
        }

        /// <summary>
        /// 获购买的实际价格
        /// </summary>
        public static decimal GetBuyPrice(int ProductId, int UserId, int BuyTime, int[] DiyPar, int BuyType, int PlaceId)
        {
            decimal PayPrice = 0;
            // Same selection as GetBuyPayPrice, applied to a freshly computed price; a missing
            // product or member yields 0 because the price object then has default fields.
            Model.ProductPrice realPrice = GetBuyPrice(ProductId, UserId, BuyTime, DiyPar, PlaceId);
            switch (BuyType)
            {
                case 1:
                    PayPrice = realPrice.MonPrice;
                    break;
                case 2:
                    PayPrice = realPrice.ThPrice;
                    break;
                case 3:
                    PayPrice = realPrice.HfPrice;
                    break;
                case 4:
                    PayPrice = realPrice.YearPrice;
                    break;
            }
            return PayPrice;
        }

        /// <summary>
        /// 获续费的价格
        /// </summary>
        public static decimal GetUpdatePrice(Model.Order mo, Model.Member mm, int[] DiyPar)
        {
            BLL.Product bllPro = new BLL.Product();
            // The product is needed only by the VPS branch, which reads its TempId.
            Model.Product m = bllPro.GetModel(mo.ProductId);
            // Unlike GetBuyPrice, no base product price is loaded: the renewal is priced only from
            // the component rows matching the member's grade and agent, plus the conditions each
            // branch adds.
            string Strwhere = " UserGrade=" + mm.UserGrade + " and AgentUserId=" + mm.AgentUserId;//只获取会员的账户价格
            List<Model.ProductPrice> L = new List<Model.ProductPrice>();
            BLL.ProductPrice bllPP = new BLL.ProductPrice();
            List<Model.ProductPrice> LPlacePrice = new List<Model.ProductPrice>();
            #region 产品类型
            switch ((CommonLib.Enums.ClassType)Enum.Parse(typeof(CommonLib.Enums.ClassType), "" + mo.ClassType))
            {
                #region 服务器
                case CommonLib.Enums.ClassType.SqlServer:
                    Strwhere = Strwhere + " and PriceId=" + mo.PlaceId + " and PriceType=" + ((int)PriceType.服务器).ToString() + "";
                    LPlacePrice = bllPP.GetModelList(Strwhere);
                    foreach (Model.ProductPrice m1 in LPlacePrice)
                    {
                        if (m1.ArtType == (int)ArtType.HostSpacePrice)
                        {
                            L.Add(bllPP.CountModel(m1, DiyPar[0], "1"));
                            L.Add(bllPP.CountModel(m1, DiyPar[1], "1"));
                        }
                    }
                    break;
                #endregion
                #region MySql
                case CommonLib.Enums.ClassType.MySql:
                    Strwhere = Strwhere + " and PriceId=" + mo.PlaceId + " and PriceType=" + ((int)PriceType.服务器).ToString() + "";
                    LPlacePrice = bllPP.GetModelList(Strwhere);
                    foreach (Model.ProductPrice m1 in LPlacePrice)
                    {
                        if (m1.ArtType == (int)ArtType.HostSpacePrice)
                        {
                            L.Add(bllPP.CountModel(m1, DiyPar[0], "1"));
                        }
                    }
                    break;
                #endregion
                #region VPS
                case CommonLib.Enums.ClassType.VPS:
                    // Place rows keyed by the order's PlaceId and VPS rows keyed by the template
                    // are fetched in one query. The parentheses keep the OR inside the grade and
                    // agent conditions, giving "... and ((PriceId=p and PriceType=x) or (PriceId=t
                    // and PriceType=y))".
                    Strwhere = Strwhere + " and ((PriceId=" + mo.PlaceId + " and PriceType=" + ((int)PriceType.机房).ToString() + ")";
                    Strwhere = Strwhere + " or (PriceId=" + m.TempId + " and PriceType=" + ((int)PriceType.VPS).ToString() + "))";
                    LPlacePrice = bllPP.GetModelList(Strwhere);
                    foreach (Model.ProductPrice m1 in LPlacePrice)
                    {
                        if (m1.ArtType == (int)ArtType.IPPrice)
                        {
                            L.Add(bllPP.CountModel(m1, DiyPar[0], "1"));
                        }
                        else if (m1.ArtType == (int)ArtType.BWPrice)
                        {
                            L.Add(bllPP.CountModel(m1, DiyPar[1], "1"));
                        }
                        else if (m1.ArtType == (int)ArtType.FlowPrice)
                        {
                            L.Add(bllPP.CountModel(m1, DiyPar[2], "1"));
                        }
                        else if (m1.ArtType == (int)ArtType.VPSDDRPrice)
                        {
                            L.Add(bllPP.CountModel(m1, DiyPar[3], "1"));
                        }
                        else if (m1.ArtType == (int)ArtType.VPSSATAPrice)
                        {
                            L.Add(bllPP.CountModel(m1, DiyPar[4], "1"));
                        }
                        else if (m1.ArtType == (int)ArtType.VPSCPUPrice)
                        {
                            L.Add(bllPP.CountModel(m1, DiyPar[5], "1"));
                        }
                    }
                    break;
                #endregion
                #region TTS
                case CommonLib.Enums.ClassType.TTS:
                    Strwhere = Strwhere + " and PriceId=" + mo.PlaceId + " and PriceType=" + ((int)PriceType.机房).ToString() + "";
                    LPlacePrice = bllPP.GetModelList(Strwhere);
                    foreach (Model.ProductPrice m1 in LPlacePrice)
                    {
                        if (m1.ArtType == (int)ArtType.IPPrice)
                        {
                            L.Add(bllPP.CountModel(m1, DiyPar[0], "1"));
                        }
                        else if (m1.ArtType == (int)ArtType.BWPrice)
                        {
                            L.Add(bllPP.CountModel(m1, DiyPar[1], "1"));
                        }
                        else if (m1.ArtType == (int)ArtType.FlowPrice)
                        {
                            L.Add(bllPP.CountModel(m1, DiyPar[2], "1"));
                        }
                    }
                    break;
                #endregion
                #region 租用机
                case CommonLib.Enums.ClassType.Rent:
                    Strwhere = Strwhere + " and PriceId=" + mo.PlaceId + " and PriceType=" + ((int)PriceType.机房).ToString() + "";
                    LPlacePrice = bllPP.GetModelList(Strwhere);
                    foreach (Model.ProductPrice m1 in LPlacePrice)
                    {
                        if (m1.ArtType == (int)ArtType.IPPrice)
                        {
                            L.Add(bllPP.CountModel(m1, DiyPar[0], "1"));
                        }
                        else if (m1.ArtType == (int)ArtType.BWPrice)
                        {
                            L.Add(bllPP.CountModel(m1, DiyPar[1], "1"));
                        }
                        else if (m1.ArtType == (int)ArtType.FlowPrice)
                        {
                            L.Add(bllPP.CountModel(m1, DiyPar[2], "1"));
                        }
                    }
                    break;
                #endregion
                #region 邮局
                case CommonLib.Enums.ClassType.Mail:
                    Strwhere = Strwhere + " and PriceId=" + mo.PlaceId + " and PriceType=" + ((int)PriceType.服务器).ToString() + "";
                    LPlacePrice = bllPP.GetModelList(Strwhere);
                    foreach (Model.ProductPrice m1 in LPlacePrice)
                    {
                        if (m1.ArtType == (int)ArtType.MailNumPrice)
                        {
                            L.Add(bllPP.CountModel(m1, DiyPar[0], "1"));
                        }
                        else if (m1.ArtType == (int)ArtType.HostSpacePrice)
                        {
                            L.Add(bllPP.CountModel(m1, DiyPar[1], "1"));
                        }
                    }
                    break;
                #endregion
                #region 虚拟主机
                case CommonLib.Enums.ClassType.Host:
                    Strwhere = Strwhere + " and PriceId=" + mo.PlaceId + " and PriceType=" + ((int)PriceType.服务器).ToString() + "";
                    LPlacePrice = bllPP.GetModelList(Strwhere);
                    foreach (Model.ProductPrice m1 in LPlacePrice)
                    {
                        if (m1.ArtType == (int)ArtType.HostIISPrice)
                        {
                            // Hosting component rows are scaled the same way as in GetBuyPrice,
                            // including the extra mode "g" pass with 10 for IIS and 100 for
                            // bandwidth.
                            L.Add(bllPP.CountModel(bllPP.CountModel(m1, DiyPar[1], "1"), 10, "g"));
                        }
                        else if (m1.ArtType == (int)ArtType.HostSpacePrice)
                        {
                            L.Add(bllPP.CountModel(m1, DiyPar[0], "1"));
                        }
                        else if (m1.ArtType == (int)ArtType.HostvPathPrice)
                        {
                            L.Add(bllPP.CountModel(m1, DiyPar[3], "1"));
                        }
                        else if (m1.ArtType == (int)ArtType.HostBWPrice)
                        {
                            L.Add(bllPP.CountModel(bllPP.CountModel(m1, DiyPar[2], "1"), 100, "g"));
                        }
                        else if (m1.ArtType == (int)ArtType.HostFlowPrice)
                        {
                            L.Add(bllPP.CountModel(m1, DiyPar[4], "1"));
                        }
                    }
                    break;
                #endregion
                default:
                    break;
            }
            #endregion
            // Here SumModel is called with the component list alone, without a base price to merge
            // into.
            Model.ProductPrice realPrice = bllPP.SumModel(L);
            decimal dPrice = 0;
            // The daily rate comes from the longest period whose price is above -1, since each
            // later check overwrites the earlier one: yearly beats six-monthly, six-monthly beats
            // three-monthly, and so on. Example: MonPrice 30 and YearPrice 365 give 365/365 = 1
            // per day.
            if (realPrice.MonPrice > -1)
            {
                dPrice = realPrice.MonPrice / 30;
            }
            if (realPrice.ThPrice > -1)
            {
                dPrice = realPrice.ThPrice / 90;
            }
            if (realPrice.HfPrice > -1)
            {
                dPrice = realPrice.HfPrice / 182;
            }
            if (realPrice.YearPrice > -1)
            {
                dPrice = realPrice.YearPrice / 365;
            }
            DateTime dt = mo.EndDate;
            // TimeSpan.Days truncates, so 10.9 days left counts as 10. An EndDate in the past
            // gives negative days and a negative price, which the callers reject. Example: 1 per
            // day with 45 days left returns 45.0000.
            int iDays = (dt - DateTime.Now).Days;
            return Math.Round((dPrice * iDays), 4);
        }

        /// <summary>
        /// 扣取用户的续费金额
        /// </summary>
        public static CommonLib.ReturnModel TakeOffUpdateMoney(Model.Order mo, int UserId, int[] DiyPar)
        {
            CommonLib.ReturnModel RM = new CommonLib.ReturnModel();
            // A missing order returns a failed result whose BackInfo is a dot-separated message
            // key, like every BackInfo in this method.
            if (mo == null)
            {
                RM.ReturnState = false;
                RM.BackInfo = "transaction.order.notExists";
                return RM;
            }
            BLL.Member bllMem = new BLL.Member();
            Model.Member memM = bllMem.GetModel(UserId);
            if (memM == null)
            {
                RM.ReturnState = false;
                RM.BackInfo = "continueToPay.user.notExists";
                return RM;
            }
            // The price is computed for this member, from their grade and agent, so each level of
            // the agent chain is charged at its own rate as the recursion climbs.
            decimal UpdateP = GetUpdatePrice(mo, memM, DiyPar);
            if (UpdateP < 0)
            {
                RM.ReturnState = false;
                RM.BackInfo = "continueToPay.continueToPayAmount.notEnough";
                return RM;
            }
            // ChangeUserMoney returns false when the balance is below the amount, and then nothing
            // is debited at this level. The log text concatenates message keys with the order name
            // and serial number.
            if (!ChangeUserMoney(CommonLib.Enums.MoneyType.账户余额, UserId, -1 * UpdateP, "transaction.order.continue" + mo.OrderName + ",transaction.order.sn" + mo.SN + ","))
            {
                RM.ReturnState = false;
                RM.BackInfo = "transaction.pay.balanceAvailable.notEnough";
                return RM;
            }
            if (memM.AgentUserId != 0)
            {
                // The agent's renewal runs the same steps one level up. Its returned result is not
                // inspected, so the value returned here reflects only this member's debit.
                TakeOffUpdateMoney(mo, memM.AgentUserId, DiyPar);
            }
            RM.ReturnState = true;
            RM.BackInfo = "transaction.pay.success";
            return RM;
        }

        /// <summary>
        /// 检查续费金额是否足够
        /// </summary>
        public static CommonLib.ReturnModel CheckUpdateMoney(Model.Order mo, int UserId, int[] DiyPar)
        {
            // Starts with an empty path; each level appends its user name and price.
            return CheckUpdateMoney(mo, UserId, DiyPar, "");
        }

        public static CommonLib.ReturnModel CheckUpdateMoney(Model.Order mo, int UserId, int[] DiyPar, string UserPath)
        {
            CommonLib.ReturnModel RM = new CommonLib.ReturnModel(false, "");
            BLL.Member bllMem = new BLL.Member();
            Model.Member memM = bllMem.GetModel(UserId);
            decimal UpdateP = GetUpdatePrice(mo, memM, DiyPar);
            // Each level appends its name and price, so a two-level chain builds
            // "u1,transaction.payAmountsThen12.5,u2,transaction.payAmountsThen10," as the trail of
            // who owes what.
            UserPath += memM.UserName + ",transaction.payAmountsThen" + UpdateP + ",";
            if (UpdateP < 0)//续费金额小于0时 
            {
                RM.ReturnState = false;
                RM.BackInfo = UserPath + "transaction.pay.available.notEnough";
                return RM;
            }
            if (memM != null)
            {
                // The check compares against the balance only; nothing is debited here.
                if (memM.UserMoney < UpdateP)
                {
                    RM.ReturnState = false;
                    RM.BackInfo = UserPath + "transaction.pay.balanceAvailable.notEnough";
                    return RM;
                }
                RM.ReturnState = true;
                if (memM.AgentUserId != 0)
                {
                    // Only the agent's ReturnState is kept. Its BackInfo is dropped, and this
                    // level's trail becomes BackInfo below, so a failure further up shows only as
                    // a false state.
                    RM.ReturnState = RM.ReturnState & CheckUpdateMoney(mo, memM.AgentUserId, DiyPar, UserPath).ReturnState;
                }
            }
            RM.BackInfo = UserPath;
            return RM;
        }

        /// <summary>
        /// 检查购买金额是否足够
        /// </summary>
        public static bool CheckBuyMoney(int ProductId, int UserId, int BuyTime, int[] DiyPar, int BuyType, string UserPath, int PlaceId, ref string ErrMsg)
        {
            bool checkPass = false;
            // BuyType must be 1 to 4, matching the price fields GetBuyPayPrice selects.
            if (BuyType != 1 && BuyType != 2 && BuyType != 3 && BuyType != 4)
            {
                ErrMsg = "transaction.payType.notExists";
                return checkPass;
            }
            BLL.Product bllPro = new BLL.Product();
            Model.Product m = bllPro.GetModel(ProductId);
            BLL.Member bllMem = new BLL.Member();
            Model.Member memM = bllMem.GetModel(UserId);
            // The price uses this member's grade and agent, so each level of the chain is checked
            // against its own price.
            decimal RealPrice = GetBuyPrice(ProductId, UserId, BuyTime, DiyPar, BuyType, PlaceId);//产品钱
            UserPath += memM.UserName + ",";
            if (RealPrice < 0)//续费金额小于0时 
            {
                ErrMsg = UserPath + "transaction.pay.available.notEnough";
                return checkPass;
            }
            if (m != null && memM != null)
            {
                // Passing needs a balance at least equal to the price; a shortfall returns at once
                // with the accumulated user trail in ErrMsg.
                if (memM.UserMoney >= RealPrice)
                {
                    checkPass = true;
                }
                else
                {
                    ErrMsg = UserPath + "transaction.pay.balanceAvailable.notEnough";
                    return checkPass;
                }
                if (memM.AgentUserId != 0)
                {
                    // ErrMsg is passed by reference, so a failure at any agent level reaches the
                    // original caller with the full trail, e.g.
                    // "u1,u2,transaction.pay.balanceAvailable.notEnough".
                    checkPass = checkPass & CheckBuyMoney(ProductId, memM.AgentUserId, BuyTime, DiyPar, BuyType, UserPath, PlaceId, ref ErrMsg);
                }
            }
            return checkPass;
        }

        /// <summary>
        /// 扣去金额
        /// </summary>
        public static List<Model.ProductPrice> TakeOffMoney(int ProductId, int UserId, int BuyTime, int[] DiyPar, int BuyType, string OrderSN, int PlaceId, List<Model.ProductPrice> LPayPrice, bool IsFree)
        {
            // LRef is the caller's list itself, not a copy: each level appends its computed price
            // and the same list is returned. Entries run from the buyer up through the agents.
            List<Model.ProductPrice> LRef = LPayPrice;
            BLL.Product bllPro = new BLL.Product();
            Model.Product m = bllPro.GetModel(ProductId);
            BLL.Member bllMem = new BLL.Member();
            Model.Member memM = bllMem.GetModel(UserId);
            Model.ProductPrice RealPrice = GetBuyPrice(ProductId, UserId, BuyTime, DiyPar, PlaceId);//产品钱
            decimal PayPrice = GetBuyPayPrice(RealPrice, BuyType);
            if (PayPrice < 0)//续费金额小于0时 
            {
                // ShowMsg with a single string writes it and ends the response, so a negative
                // price stops the purchase here.
                ShowMsg("购买价格小于0，购买失败！");
            }
            string OrderName = "";
            if (m != null && memM != null)
            {
                switch (BuyType)
                {
                    case 1:
                        // For BuyType 1 the order text is built only when the product is not
                        // SqlDb; otherwise it stays "".
                        if (m.ClassType != (int)CommonLib.Enums.ClassType.SqlDb)
                        {
                            OrderName = "" + m.ProductName + BuyTime + "个月,订单编号是" + OrderSN + "";
                        }
                        break;
                    case 2:
                        OrderName = "" + m.ProductName + BuyTime + "个3个月,订单编号是" + OrderSN + "";
                        break;
                    case 3:
                        OrderName = "" + m.ProductName + BuyTime + "个6个月,订单编号是" + OrderSN + "";
                        break;
                    case 4:
                        OrderName = "" + m.ProductName + BuyTime + "年,订单编号是" + OrderSN + "";
                        break;
                    default:
                        OrderName = "" + m.ProductName + BuyTime + "个月,订单编号是" + OrderSN + "";
                        break;
                }
                // With IsFree no balance is changed at any level, but each level's price is still
                // recorded and the recursion still climbs the chain.
                if (!IsFree)
                {
                    // The return value of ChangeUserMoney is not used, so this method's result
                    // does not show whether the debit took place.
                    ChangeUserMoney(CommonLib.Enums.MoneyType.账户余额, UserId, -1 * PayPrice, "账户购买" + OrderName + "");
                }
                LRef.Add(RealPrice);
                if (memM.AgentUserId != 0)
                {
                    LRef = TakeOffMoney(ProductId, memM.AgentUserId, BuyTime, DiyPar, BuyType, OrderSN, PlaceId, LRef, IsFree);
                }
            }
            return LRef;
        }

        /// <summary>
        /// 通过用户名获取用户的可用资金
        /// </summary>
        public static decimal GetUserMoney(string UserName)
        {
            decimal AllowMoney = 0;
            if (!string.IsNullOrEmpty(UserName))
            {
                BLL.Member bllMem = new BLL.Member();
                // Unknown or empty names return 0. Math.Round uses banker's rounding by default,
                // so 10.125 becomes 10.12.
                Model.Member memM = bllMem.GetModelBuyUserName(UserName);
                if (memM != null)
                {
                    decimal UserLimitDate = Math.Round(memM.UserMoney, 2);
                    AllowMoney = UserLimitDate;
                }
            }
            return AllowMoney;
        }


        public static bool ChangeUserMoney(CommonLib.Enums.MoneyType emt, int UserId, decimal doneMoney, string Info)
        {
            bool Flag = false;
            BLL.Member bll = new BLL.Member();
            Model.Member m = bll.GetModel(UserId);
            if (m != null)
            {
                decimal LogMoney = m.UserMoney;
                // A negative amount is a debit and must not exceed the balance: balance 50 with
                // -60 returns false and changes nothing, while -30 leaves 20. Positive amounts are
                // credited without any check.
                if (doneMoney < 0)//扣去金额小于0时
                {
                    if (LogMoney < (doneMoney * -1))
                    {
                        Info = "账户余额不足";
                        return false;
                    }
                }
                m.UserMoney = m.UserMoney + doneMoney;
                // The log row, holding the signed change and the new balance, is written before
                // the member update. A member id with no row returns false, and no log is written.
                Fast.WriteMoneyLog(emt, UserId, doneMoney, m.UserMoney, Info, m.AgentUserId);
                bll.Update(m);
                Flag = true;
            }
            return Flag;
        }

        /// <summary>
        /// 写入资金操作日志
        /// </summary>
        public static void WriteMoneyLog(CommonLib.Enums.MoneyType emt, int UserId, decimal LogMoney, decimal NowMoney, string Info, int AgentUserId)
        {
            BLL.MoneyLog bll = new BLL.MoneyLog();
            Model.MoneyLog MM = new Model.MoneyLog();
            // LogMoney holds the signed change, not the balance before it; NowMoney holds the
            // balance after the change.
            MM.LogMoney = LogMoney;
            MM.AddTime = DateTime.Now;
            MM.Info = Info;
            MM.MoneyType = (int)emt;
            MM.NowMoney = NowMoney;
            MM.UserId = UserId;
            MM.AgentUserId = AgentUserId;
            bll.Add(MM);
        }

        /// <summary>
        /// 转化链接为编码后的链接
        /// </summary>
        public static string UrlToUrlEnCode(string UrlPar)
        {
            if (string.IsNullOrEmpty(UrlPar))
            {
                return "";
            }
            string BackUrl = "";
            // Pairs are split on the first "=" only, and only the value is URL-encoded; keys and
            // parts without "=" are kept as they are. Example: "a=1 2&b=x=y&c" becomes
            // "a=1+2&b=x%3dy&c".
            string[] ss = UrlPar.Split('&');
            foreach (string s in ss)
            {
                string[] s1 = s.Split(new char[] { '=' }, 2);
                if (s1.Length == 2)
                {
                    BackUrl += s1[0] + "=" + HttpUtility.UrlEncode(s1[1]);
                }else
                {
                    BackUrl +=s1[0];
                }
                BackUrl += "&";
            }
            return BackUrl.TrimEnd('&');
        }

        #region 枚举和 文本转换js函数
        /// <summary>
        /// 枚举转换成字符串
        /// </summary>
        public static string StringFromEnum(Type EnumType, string formatString, string[] DefaultValue, string DefaultValueStr)
        {
            // In formatString, {0} is the member name, {1} its numeric value and {2} the marker
            // text. Members whose value appears in DefaultValue get DefaultValueStr, the rest get
            // "". Example: "<option value='{1}' {2}>{0}</option>" with DefaultValueStr "selected".
            StringBuilder sb = new StringBuilder();
            foreach (string s in Enum.GetNames(EnumType))
            {
                bool HaveValue = false;
                foreach (string a in DefaultValue)
                {
                    // Matching goes through GetHashCode, which for an int-backed enum equals its
                    // numeric value, so DefaultValue entries are plain decimal strings such as
                    // "3".
                    if (a == Enum.Parse(EnumType, s).GetHashCode().ToString())
                    {
                        HaveValue = true;
                    }
                }
                if (HaveValue)
                {
                    sb.Append(string.Format(formatString, s, Enum.Format(EnumType, Enum.Parse(EnumType, s), "d"), DefaultValueStr));
                }
                else
                {
                    sb.Append(string.Format(formatString, s, Enum.Format(EnumType, Enum.Parse(EnumType, s), "d"), ""));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 枚举转换成字符串
        /// </summary>
        public static string StringFromEnum(Type EnumType, string formatString, string DefaultValue, string DefaultValueStr, int[] DisShow)
        {
            // Values listed in DisShow are left out entirely; of the rest, only the one equal to
            // DefaultValue gets DefaultValueStr.
            StringBuilder sb = new StringBuilder();
            foreach (string s in Enum.GetNames(EnumType))
            {
                bool IsShow = true;
                foreach (int a in DisShow)
                {
                    if (a == Enum.Parse(EnumType, s).GetHashCode())
                    {
                        IsShow = false;
                    }
                }
                if (IsShow)
                {
                    bool HaveValue = false;
                    if (DefaultValue == Enum.Parse(EnumType, s).GetHashCode().ToString())
                    {
                        HaveValue = true;
                    }
                    if (HaveValue)
                    {
                        sb.Append(string.Format(formatString, s, Enum.Format(EnumType, Enum.Parse(EnumType, s), "d"), DefaultValueStr));
                    }
                    else
                    {
                        sb.Append(string.Format(formatString, s, Enum.Format(EnumType, Enum.Parse(EnumType, s), "d"), ""));
                    }
                }
            }
            return sb.ToString();
        }

        public static string StringFromEnum(Type EnumType, string formatString, int DefaultValue, string DefaultValueStr)
        {
            // Wraps a single numeric default in the array form of the overload above.
            return StringFromEnum(EnumType, formatString, new string[] { DefaultValue.ToString() }, DefaultValueStr);
        }

        /// <summary>
        /// 枚举转换成字符串
        /// </summary>
        public static string StringFromEnum(Type EnumType, string formatString, string[] ShowValue)
        {
            // Whitelist form: only members whose numeric value appears in ShowValue are output,
            // and formatString may use only {0} and {1}, since no third argument is passed.
            StringBuilder sb = new StringBuilder();
            foreach (string s in Enum.GetNames(EnumType))
            {
                bool IsShow = false;
                foreach (string a in ShowValue)
                {
                    if (a == Enum.Parse(EnumType, s).GetHashCode().ToString())
                    {
                        IsShow = true;
                    }
                }
                if (IsShow)
                {
                    sb.Append(string.Format(formatString, s, Enum.Format(EnumType, Enum.Parse(EnumType, s), "d")));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 获取文件内容
        /// </summary>
        public static string GetFileString(string UrlPath)
        {
            string context = "";
            // The path is resolved against the site root. A missing file makes FileMode.Open
            // throw. StreamReader defaults to UTF-8 and detects a byte order mark.
            string path = HttpContext.Current.Server.MapPath(UrlPath);
            FileStream fs = new FileStream(path, FileMode.Open);
            StreamReader sr = new StreamReader(fs);
            sr.BaseStream.Seek(0, SeekOrigin.Begin);
            context = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
            fs.Close();
            fs.Dispose();
            return context;
        }

        /// <summary>
        /// 获取当前请求的主机名
        /// </summary>
        public static string GetNowUrl()
        {
            // Host name only, with no scheme, port or path.
            return HttpContext.Current.Request.Url.Host;
        }

        /// <summary>
        /// 得到模板的列表
        /// </summary>
        public static string GetTempSelect(CommonLib.Enums.ClassType clsType, int DefaultId)
        {
            string Str = "";
            // Builds <option> markup from every template of the given type, marking DefaultId as
            // selected. The name column differs per type, and unlisted types return "".
            switch (clsType)
            {
                case CommonLib.Enums.ClassType.MySql:
                    List<Model.MySqlTemp> LMysql = new BLL.MySqlTemp().GetModelList("");
                    for (int i = 0; i < LMysql.Count; i++)
                    {
                        Str += "<option " + (DefaultId == LMysql[i].id ? "selected" : "") + " " + "value=" + LMysql[i].id + ">" + LMysql[i].ModelName + "</option>";
                    }
                    break;
                case CommonLib.Enums.ClassType.SqlServer:
                    List<Model.SqlTemp> LSql = new BLL.SqlTemp().GetModelList("");
                    for (int i = 0; i < LSql.Count; i++)
                    {
                        Str += "<option " + (DefaultId == LSql[i].id ? "selected" : "") + " " + "value=" + LSql[i].id + ">" + LSql[i].ModelName + "</option>";
                    }
                    break;
                case CommonLib.Enums.ClassType.Mail:
                    List<Model.MailTemp> LMail = new BLL.MailTemp().GetModelList("");
                    for (int i = 0; i < LMail.Count; i++)
                    {
                        Str += "<option " + (DefaultId == LMail[i].id ? "selected" : "") + " " + "value=" + LMail[i].id + ">" + LMail[i].ModelName + "</option>";
                    }
                    break;
                case CommonLib.Enums.ClassType.Host:
                    List<Model.HostTemp> LHost = new BLL.HostTemp().GetModelList("");
                    for (int i = 0; i < LHost.Count; i++)
                    {
                        Str += "<option " + (DefaultId == LHost[i].id ? "selected" : "") + " " + "value=" + LHost[i].id + ">" + LHost[i].ModelName + "</option>";
                    }
                    break;
                case CommonLib.Enums.ClassType.Rent:
                    List<Model.IDC_Rent> LRent = new BLL.IDC_Rent().GetModelList("");
                    for (int i = 0; i < LRent.Count; i++)
                    {
                        Str += "<option " + (DefaultId == LRent[i].id ? "selected" : "") + " " + "value=" + LRent[i].id + ">" + LRent[i].RentName + "</option>";
                    }
                    break;
                case CommonLib.Enums.ClassType.TTS:
                    List<Model.IDC_TTS> LTTS = new BLL.IDC_TTS().GetModelList("");
                    for (int i = 0; i < LTTS.Count; i++)
                    {
                        Str += "<option " + (DefaultId == LTTS[i].id ? "selected" : "") + " " + "value=" + LTTS[i].id + ">" + LTTS[i].TTSName + "</option>";
                    }
                    break;
                case CommonLib.Enums.ClassType.VPS:
                    List<Model.IDC_VPS> LVPS = new BLL.IDC_VPS().GetModelList("");
                    for (int i = 0; i < LVPS.Count; i++)
                    {
                        Str += "<option " + (DefaultId == LVPS[i].id ? "selected" : "") + " " + "value=" + LVPS[i].id + ">" + LVPS[i].VPSName + "</option>";
                    }
                    break;
                case CommonLib.Enums.ClassType.SqlDb:
                    List<Model.ShopTemp> LTemp = new BLL.ShopTemp().GetModelList("");
                    for (int i = 0; i < LTemp.Count; i++)
                    {
                        Str += "<option " + (DefaultId == LTemp[i].id ? "selected" : "") + " " + "value=" + LTemp[i].id + ">" + LTemp[i].TempName + "</option>";
                    }
                    break;
            }
            return Str;
        }

        /// <summary>
        /// 获取真实IP(过代理和CDN)
        /// </summary>
        public static string GetRealIP()
        {
            string ip = String.Empty;

            ip = HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            //有些代理在没有匿名的情况下也会使用上面的方式显示代理机的IP地址。
            if (!string.IsNullOrEmpty(ip))
            {
                // A forwarded-for value containing no dot is discarded, which falls through to the
                // X-Real-IP header and then the connection address.
                if (ip.IndexOf(".") == -1)
                {
                    ip = null;
                }
                else if (ip.IndexOf(",") != -1)
                {
                    ip = ip.Replace("\"", String.Empty).Replace("'", String.Empty);
                    // Quotes are removed and the chain is split on commas and semicolons. The
                    // first entry that is a valid IPv4 address and doesn't start with "10.",
                    // "192.168" or "172.16." is returned. Entries keep any leading space, which
                    // makes IsIPAddress reject them.
                    string[] temparyip = ip.Split(",;".ToCharArray());
                    if (temparyip != null && temparyip.Length > 0)
                    {
                        for (int i = 0; i < temparyip.Length; i++)
                        {
                            // IsIPAddress runs first and rejects anything shorter than 7
                            // characters, so the Substring calls after it always have enough
                            // length.
                            if (IsIPAddress(temparyip[i]) && temparyip[i].Substring(0, 3) != "10." && temparyip[i].Substring(0, 7) != "192.168" && temparyip[i].Substring(0, 7) != "172.16.")
                            {
                                return temparyip[i];
                            }
                        }
                    }
                }
                else
                {
                    // A single forwarded value is returned only if it is a valid dotted IPv4
                    // address.
                    if (IsIPAddress(ip))
                    {
                        return ip;
                    }
                    ip = null;
                }
            }

            if (string.IsNullOrEmpty(ip))
            {
                ip = HttpContext.Current.Request.ServerVariables["HTTP_X_REAL_IP"];
            }

            if (string.IsNullOrEmpty(ip))
            {
                ip = HttpContext.Current.Request.UserHostAddress;
            }
            return ip;

        }

        /// <summary>
        /// 是否是IP
        /// </summary>
        public static bool IsIPAddress(string str)
        {
            if (string.IsNullOrEmpty(str) || str.Length < 7 || str.Length > 15) return false;

            string regformat = @"^(25[0-5]|2[0-4]\d|1\d{2}|[1-9]?\d)\.(25[0-5]|2[0-4]\d|1\d{2}|[1-9]?\d)\.(25[0-5]|2[0-4]\d|1\d{2}|[1-9]?\d)\.(25[0-5]|2[0-4]\d|1\d{2}|[1-9]?\d)$";

            Regex regex = new Regex(regformat, RegexOptions.IgnoreCase);
            return regex.IsMatch(str);
        }
        #endregion

        #region 弹出对话框
        /// <summary>
        /// 弹出对话框
        /// </summary>
        /// <param name="t">对话框标题</param>
        /// <param name="msg">对话框内容</param>
        /// <param name="url">要跳转的URL</param>
        public static void ShowMsg(string t, string msg, string url)
        {
            // Each part is DES-encrypted and then URL-encoded before going on the query string, so
            // the message page receives t, msg and u in that form.
            msg = HttpContext.Current.Server.UrlEncode(CommonLib.Helper.EncryptDES(msg));
            url = HttpContext.Current.Server.UrlEncode(CommonLib.Helper.EncryptDES(url));
            t = HttpContext.Current.Server.UrlEncode(CommonLib.Helper.EncryptDES(t));
            // Response.Redirect with one argument already ends the request by throwing
            // ThreadAbortException, so nothing after a ShowMsg call in the caller runs.
            HttpContext.Current.Response.Redirect("/Common/Msg.aspx?t=" + t + "&msg=" + msg + "&u=" + url + "");
            HttpContext.Current.Response.End();
        }

        /// <summary>
        /// Values for the t argument of ShowMsg.
        /// </summary>
        public const string MsgFail = "error";
        public const string MsgWarn = "warning";

        /// <summary>
        /// 弹出对话框,不跳转
        /// </summary>
        public static void ShowMsg(string t, string msg)
        {
            ShowMsg(t, msg, "");
        }

        /// <summary>
        /// 弹出对话框
        /// </summary>
        /// <param name="ret">返回结果</param>
        public static void ShowMsg(CommonLib.ReturnModel ret)
        {
            // The serialized ReturnModel becomes the entire response body; the content type is not
            // changed here.
            HttpContext.Current.Response.Write(JsonConvert.SerializeObject(ret));
            HttpContext.Current.Response.End();
        }

        /// <summary>
        /// 弹出对话框
        /// </summary>
        /// <param name="msg">对话框内容</param>
        public static void ShowMsg(string msg)
        {
            // Writes the text raw as the whole body and ends the request.
            HttpContext.Current.Response.Write(msg);
            HttpContext.Current.Response.End();
        }
        #endregion

        #region 执行命令相关函数
        /// <summary>
        /// 执行命令
        /// </summary>      
        public static CommonLib.ReturnModel SendMsg(CommonLib.Enums.ActionClass acls, object Actionobj, string Par, int ServerId)
        {
            CommonLib.ReturnModel RM = new CommonLib.ReturnModel();
            Sock sk = new Sock();
            // The command goes out as the action enum's name and the object's string form joined
            // by "|", with Par passed separately, to the server chosen by ServerId.
            string RM1 = sk.SendMsg(acls + "|" + Actionobj, Par, ServerId);
            try
            {
                // A reply that isn't valid JSON for ReturnModel gives ReturnState false with the
                // key "global.jsonerror", and the raw reply is written to the text log.
                RM = JsonConvert.DeserializeObject<CommonLib.ReturnModel>(RM1);
            }
            catch
            {
                RM.ReturnState = false;
                RM.BackInfo = "global.jsonerror";
                CommonLib.Helper.WriteTxtLog(RM1);
            }
            return RM;
        }

        /// <summary>
        /// 执行命令
        /// </summary>      
        public static CommonLib.ReturnModel SendMsg(CommonLib.Enums.ActionClass acls, object Actionobj, string Par, IPEndPoint remoteEP, string PassWord)
        {
            CommonLib.ReturnModel RM = new CommonLib.ReturnModel();
            Sock sk = new Sock();
            // In this overload Par is appended to the same "|"-joined string and sent to an
            // explicit endpoint with a password, instead of being looked up by server id.
            string RM1 = sk.SendMsg(remoteEP, acls + "|" + Actionobj + "|" + Par + "", PassWord);
            try
            {
                RM = JsonConvert.DeserializeObject<CommonLib.ReturnModel>(RM1);
            }
            catch
            {
                RM.ReturnState = false;
                RM.BackInfo = "global.jsonerror";
                CommonLib.Helper.WriteTxtLog(RM1);
            }
            return RM;
        }
        #endregion


        /// <summary>
        /// 得到分页中要查询的第一条记录的索引
        /// </summary>
        /// <param name="totalCount">总数</param>
        /// <param name="pageSize">每页显示的数量</param>
        /// <param name="pageParamName">地址栏中索引页的参数名称</param>
        /// <returns>要查询的第一条记录的索引</returns>
        public static int[] GetPagerIndex(int totalCount, int pageSize)
        {
            return GetPagerIndex(totalCount, pageSize, "page");
        }

        public static string GetPagerString(string url, int totalCount, int pageSize)
        {
            return GetPagerString(url, totalCount, pageSize, "page", "");
        }

        public static string GetPagerStringByReWrite(string urlBefore, string urlAfter, int totalCount, int pageSize, string pageParamName)
        {
            return GetPagerStringByReWrite(urlBefore, urlAfter, totalCount, pageSize, pageParamName, "");
        }

        public static int[] GetPagerIndex(int totalCount, int pageSize, string pageParamName)
        {
            // The page number comes from the query string, defaults to 1, and throws
            // FormatException when it isn't numeric.
            string pageIndex = HttpContext.Current.Request.QueryString[pageParamName];
            if (string.IsNullOrEmpty(pageIndex))
            {
                pageIndex = "1";
            }
            // A zero pageSize throws DivideByZeroException in the page count below.
            int CurrenPageIndex = Convert.ToInt32(pageIndex);
            // work out the number of pages
            int totalPages = totalCount / pageSize + ((totalCount % pageSize == 0) ? 0 : 1);
            if (CurrenPageIndex > totalPages)
            {
                CurrenPageIndex = totalPages;
            }
            if (CurrenPageIndex <= 0)
            {
                CurrenPageIndex = 0;
            }
            //要的第一条记录的索引
            int minIndex = (CurrenPageIndex - 1) * pageSize + 1;
            //要的最后一条记录的索引
            int maxIndex = CurrenPageIndex * pageSize;
            // Returns the 1-based inclusive range of record positions. Example: 95 records, 10 per
            // page and page 3 give [21, 30]; page 99 is clamped to page 10, giving [91, 100].
            return new int[] { minIndex, maxIndex };
        }

        public static string GetPagerString(string url, int totalCount, int pageSize, string pageParamName, string currentPageClassName)
        {
            string result = string.Empty;
            string urlParameters = string.Empty;

            // The current page is read the same way as in GetPagerIndex, so a link ending in
            // "page=" with no number counts as page 1.
            string pageIndex = HttpContext.Current.Request.QueryString[pageParamName];
            if (string.IsNullOrEmpty(pageIndex))
            {
                pageIndex = "1";
            }
            int CurrenPageIndex = Convert.ToInt32(pageIndex);

            if (string.IsNullOrEmpty(currentPageClassName))
            {
                currentPageClassName = "current";
            }
            //url的问号分割
            int questionMarkIndex = url.IndexOf('?');
            // The URL is split at its first "?" into a path and a query part, which starts with
            // the "?".
            string path = url;
            if (questionMarkIndex != -1)
            {
                path = url.Substring(0, questionMarkIndex);
                urlParameters = url.Substring(questionMarkIndex);
            }
            //URL中有无PageIndex参数
            string questionMark = "?";
            string newUrl = string.Empty;
            if (string.IsNullOrEmpty(urlParameters))
            {
                // With no query the base becomes path?page=, and each link appends its number.
                newUrl = path + questionMark + pageParamName + "=";
            }
            else
            {
                //如果URL中含有PageIndex参数，则替换掉
                string patternStr = "(&|&amp;|\\?)?" + pageParamName + "=\\d+";
                Regex regex = new Regex(patternStr);
                Match match = regex.Match(urlParameters);
                string joinString = string.Empty;
                if (match.Success)
                {
                    string str = match.Value;
                    if (str.StartsWith(questionMark))
                    {
                        joinString = questionMark;
                    }
                    else
                    {
                        joinString = "&"; ;
                    }
                    // An existing page parameter is removed together with its leading separator,
                    // and the parameter is re-appended with "&" or "?" to match what was removed.
                    // Example: "/list.aspx?type=2&page=3" becomes "/list.aspx?type=2&page=".
                    newUrl = path + regex.Replace(urlParameters, "") + joinString + pageParamName + "=";
                }
                else
                {
                    // A query without the page parameter gets it appended with "&".
                    newUrl = path + urlParameters + "&" + pageParamName + "=";
                }
            }

            //总共有多少页
            if (totalCount > 0)
            {
                int totalPages = totalCount / pageSize + ((totalCount % pageSize == 0) ? 0 : 1);
                if (CurrenPageIndex > totalPages)
                {
                    CurrenPageIndex = totalPages;
                }
                if (CurrenPageIndex <= 0)
                {
                    CurrenPageIndex = 0;
                }
                //只显示当前页的前5和后4页，前5后4是自定义的
                int startPageIndex = CurrenPageIndex + 5 > totalPages ? (totalPages - 9) : CurrenPageIndex - 4;
                int endPageIndex = CurrenPageIndex < 5 ? 10 : CurrenPageIndex + 5;
                if (startPageIndex < 1)
                {
                    startPageIndex = 1;
                }
                if (totalPages < endPageIndex)
                {
                    endPageIndex = totalPages;
                }
                //是否要显示上一页
                if (CurrenPageIndex > 1 && totalPages > 0)
                {
                    // First and previous links appear only after page 1. The first-page link ends
                    // in an empty number, which the page reader treats as page 1.
                    result += "<a href='" + newUrl + "'>首页</a>"; //首页
                    result += "<a href='" + newUrl + (CurrenPageIndex - 1) + "' title='" + (CurrenPageIndex - 1) + "'>上一页</a>"; //上一页
                }

                //循环绑定能显示的页数
                for (int i = startPageIndex; i <= endPageIndex; i++)
                {
                    if (CurrenPageIndex == i)
                    {
                        // The current page is rendered with the highlight class and no href, so it
                        // cannot be clicked.
                        result += "<a class='" + currentPageClassName + "' title=\"" + i + "\">" + i + "</a>";
                    }
                    else
                    {
                        result += "<a href='" + newUrl + i + "' title=\"" + i + "\">" + i + "</a>";
                    }

                }
                //是否要显示下一页
                if (CurrenPageIndex != totalPages && totalPages > 0)
                {
                    // Next and last links are left out on the final page.
                    result += "<a href='" + newUrl + (CurrenPageIndex + 1) + "' title='" + (CurrenPageIndex + 1) + "'>下一页</a>"; //下一页
                    result += "<a href='" + newUrl + totalPages + "' title='" + totalPages + "'>尾页</a>"; //尾页
                }

            }
            return result;
        }

        public static string GetPagerStringByReWrite(string urlBefore, string urlAfter, int totalCount, int pageSize, string pageParamName, string currentPageClassName)
        {
            string result = string.Empty;
            string urlParameters = string.Empty;

            // The page number is still read from the query string under pageParamName, so a
            // rewritten URL has to be mapped back to that parameter for the current page to be
            // known.
            string pageIndex = HttpContext.Current.Request.QueryString[pageParamName];
            if (string.IsNullOrEmpty(pageIndex))
            {
                pageIndex = "1";
            }
            int CurrenPageIndex = Convert.ToInt32(pageIndex);

            if (string.IsNullOrEmpty(currentPageClassName))
            {
                currentPageClassName = "current";
            }

            //总共有多少页
            if (totalCount > 0)
            {
                int totalPages = totalCount / pageSize + ((totalCount % pageSize == 0) ? 0 : 1);
                if (CurrenPageIndex > totalPages)
                {
                    CurrenPageIndex = totalPages;
                }
                if (CurrenPageIndex <= 0)
                {
                    CurrenPageIndex = 0;
                }
                //只显示当前页的前5和后4页，前5后4是自定义的
                int startPageIndex = CurrenPageIndex + 5 > totalPages ? (totalPages - 9) : CurrenPageIndex - 4;
                int endPageIndex = CurrenPageIndex < 5 ? 10 : CurrenPageIndex + 5;
                if (startPageIndex < 1)
                {
                    startPageIndex = 1;
                }
                if (totalPages < endPageIndex)
                {
                    endPageIndex = totalPages;
                }
                //是否要显示上一页
                if (CurrenPageIndex > 1 && totalPages > 0)
                {
                    result += "<a href='" + urlBefore + "-" + urlAfter + "'>上一页</a>"; //上一页
                    result += "<a href='" + urlBefore + (CurrenPageIndex - 1) + urlAfter + "' title='" + (CurrenPageIndex - 1) + "'>上一页</a>"; //上一页
                }

                //循环绑定能显示的页数
                for (int i = startPageIndex; i <= endPageIndex; i++)
                {
                    if (CurrenPageIndex == i)
                    {
                        // The current page's link points to "javascript:;", so clicking it does
                        // nothing; {0} is the class, {2} the visible number and {3} the title.
                        result += string.Format("<a class='{0}' href='javascript:;' title=\"{3}\">{2}</a>", currentPageClassName, urlBefore + i + urlAfter, i, i);
                    }
                    else
                    {
                        // The URL is concatenated into the format string itself, so braces in
                        // urlBefore or urlAfter would be read as format placeholders.
                        result += string.Format("<a href='" + urlBefore + i + urlAfter + "' title=\"{1}\">{0}</a>", i, i);
                    }

                }
                //是否要显示下一页
                if (CurrenPageIndex != totalPages && totalPages > 0)
                {
                    // Next and last links use the same before-number-after pattern and are left
                    // out on the final page.
                    result += "<a href='" + urlBefore + (CurrenPageIndex + 1) + urlAfter + "' title='" + (CurrenPageIndex + 1) + "'>下一页</a>"; //下一页
                    result += "<a href='" + urlBefore + (totalPages) + urlAfter + "' title='" + totalPages + "'>尾页</a>"; //尾页
                }

            }
            return result;
        }
    }
}

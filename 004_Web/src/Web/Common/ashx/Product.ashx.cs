/*
 * Serves POST requests for product data as an HTTP handler: a posted action value selects between
 * returning a product's template as JSON, building a price summary for hosting, database and mail
 * products or for datacenter, hardware and VPS products, and computing a purchase price for
 * hardware rental or a domain. When the handler is created, its fields look up the member named in
 * the user-name cookie and read the agent user id, and both are used to scope the price queries.
 * Query filters are assembled from decoded string fragments and request values, with user-supplied
 * names passed through EscapeSql. Results go back to the client through Web.Lib.Fast.ShowMsg.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Model;
using BLL;

namespace Web.Common.ashx
{
    /// <summary>
    /// Product 的摘要说明
    /// </summary>
    public class Product : IHttpHandler
    {
        /// <summary>
        /// Set when the handler is constructed: if the user-name cookie is empty this stays null,
        /// otherwise it holds the first Member row whose filter embeds the escaped cookie value, or
        /// null when no row matches. The price branches below read the member id from this row and
        /// use 0 when it is null.
        /// </summary>
        public DataRow BASE_Member = string.IsNullOrEmpty(Web.Lib.CookiesHelper.GetCookiesValue(Web.Lib.CookiesType.User_UserName.ToString())) ? null : FirstRow(new BLL.Member().GetList(DESEncrypt.Base.Decode(710) + EscapeSql(Web.Lib.CookiesHelper.GetCookiesValue(Web.Lib.CookiesType.User_UserName.ToString())) + DESEncrypt.Base.Decode(1624)).Tables[0]);
        /// <summary>
        /// Agent user id read once per instance; every price and member query below adds it to its
        /// filter.
        /// </summary>
        protected int AgentUserId = BLL.SysApplication.AgentUser();

        /// <summary>
        /// Doubles each single quote so that a value can sit inside a quoted SQL literal, for
        /// example a'b becomes a''b. A null input returns null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the first row of the table, or null when the table is empty, so callers can test
        /// for "no match" without indexing into an empty Rows collection.
        /// </summary>
        private static DataRow FirstRow(DataTable table)
        {
            return table.Rows.Count > 0 ? table.Rows[0] : null;
        }

        /// <summary>
        /// 获取临时信息
        /// </summary>
        private void GetTempInfo()
        {
            // Loads the product whose id is posted under the same key that ProcessRequest reads as
            // ProductId, then serializes the template record that matches its ClassType. An empty
            // string is sent when the product is missing or its class type has no case below.
            string JsonString = "";

            int Id = CommonLib.GetRequest.GetInt32(DESEncrypt.Base.Decode(1060), CommonLib.Method.Post);
            BLL.Product bProduct = new BLL.Product();
            Model.Product mProduct = bProduct.GetModel(Id);
            if (mProduct == null)
            {
                Web.Lib.Fast.ShowMsg(JsonString);
                return;
            }
            // ClassType is turned into a string and parsed back as the enum. A value that
            // Enum.Parse cannot parse throws, while a numeric value with no matching case leaves
            // JsonString empty.
            switch ((CommonLib.Enums.ClassType)Enum.Parse(typeof(CommonLib.Enums.ClassType), (mProduct.ClassType).ToString()))
            {
                // 虚拟空间类商品
                case CommonLib.Enums.ClassType.Host:
                    // In every case the template is fetched by mProduct.TempId from the BLL type
                    // for that class, and the result is serialized as-is; a null model becomes the
                    // JSON text null.
                    Model.HostTemp hostTemp = new BLL.HostTemp().GetModel(mProduct.TempId);
                    JsonString = JsonConvert.SerializeObject(hostTemp);
                    break;

                // SQLServer数据库类商品
                case CommonLib.Enums.ClassType.MSSQL:
                    Model.SqlTemp msqlTemp = new BLL.SqlTemp().GetModel(mProduct.TempId);
                    JsonString = JsonConvert.SerializeObject(msqlTemp);
                    break;

                // MYSQL数据库类商品
                case CommonLib.Enums.ClassType.MySql:
                    Model.MySqlTemp mySqlTemp = new BLL.MySqlTemp().GetModel(mProduct.TempId);
                    JsonString = JsonConvert.SerializeObject(mySqlTemp);
                    break;

                // 机房租用类商品
                case CommonLib.Enums.ClassType.IDC:
                    Model.IDC_Rent iDC_Rent = new BLL.IDC_Rent().GetModel(mProduct.TempId);
                    JsonString = JsonConvert.SerializeObject(iDC_Rent);
                    break;

                // VPS商品
                case CommonLib.Enums.ClassType.VPS:
                    Model.IDC_VPS iDC_VPS = new BLL.IDC_VPS().GetModel(mProduct.TempId);
                    JsonString = JsonConvert.SerializeObject(iDC_VPS);
                    break;

                // 硬件租用商品
                case CommonLib.Enums.ClassType.Server:
                    Model.IDC_TTS iDC_TTS = new BLL.IDC_TTS().GetModel(mProduct.TempId);
                    JsonString = JsonConvert.SerializeObject(iDC_TTS);
                    break;

                // 域名邮局商品
                case CommonLib.Enums.ClassType.Mail:
                    Model.MailTemp mailTemp = new BLL.MailTemp().GetModel(mProduct.TempId);
                    JsonString = JsonConvert.SerializeObject(mailTemp);
                    break;
            }
            Web.Lib.Fast.ShowMsg(JsonString);
        }

        /// <summary>
        /// Dispatches on the posted Action value. Each recognised branch writes its answer and
        /// returns, so at most one branch produces output for a request.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            // The response content type comes from a decoded string and is set before any branch
            // writes output.
            context.Response.ContentType = DESEncrypt.Base.Decode(63188);

            //*************POST参数****************
            //Action操作
            string Action = CommonLib.GetRequest.GetString(DESEncrypt.Base.Decode(3084), CommonLib.Method.Post, "");

            // ProductId and DataId are read here for every action, even though only the
            // price-summary branch uses ProductId.
            int ProductId = CommonLib.GetRequest.GetInt32(DESEncrypt.Base.Decode(1060), CommonLib.Method.Post);
            string DataId = CommonLib.GetRequest.GetString(DESEncrypt.Base.Decode(68070), CommonLib.Method.Post);

            //获取商品的配置信息
            if (Action.Equals(DESEncrypt.Base.Decode(68140)))
            {
                // GetTempInfo reads its own id from the request and does not use the values read
                // above.
                GetTempInfo();
                return;
            }

            #region 产品价格计算

            // Price summary: the product row gives TempId and ClassType. The class type then picks
            // one of two query shapes, and the reply is a single delimited string built from the
            // product's four rounded prices followed by a list of the configurable spec prices.
            if (Action.Equals(DESEncrypt.Base.Decode(68166)))
            {
                //获取商品ID
                DataRowCollection dr = new BLL.Product().GetList(DESEncrypt.Base.Decode(9706), -1, DESEncrypt.Base.Decode(30530) + ProductId, DESEncrypt.Base.Decode(206)).Tables[0].Rows;
                if (dr.Count <= 0)
                {
                    Web.Lib.Fast.ShowMsg(DESEncrypt.Base.Decode(68262));
                }
                // TempId falls back to 0 when the column is not an integer. Only the VPS spec
                // filter below uses it.
                int TempId = CommonLib.ToObj.GetInt32(dr[0][DESEncrypt.Base.Decode(6734)].ToString(), 0);
                CommonLib.Enums.ClassType ClassType = (CommonLib.Enums.ClassType)Enum.Parse(typeof(CommonLib.Enums.ClassType), dr[0][DESEncrypt.Base.Decode(6568)].ToString());

                // ServerId is 0 when it is missing or not numeric.
                int ServerId = CommonLib.GetRequest.GetInt32(DESEncrypt.Base.Decode(11948), CommonLib.Method.Post);
                if (ServerId == 0)
                {
                    Web.Lib.Fast.ShowMsg(DESEncrypt.Base.Decode(68290));
                }

                #region 虚拟主机和企业邮局

                // These four class types are tied to a server record, whose value column is
                // fetched first and included in the reply.
                if (ClassType == CommonLib.Enums.ClassType.MySql || ClassType == CommonLib.Enums.ClassType.MSSQL || ClassType == CommonLib.Enums.ClassType.Mail || ClassType == CommonLib.Enums.ClassType.Host)
                {
                    dr = new BLL.Servers().GetList(DESEncrypt.Base.Decode(30530) + ServerId).Tables[0].Rows;
                    if (dr.Count <= 0)
                    {
                        Web.Lib.Fast.ShowMsg(DESEncrypt.Base.Decode(68318));
                    }
                    string ServerValue = dr[0][DESEncrypt.Base.Decode(22606)].ToString();

                    // The product-level price row is matched on server, product, the 产品 price
                    // type, the ProductPrice art type, the agent and the member id (0 for a
                    // visitor who is not logged in). Only the first returned row is read.
                    dr = new BLL.ProductPrice().GetList(DESEncrypt.Base.Decode(7186) + ServerId + DESEncrypt.Base.Decode(3894) + ProductId + DESEncrypt.Base.Decode(3970) + (int)Web.Lib.PriceType.产品 + DESEncrypt.Base.Decode(6956) + (int)Web.Lib.ArtType.ProductPrice + DESEncrypt.Base.Decode(3928) + AgentUserId + DESEncrypt.Base.Decode(27830) + (BASE_Member == null ? 0 : (int)BASE_Member[DESEncrypt.Base.Decode(778)])).Tables[0].Rows;

                    if (dr.Count <= 0)
                    {
                        Web.Lib.Fast.ShowMsg(DESEncrypt.Base.Decode(68348));
                    }

                    //计算出的结果集
                    string PriceCount = "";
                    // The four price columns are each cast to decimal and rounded to 2 places with
                    // the default midpoint-to-even rule, so 12.345 becomes 12.34. Each value is
                    // followed by the same separator, and a DBNull or non-decimal column makes the
                    // cast throw.
                    PriceCount += Math.Round((decimal)dr[0][DESEncrypt.Base.Decode(68376)], 2) + DESEncrypt.Base.Decode(3864);
                    PriceCount += Math.Round((decimal)dr[0][DESEncrypt.Base.Decode(68396)], 2) + DESEncrypt.Base.Decode(3864);
                    PriceCount += Math.Round((decimal)dr[0][DESEncrypt.Base.Decode(68414)], 2) + DESEncrypt.Base.Decode(3864);
                    PriceCount += Math.Round((decimal)dr[0][DESEncrypt.Base.Decode(68432)], 2) + DESEncrypt.Base.Decode(3864);

                    //具体的项目
                    string Specs = DESEncrypt.Base.Decode(9658);
                    Specs += DESEncrypt.Base.Decode(68454) + ServerId;
                    Specs += DESEncrypt.Base.Decode(68484) + (int)Web.Lib.PriceType.服务器;
                    Specs = Specs + DESEncrypt.Base.Decode(59134) + (BASE_Member == null ? 0 : (int)BASE_Member[DESEncrypt.Base.Decode(778)]) + DESEncrypt.Base.Decode(1102) + AgentUserId;
                    dr = new BLL.ProductPrice().GetList(Specs).Tables[0].Rows;
                    string PriceString = "";
                    // Each spec row becomes one labelled entry. Its type column is parsed as
                    // ArtType and mapped to a display label, and a type outside the six listed
                    // here leaves the label empty while still emitting the four price columns.
                    foreach (DataRow row in dr)
                    {
                        string Name = "";
                        if ((Web.Lib.ArtType)Enum.Parse(typeof(Web.Lib.ArtType), row[DESEncrypt.Base.Decode(68518)].ToString()) == Web.Lib.ArtType.HostSpacePrice)
                        {
                            Name = DESEncrypt.Base.Decode(25696);
                        }
                        if ((Web.Lib.ArtType)Enum.Parse(typeof(Web.Lib.ArtType), row[DESEncrypt.Base.Decode(68518)].ToString()) == Web.Lib.ArtType.HostIISPrice)
                        {
                            Name = DESEncrypt.Base.Decode(25560);
                        }
                        if ((Web.Lib.ArtType)Enum.Parse(typeof(Web.Lib.ArtType), row[DESEncrypt.Base.Decode(68518)].ToString()) == Web.Lib.ArtType.HostvPathPrice)
                        {
                            Name = DESEncrypt.Base.Decode(25752);
                        }
                        if ((Web.Lib.ArtType)Enum.Parse(typeof(Web.Lib.ArtType), row[DESEncrypt.Base.Decode(68518)].ToString()) == Web.Lib.ArtType.HostBWPrice)
                        {
                            Name = DESEncrypt.Base.Decode(25214);
                        }
                        if ((Web.Lib.ArtType)Enum.Parse(typeof(Web.Lib.ArtType), row[DESEncrypt.Base.Decode(68518)].ToString()) == Web.Lib.ArtType.HostFlowPrice)
                        {
                            Name = DESEncrypt.Base.Decode(5676);
                        }
                        if ((Web.Lib.ArtType)Enum.Parse(typeof(Web.Lib.ArtType), row[DESEncrypt.Base.Decode(68518)].ToString()) == Web.Lib.ArtType.MailNumPrice)
                        {
                            Name = DESEncrypt.Base.Decode(68536);
                        }
                        // Every entry has the same layout: a label part, then four prefixed column
                        // values, each followed by the same terminator, and one more terminator at
                        // the end of the entry.
                        PriceString += DESEncrypt.Base.Decode(68554) + Name + DESEncrypt.Base.Decode(2148);

                        PriceString += DESEncrypt.Base.Decode(68582) + row[DESEncrypt.Base.Decode(68630)] + DESEncrypt.Base.Decode(8300);
                        PriceString += DESEncrypt.Base.Decode(68650) + row[DESEncrypt.Base.Decode(68696)] + DESEncrypt.Base.Decode(8300);
                        PriceString += DESEncrypt.Base.Decode(68714) + row[DESEncrypt.Base.Decode(68760)] + DESEncrypt.Base.Decode(8300);
                        PriceString += DESEncrypt.Base.Decode(68778) + row[DESEncrypt.Base.Decode(68828)] + DESEncrypt.Base.Decode(8300);
                        PriceString += DESEncrypt.Base.Decode(8300);
                    }
                    // The reply has three sections, separated by the same decoded separator:
                    // rounded prices, server value, and spec entries. The client has to split the
                    // text in this order.
                    Web.Lib.Fast.ShowMsg(PriceCount + DESEncrypt.Base.Decode(68850) + ServerValue + DESEncrypt.Base.Decode(68850) + PriceString);
                    return;
                }
                #endregion

                #region 机房租用、硬件租用、VPS
                // Datacenter rental, hardware rental and VPS are priced without a server record,
                // so their reply has no server-value section. Class types in neither group produce
                // no output from this block.
                if (ClassType == CommonLib.Enums.ClassType.Server || ClassType == CommonLib.Enums.ClassType.VPS || ClassType == CommonLib.Enums.ClassType.IDC)
                {
                    // The filter for the product-level price row is the same as in the hosting
                    // branch above.
                    dr = new BLL.ProductPrice().GetList(DESEncrypt.Base.Decode(7186) + ServerId + DESEncrypt.Base.Decode(3894) + ProductId + DESEncrypt.Base.Decode(3970) + (int)Web.Lib.PriceType.产品 + DESEncrypt.Base.Decode(6956) + (int)Web.Lib.ArtType.ProductPrice + DESEncrypt.Base.Decode(3928) + AgentUserId + DESEncrypt.Base.Decode(27830) + (BASE_Member == null ? 0 : (int)BASE_Member[DESEncrypt.Base.Decode(778)])).Tables[0].Rows;
                    if (dr.Count <= 0)
                    {
                        Web.Lib.Fast.ShowMsg(DESEncrypt.Base.Decode(68348));
                    }
                    //计算出的结果集
                    string PriceCount = "";
                    PriceCount += Math.Round((decimal)dr[0][DESEncrypt.Base.Decode(68376)], 2) + DESEncrypt.Base.Decode(3864);
                    PriceCount += Math.Round((decimal)dr[0][DESEncrypt.Base.Decode(68396)], 2) + DESEncrypt.Base.Decode(3864);
                    PriceCount += Math.Round((decimal)dr[0][DESEncrypt.Base.Decode(68414)], 2) + DESEncrypt.Base.Decode(3864);
                    PriceCount += Math.Round((decimal)dr[0][DESEncrypt.Base.Decode(68432)], 2) + DESEncrypt.Base.Decode(3864);

                    //查出在此机房下的所有配置项
                    string Specs = DESEncrypt.Base.Decode(9658);
                    // For VPS, the spec filter covers two kinds of rows: rows for this ServerId
                    // under the 机房 price type, and rows for the product's TempId under the VPS
                    // price type. Other types only ask for the server's 机房 rows.
                    if (ClassType == CommonLib.Enums.ClassType.VPS)
                    {
                        Specs += DESEncrypt.Base.Decode(68860) + ServerId + DESEncrypt.Base.Decode(68484) + (int)Web.Lib.PriceType.机房 + DESEncrypt.Base.Decode(4048) + DESEncrypt.Base.Decode(68894) + TempId + DESEncrypt.Base.Decode(68484) + (int)Web.Lib.PriceType.VPS + DESEncrypt.Base.Decode(68924);
                    }
                    else
                    {
                        Specs += DESEncrypt.Base.Decode(68454) + ServerId;
                        Specs += DESEncrypt.Base.Decode(68484) + (int)Web.Lib.PriceType.机房;
                    }

                    Specs = Specs + DESEncrypt.Base.Decode(59134) + (BASE_Member == null ? 0 : (int)BASE_Member[DESEncrypt.Base.Decode(778)]) + DESEncrypt.Base.Decode(1102) + AgentUserId;
                    dr = new BLL.ProductPrice().GetList(Specs).Tables[0].Rows;
                    string PriceString = "";
                    // The labels come from a different set of ArtType values (IP, bandwidth, flow,
                    // and the VPS CPU, memory and disk prices). The entry layout is the same as in
                    // the hosting loop.
                    foreach (DataRow row in dr)
                    {
                        string Name = "";
                        if ((Web.Lib.ArtType)Enum.Parse(typeof(Web.Lib.ArtType), row[DESEncrypt.Base.Decode(68518)].ToString()) == Web.Lib.ArtType.IPPrice)
                        {
                            Name = DESEncrypt.Base.Decode(68932);
                        }
                        if ((Web.Lib.ArtType)Enum.Parse(typeof(Web.Lib.ArtType), row[DESEncrypt.Base.Decode(68518)].ToString()) == Web.Lib.ArtType.BWPrice)
                        {
                            Name = DESEncrypt.Base.Decode(25214);
                        }
                        if ((Web.Lib.ArtType)Enum.Parse(typeof(Web.Lib.ArtType), row[DESEncrypt.Base.Decode(68518)].ToString()) == Web.Lib.ArtType.FlowPrice)
                        {
                            Name = DESEncrypt.Base.Decode(5676);
                        }
                        if ((Web.Lib.ArtType)Enum.Parse(typeof(Web.Lib.ArtType), row[DESEncrypt.Base.Decode(68518)].ToString()) == Web.Lib.ArtType.VPSCPUPrice)
                        {
                            Name = DESEncrypt.Base.Decode(68942);
                        }
                        if ((Web.Lib.ArtType)Enum.Parse(typeof(Web.Lib.ArtType), row[DESEncrypt.Base.Decode(68518)].ToString()) == Web.Lib.ArtType.VPSDDRPrice)
                        {
                            Name = DESEncrypt.Base.Decode(68968);
                        }
                        if ((Web.Lib.ArtType)Enum.Parse(typeof(Web.Lib.ArtType), row[DESEncrypt.Base.Decode(68518)].ToString()) == Web.Lib.ArtType.VPSSATAPrice)
                        {
                            Name = DESEncrypt.Base.Decode(68994);
                        }
                        PriceString += DESEncrypt.Base.Decode(68554) + Name + DESEncrypt.Base.Decode(2148);

                        PriceString += DESEncrypt.Base.Decode(68582) + row[DESEncrypt.Base.Decode(68630)] + DESEncrypt.Base.Decode(8300);
                        PriceString += DESEncrypt.Base.Decode(68650) + row[DESEncrypt.Base.Decode(68696)] + DESEncrypt.Base.Decode(8300);
                        PriceString += DESEncrypt.Base.Decode(68714) + row[DESEncrypt.Base.Decode(68760)] + DESEncrypt.Base.Decode(8300);
                        PriceString += DESEncrypt.Base.Decode(68778) + row[DESEncrypt.Base.Decode(68828)] + DESEncrypt.Base.Decode(8300);
                        PriceString += DESEncrypt.Base.Decode(8300);
                    }
                    // This reply has two sections only: rounded prices and spec entries.
                    Web.Lib.Fast.ShowMsg(PriceCount + DESEncrypt.Base.Decode(68850) + PriceString);
                    return;
                }
                #endregion
            }
            #endregion

            #region 硬件租用、购买价格计算
            // Hardware price: the id is read with the same key as ProductId but used as ServerId,
            // and the buyer is resolved from a posted user name within this agent. No output is
            // written when the regex check returns early or when no member is found.
            if (Action.Equals(DESEncrypt.Base.Decode(68198)))
            {
                //硬件租用价格计算
                int ServerId = CommonLib.GetRequest.GetInt32(DESEncrypt.Base.Decode(1060), CommonLib.Method.Post);
                string UserName = CommonLib.GetRequest.GetString(DESEncrypt.Base.Decode(1280), CommonLib.Method.Post, "");
                // The branch returns without output when the posted name matches Regex_UserName.
                if (new Regex(CommonLib.RegexString.Regex_UserName).IsMatch(UserName))
                {
                    return;
                }
                Model.Member mMember = new BLL.Member().GetModel(DESEncrypt.Base.Decode(1382) + EscapeSql(UserName) + DESEncrypt.Base.Decode(738) + AgentUserId);
                if (mMember == null)
                {
                    return;
                }
                int Year = CommonLib.GetRequest.GetInt32(DESEncrypt.Base.Decode(20020), CommonLib.Method.Post);

                string BashId = CommonLib.GetRequest.GetString(DESEncrypt.Base.Decode(69022), CommonLib.Method.Post, "");
                // The posted ids are split on commas and each part is converted with 0 as the
                // fallback, so "3,,5" gives [3, 0, 5] and an empty value gives [0].
                string[] Ids = BashId.Split(',');
                List<int> ProIds = new List<int>();
                for (int i = 0; i < Ids.Length; i++)
                {
                    ProIds.Add(CommonLib.ToObj.GetInt32(Ids[i], 0));
                }
                int[] Pids = ProIds.ToArray();
                int Type = CommonLib.GetRequest.GetInt32(DESEncrypt.Base.Decode(69038), CommonLib.Method.Post);

                // The price comes from Fast.GetBuyPrice, using the member's id rather than the
                // posted name, and a decoded suffix is appended.
                Web.Lib.Fast.ShowMsg(Web.Lib.Fast.GetBuyPrice(ServerId, mMember.id, Year, Pids, Type) + DESEncrypt.Base.Decode(67902));
                return;
            }

            #endregion

            #region 域名购买价格计算
            // Domain price: the member is resolved from the posted user name, and the domain from
            // the posted id. Both must exist before any price is looked up.
            if (Action.Equals(DESEncrypt.Base.Decode(68224)))
            {
                //购买价格计算
                int DomainId = CommonLib.GetRequest.GetInt32(DESEncrypt.Base.Decode(1060), CommonLib.Method.Post);
                string UserName = CommonLib.GetRequest.GetString(DESEncrypt.Base.Decode(1280), CommonLib.Method.Post, "");
                if (new Regex(CommonLib.RegexString.Regex_UserName).IsMatch(UserName))
                {
                    return;
                }
                Model.Member mMember = new BLL.Member().GetModel(DESEncrypt.Base.Decode(178) + AgentUserId + DESEncrypt.Base.Decode(69056) + EscapeSql(UserName) + DESEncrypt.Base.Decode(1624));
                int Year = CommonLib.GetRequest.GetInt32(DESEncrypt.Base.Decode(20020), CommonLib.Method.Post);
                int Plan = CommonLib.GetRequest.GetInt32(DESEncrypt.Base.Decode(19540), CommonLib.Method.Post);
                Model.DomainList mDomainList = new BLL.DomainList().GetModel(DomainId);
                if (mMember == null || mDomainList == null)
                {
                    return;
                }
                // The price record is chosen by the domain's root and type, the member and the
                // posted plan.
                Model.DomainPrice mDomainPrice = Web.Lib.DomainPriceHelper.GetDomainBuyPrice(mDomainList.DomainRoot, mDomainList.DomainType, mMember.id, Plan);
                decimal NewPrice = new decimal();
                // The first year is charged at Price and each later year at UpdatePrice. For
                // example, with Price 50, UpdatePrice 60 and Year 3, the result is 50 + 60 × 2 =
                // 170, and Year 1 gives Price alone.
                NewPrice = (mDomainPrice.Price + (mDomainPrice.UpdatePrice * (Year - 1)));
                Web.Lib.Fast.ShowMsg(NewPrice + DESEncrypt.Base.Decode(67902));
                return;
            }

            #endregion
        }

        /// <summary>
        /// Returning false makes ASP.NET create a new handler for each request, so BASE_Member and
        /// AgentUserId are worked out again from that request's state.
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

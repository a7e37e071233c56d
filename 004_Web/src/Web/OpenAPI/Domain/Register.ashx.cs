/*
 * Handles one domain-registration request from start to finish in ProcessRequest. It reads every
 * registrant, admin-contact and DNS field from Pars and validates them; each failed check sets ret
 * to a failure state with an APIError name and passes it to Fast.ShowMsg. After validation it
 * rejects a domain already recorded under the same type, loads the domain provider setting, and
 * confirms the balance through DomainPriceHelper.CheckBuyMoney. The writes then run in a fixed
 * order: the DomainUser record is added first so its id exists, the charge is taken with a
 * timestamp serial, and an Order row reuses that id and serial. Only then is the registrar called,
 * and its boolean result picks the final message.
 */
using BLL;
using CommonLib;
using CommonLib.API;
using CommonLib.Enums;
using Model;
using System;
using System.Data;
using System.Web;
using Web.Lib;

namespace Web.OpenAPI.Domain
{
    /// <summary>
    /// 提供注册域名功能
    /// </summary>
    public class Register : Common, IHttpHandler
    {
        /// <summary>
        /// Pars, ret and OpenId come from Common. OpenId serves as the paying account in the price
        /// check and the charge, and as the order's UserId.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            string Domain = Pars["Domain"];             //域名
            string DomainRoot = Pars["DomainRoot"];     //域名后缀
            // BuyTime is the number of years. ToObj.GetInt32 is given 2 as its second argument,
            // and any value of zero or below is rejected further down.
            int BuyTime = ToObj.GetInt32(Pars["BuyTime"], 2);         //购买年限
            string CheckChinese = Pars["CheckChinese"];               //简体中文单位勾选 注册人 简体中文域名后缀 单位
            string uname1 = Pars["uname1"];             //注册人中文单位名称
            string uname2 = Pars["uname2"];             //注册人英文单位名称
            string rname1 = Pars["rname1"];             //注册人或单位负责人中文名称
            string rname2 = Pars["rname2"];             //注册人或单位负责人英文名称
            string uaddr2 = Pars["uaddr2"];             //注册人中文地址
            string uaddr1 = Pars["uaddr1"];             //注册人英文地址
            string uemail = Pars["uemail"];             //注册人email地址
            string uname3 = Pars["uname3"];             //注册单位拼音
            string uname4 = Pars["uname4"];             //注册单位缩写
            string location = Pars["location"];         //注册单位所在地址 
            string entitytype = Pars["entitytype"];      //实体类型 如果是域名后缀.cn结尾参数必须
            string certtype = Pars["certtype"];         //证件类型 如果是域名后缀.cn结尾参数必须
            string certcode = Pars["certcode"];         //证件号码
            string dns1 = Pars["dns1"];                 //主域名服务器
            string dns2 = Pars["dns2"];                 //辅域名服务器
            string trade = Pars["trade"];               //所属行业
            string ufaxc = Pars["ufaxc"];               //注册人传真区号 传真区号+传真号码不可以超过12位
            string ufaxn = Pars["ufaxn"];               //注册人传真号码 号码中不要包括“-”，可以是数字和“（）”
            string ufaxa = Pars["ufaxa"];               //注册人传真区号 传真区号+传真号码不可以超过12位
            string ufaxe = Pars["ufaxe"];               //注册人传真分机
            string utelc = Pars["utelc"];               //注册人电话区号 区号+电话号码不可以超过12位
            string uteln = Pars["uteln"];               //注册人电话号码 电话作为管理员查询到投诉信息唯一联系方式，请及时跟踪反馈
            string utela = Pars["utela"];               //注册人电话区号 区号+电话号码不可以超过12位
            string utele = Pars["utele"];               //注册人电话分机            
            string CTCode = Pars["CTCode"];             //地区编号               
            string ust = Pars["ust"];                   //注册人所在国家缩写               
            string uzip = Pars["uzip"];                 //注册人邮政编码              
            string AppState = Pars["AppState"];         //是否管理人邮寄方信息和注册人一致
            string aname1 = Pars["aname1"];             //管理联系人中文名称
            string aname2 = Pars["aname2"];             //管理联系人英文
            string atelc = Pars["atelc"];               //管理人电话区号 电话作为管理员查询到投诉信息唯一联系方式，请及时跟踪反馈
            string atele = Pars["atele"];               //管理人电话分机
            string ateln = Pars["ateln"];               //管理人电话号码
            string atela = Pars["atela"];               //管理人电话区号
            string afaxc = Pars["afaxc"];               //管理人传真区号
            string afaxn = Pars["afaxn"];               //管理人传真号码
            string afaxa = Pars["afaxa"];               //管理人传真区号
            string afaxe = Pars["afaxe"];               //管理人传真分机
            string aemail = Pars["aemail"];             //联系人邮件E
            string uincode = Pars["uincode"];           //uin编码

            // The full name is plain concatenation, so the dot must come with one of the two
            // parts: "example" + ".com" gives "example.com". This joined value feeds the format
            // regex, the Chinese-character test and the charge.
            string OnlyDomain = Domain + DomainRoot;   

            if (!Helper.CheckRegex(OnlyDomain, CommonLib.RegexString.RegEx_Domain))
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.域名格式不正确.ToString();
                Fast.ShowMsg(ret);
            }

            if (BuyTime <= 0)
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.注册年限不能小于1.ToString();
                Fast.ShowMsg(ret);
            }

            //注册简体中文域名在gname_cn节点下注册且设置gname_type属性为person或entity
            string gname_cn = "";
            // gname_cn picks the contact category that later checks and DType depend on. A name
            // containing Chinese characters becomes xml_Entity when CheckChinese is exactly "0",
            // and xml_Person for any other value including null. Every other name becomes
            // xml_Unit.
            if (Helper.StrIsCH(OnlyDomain))
            {
                if (CheckChinese == "0")
                {
                    gname_cn = CommonLib.API.APIConstant.xml_Entity;
                }
                else
                {
                    gname_cn = CommonLib.API.APIConstant.xml_Person;
                }
            }
            else
            {
                gname_cn = CommonLib.API.APIConstant.xml_Unit;
            }


            // Registrant names, both addresses and the email are required in every category, and
            // each empty or null value reports its own APIError. The email is only tested for
            // being non-empty here.
            if (string.IsNullOrEmpty(uname1))
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.注册人中文单位名称不能为空.ToString();
                Fast.ShowMsg(ret);
            }

            if (string.IsNullOrEmpty(uname2))
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.注册人中文单位名称不能为空.ToString();
                Fast.ShowMsg(ret);
            }

            if (string.IsNullOrEmpty(rname1))
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.注册人或单位负责人中文名称不能为空.ToString();
                Fast.ShowMsg(ret);
            }

            if (string.IsNullOrEmpty(rname2))
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.注册人或单位负责人英文名称不能为空.ToString();
                Fast.ShowMsg(ret);
            }

            if (string.IsNullOrEmpty(uaddr1))
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.注册人英文地址不能为空.ToString();
                Fast.ShowMsg(ret);
            }

            if (string.IsNullOrEmpty(uaddr2))
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.注册人中文地址不能为空.ToString();
                Fast.ShowMsg(ret);
            }

            if (string.IsNullOrEmpty(uemail))
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.注册人email地址不能为空.ToString();
                Fast.ShowMsg(ret);
            }

            // Location, pinyin and abbreviation are required only for the two Chinese-character
            // categories, entity and person. Unit-category domains skip these checks.
            if (gname_cn == APIConstant.xml_Entity||gname_cn== APIConstant.xml_Person)
            {
                if (string.IsNullOrEmpty(location))
                {
                    ret.ReturnState = false;
                    ret.BackInfo = APIError.注册单位所在地址不能为空.ToString();
                    Fast.ShowMsg(ret);
                }

                if (string.IsNullOrEmpty(uname3))
                {
                    ret.ReturnState = false;
                    ret.BackInfo = APIError.注册单位拼音不能为空.ToString();
                    Fast.ShowMsg(ret);
                }

                if (string.IsNullOrEmpty(uname4))
                {
                    ret.ReturnState = false;
                    ret.BackInfo = APIError.注册单位缩写不能为空.ToString();
                    Fast.ShowMsg(ret);
                }
            }

            // Both suffix tests use Contains on the lower-cased DomainRoot. Any suffix that
            // contains the constant anywhere therefore triggers the certificate or uin
            // requirements, not only an exact match.
            if (DomainRoot.ToLower().Contains(CommonLib.API.APIConstant.DomainRoot_CN))
            {
                if (string.IsNullOrEmpty(certcode))
                {
                    ret.ReturnState = false;
                    ret.BackInfo = APIError.域名证件号码不能为空.ToString();
                    Fast.ShowMsg(ret);
                }

                if (string.IsNullOrEmpty(certtype))
                {
                    ret.ReturnState = false;
                    ret.BackInfo = APIError.域名证件类型不能为空.ToString();
                    Fast.ShowMsg(ret);
                }

                if (string.IsNullOrEmpty(entitytype))
                {
                    ret.ReturnState = false;
                    ret.BackInfo = APIError.域名实体类型不能为空.ToString();
                    Fast.ShowMsg(ret);
                }
            }

            if (DomainRoot.ToLower().Contains(CommonLib.API.APIConstant.DomainRoot_HK))
            {
                if (string.IsNullOrEmpty(uincode))
                {
                    ret.ReturnState = false;
                    ret.BackInfo = APIError.域名uin编码不能为空.ToString();
                    Fast.ShowMsg(ret);
                }
            }
            // For each phone and fax pair the area code may be empty, but when given it must be
            // numeric. The number itself always goes through Helper.IsNumeric.
            if (!string.IsNullOrEmpty(ufaxa) && !Helper.IsNumeric(ufaxa))
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.注册人传真区号必须为数字.ToString();
                Fast.ShowMsg(ret);
            }

            if (!Helper.IsNumeric(ufaxn))
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.注册人传真号必须为数字.ToString();
                Fast.ShowMsg(ret);
            }

            // The length limit counts area code and number as one concatenated string: "010" +
            // "1234567890" is 13 characters and is rejected. With an empty area code, only the
            // number is counted.
            if ((ufaxa + ufaxn).Length > 12)
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.注册人传真区号加传真号不能大于12位.ToString();
                Fast.ShowMsg(ret);
            }

            if (!string.IsNullOrEmpty(utela) && !Helper.IsNumeric(utela))
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.注册人电话区号必须为数字.ToString();
                Fast.ShowMsg(ret);
            }

            if (!Helper.IsNumeric(uteln))
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.注册人电话号码必须为数字.ToString();
                Fast.ShowMsg(ret);
            }

            if ((utela + uteln).Length > 12)
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.注册人电话区号加电话号不能大于12位.ToString();
                Fast.ShowMsg(ret);
            }

            // An invalid region code is replaced rather than rejected. A non-numeric value such as
            // "abc", or one longer than six characters such as "1234567", becomes "1".
            if (!Helper.IsNumeric(CTCode))
            {
                CTCode = "1";
            }

            if (CTCode.Length > 6)
            {
                CTCode = "1";
            }
            //是否管理人邮寄方信息和注册人一致
            if ((AppState ?? "").ToLower() != APIConstant.AppState_YES)
            {
                // This block runs only when AppState, lower-cased, differs from AppState_YES,
                // meaning the admin contact is supplied separately. The Chinese admin name is then
                // always required, and the English admin name only for unit-category domains.
                if (string.IsNullOrEmpty(aname1))
                {
                    ret.ReturnState = false;
                    ret.BackInfo = APIError.管理联系人中文名称不能为空.ToString();
                    Fast.ShowMsg(ret);
                }

                if (gname_cn == APIConstant.xml_Unit)
                {
                    if (string.IsNullOrEmpty(aname2))
                    {
                        ret.ReturnState = false;
                        ret.BackInfo = APIError.管理联系人英文不能为空.ToString();
                        Fast.ShowMsg(ret);
                    }
                }


                // Unlike the registrant email, which is only checked for being non-empty, the
                // admin email must match Regex_EMail.
                if (!Helper.CheckRegex(aemail, CommonLib.RegexString.Regex_EMail))
                {
                    ret.ReturnState = false;
                    ret.BackInfo = APIError.邮件格式错误.ToString();
                    Fast.ShowMsg(ret);
                }

                if (!string.IsNullOrEmpty(atela) && !Helper.IsNumeric(atela))
                {
                    ret.ReturnState = false;
                    ret.BackInfo = APIError.管理人电话区号必须为数字.ToString();
                    Fast.ShowMsg(ret);
                }

                if (!Helper.IsNumeric(ateln))
                {
                    ret.ReturnState = false;
                    ret.BackInfo = APIError.管理人电话号码必须为数字.ToString();
                    Fast.ShowMsg(ret);
                }

                // The admin phone and fax pairs follow the same rules as the registrant's: an
                // optional numeric area code, a number that must pass IsNumeric, and at most 12
                // characters combined.
                if ((atela + ateln).Length > 12)
                {
                    ret.ReturnState = false;
                    ret.BackInfo = APIError.管理人电话区号加电话号不能大于12位.ToString();
                    Fast.ShowMsg(ret);
                }

                if (!string.IsNullOrEmpty(afaxa) && !Helper.IsNumeric(afaxa))
                {
                    ret.ReturnState = false;
                    ret.BackInfo = APIError.管理人传真区号必须为数字.ToString();
                    Fast.ShowMsg(ret);
                }

                if (!Helper.IsNumeric(afaxn))
                {
                    ret.ReturnState = false;
                    ret.BackInfo = APIError.管理人传真号码必须为数字.ToString();
                    Fast.ShowMsg(ret);
                }

                if ((afaxa + afaxn).Length > 12)
                {
                    ret.ReturnState = false;
                    ret.BackInfo = APIError.管理人传真区号加传真号不能大于12位.ToString();
                    Fast.ShowMsg(ret);
                }
            }


            // Country abbreviation and postcode are required on every request, whether or not a
            // separate admin contact was given. uzip is only tested for being empty.
            if (string.IsNullOrEmpty(ust))
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.注册人所在国家缩写不能为空.ToString();
                Fast.ShowMsg(ret);
            }

            if (string.IsNullOrEmpty(uzip))
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.注册人邮政编码错误.ToString();
                Fast.ShowMsg(ret);
            }

            // DType records the category: unit domains take the integer value of DomainType.实名,
            // and both Chinese-character categories take DomainType.包年. GetHashCode on an
            // int-based enum yields that integer.
            int DType = gname_cn == APIConstant.xml_Unit ? DomainType.实名.GetHashCode() : DomainType.包年.GetHashCode();

            BLL.DomainUser user = new BLL.DomainUser();

            // The duplicate filter is built as SQL text with single quotes doubled and null
            // treated as empty, so "o'k" becomes "o''k". The same name under a different DType
            // does not count as a duplicate.
            int ret_Status = user.GetRecordCount(" Domain='" + (Domain ?? "").Replace("'", "''") + "' and DomainRoot='" + (DomainRoot ?? "").Replace("'", "''") + "' and DomainType=" + DType);
            if (ret_Status > 0)
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.订单已经存在.ToString();
                Fast.ShowMsg(ret);
            }

            BLL.APISetting api=new BLL.APISetting();
            // The provider setting is the default domain-use APISetting. Its APIType is
            // copied onto the record and also passed to the price check and the charge.
            Model.APISetting setModel = api.GetModel(" UseType="+APIUseType.域名.GetHashCode()+" and DefaultAPI= 1" );
            if (setModel==null)
            {
                ret.BackInfo = APIError.服务商未配置接口.ToString();
                ret.ReturnState = false;
                Fast.ShowMsg(ret);
            }
            //接口处理
            Model.DomainUser model = new Model.DomainUser();
            // The record takes the request fields as received. ManageUrl and APIBackStr start
            // empty, and State starts at the OrderState.待审核 value.
            model.AddDate = System.DateTime.Now;                    //添加日期
            model.aemail = aemail;                                //管理员email地址
            model.afaxa = afaxa;                                    //管理人员传真区号
            model.afaxc = afaxc;                                    //管理员传真区号
            model.afaxe = afaxe;                                    //管理联系人传真分机
            model.afaxn = afaxn;                                    //管理员传真号码
            model.aname1 = aname1;                                  //管理联系人名称
            model.aname2 = aname2;                                  //管理联系人英文
            model.APIBackStr = "";                                  //接口返回值

            model.APIType = setModel.APIType;               //接口类型 gofficial gdollar
            model.atela = atela;                                    //管理员电话区号
            model.atelc = atelc;                                    //管理员电话区号
            model.atele = atele;                                    //管理员电话分机
            model.ateln = ateln;                                    //管理员电话号码
            model.BuyTime = BuyTime;                              //注册年限
            model.certcode = certcode;                                //证件号码
            model.certtype = certtype;                                //证件类型
            model.CTCode = CTCode;                                  //地区代码
            model.dns1 = dns1;                                        //主域名服务器
            model.dns2 = dns2;                                        //辅域名服务器
            model.Domain = Domain;                                    //域名
            model.DomainRoot = DomainRoot;
            model.DomainType = DType;              //域名类型
            model.entitytype = entitytype;                            //实体类型
            //gencentity/generic/companyentity/ companyentity（公司） / governmententity / publicentity(公共机构)
            model.location = location;                                //注册实体所在地址 
            model.ManageUrl = "";                                 //管理域名地址
            model.PassWord = Helper.RandNum(6);                  //密码
            model.RegDate = System.DateTime.Now;                    //注册时间
            model.rname1 = rname1;                                //注册人或单位负责人中文名称
            model.rname2 = rname2;                                  //注册人或单位负责人英文名称
            model.State = OrderState.待审核.GetHashCode();                               //订单状态
            model.trade = trade;                                    //行业
            model.uaddr1 = uaddr1;                                  //注册人英文国家地址
            model.uaddr2 = uaddr2;                                  //注册中文国家地址
            model.uemail = uemail;                                  //注册人email
            model.ufaxa = ufaxa;                                    //注册人传真区号
            model.ufaxc = ufaxc;                                    //注册人传真区号
            model.ufaxe = ufaxe;                                    //注册人传真分机
            model.ufaxn = ufaxn;                                    //注册人传真号码
            model.uincode = uincode;                                //uin编码
            model.uname1 = uname1;                                //注册人中文单位名称
            model.uname2 = uname2;                                  //注册人英文单位名称
            model.uname3 = uname3;                                  //注册单位拼音
            model.uname4 = uname4;                                  //注册单位缩写
            model.ust = ust;                                          //xx字母缩写 国家
            model.utela = utela;                                    //注册人电话区号
            model.utelc = utelc;                                    //注册人电话区号
            model.utele = utele;                                    //注册人电话分机
            model.uteln = uteln;                                    //注册人电话号码
            model.uzip = uzip;                                      //注册人邮政编码

            string PriceIdStr = "";
            // CheckBuyMoney runs before anything is written. PriceIdStr is passed by ref, and on
            // failure its text becomes the message sent back to the caller.
            if (!Lib.DomainPriceHelper.CheckBuyMoney(model.DomainRoot, model.DomainType, BuyTime, OpenId, model.APIType, "", ref PriceIdStr))
            {
                ret.ReturnState = false;
                ret.BackInfo = PriceIdStr;
                Fast.ShowMsg(ret);

            }

            //先保存订单 
            model.id = user.Add(model);

            //订单入账
            DateTime SN = DateTime.Now;
            // The domain record is saved just above, so model.id is known at this point. Sn_Str,
            // the current time formatted with ConstSQL.DateTime_Simple, is given to both the
            // charge and the order row so the two share one serial.
            string Sn_Str = SN.ToString(ConstSQL.DateTime_Simple);
            Lib.DomainPriceHelper.TakeOffMoney(OnlyDomain, model.DomainType, BuyTime, OpenId, model.APIType, Sn_Str);

            Model.Order orderModel = new Model.Order();
            BLL.Order orderBll = new BLL.Order();
            orderModel.IsDate = true;
            orderModel.BuyDate = System.DateTime.Now.Date;
            orderModel.CanUpdate = true;       
            orderModel.ClassType = ClassType.Domain.GetHashCode();             //分类
            orderModel.ControlId = model.id;                    //域名订单ID
            // EndDate is today's date with the time cleared, plus BuyTime years. A purchase on day
            // D with BuyTime 2 ends on the same calendar day two years later.
            DateTime dt_EndDate = System.DateTime.Now.Date.AddYears(BuyTime);
            orderModel.EndDate = dt_EndDate;
            orderModel.OrderName = model.Domain + model.DomainRoot;
            orderModel.SN = Sn_Str;
            // AgentUserId always comes from BLL.SysApplication.AgentUser(), never from the
            // request, and PlaceId and ProductId are fixed at 0.
            orderModel.AgentUserId = BLL.SysApplication.AgentUser();                   //固定调用平台代理     
            orderModel.UserId = OpenId;
            orderModel.PlaceId = 0;
            orderModel.DiyPar = "";
            orderModel.ProductId = 0;           
            // The billing row is added after the charge. ControlId links it to the DomainUser
            // record by that record's id.
            orderBll.Add(orderModel);


            bool returnValue = false;
            //返回值由API 处理
            returnValue = API.Domain.DomainHelper.CreateDomain(model);

            // The domain record, the charge and the order row written above stay in place whatever
            // CreateDomain returns. Only ReturnState and the APIError text differ, and the failure
            // text states that the order was kept.
            if (returnValue)
            {
                ret.ReturnState = true;
                ret.BackInfo = APIError.开通成功.ToString();
                Fast.ShowMsg(ret);
            }
            else
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.开通失败且订单已保存.ToString();
                Fast.ShowMsg(ret);
            }

        }       

        /// <summary>
        /// Returning false makes ASP.NET create a new handler instance for each request instead of
        /// reusing this one.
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

/*
 * Creates, renews, deletes and opens management pages for customer orders, with a separate handler
 * for each product class. The abstract Control holds the purchase inputs and the current
 * ModelProduct, and InSertOrder turns them into an Order row with a computed end date. Domain
 * carries out the flow for ClassType.域名. Helper.GetOrderHandel maps an order's stored ClassType
 * integer to a handler. Helper's static methods load the order, set the handler's OrderModel, then
 * call its overridden method. ReNew charges the customer and writes a pending OrderRenew row
 * first, and only then calls the handler's Renew, which finds that row through ReNewSN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using System.Web;
using CommonLib.Enums;
using MySql.Data.MySqlClient;
using System.Data;
using Newtonsoft.Json;
using System.Data.OracleClient;

namespace Web.OrderControl
{
    /// <summary>
    /// Base for per-class order handlers: the properties hold one purchase request, and subclasses
    /// set ModelProduct before calling InSertOrder.
    /// </summary>
    public abstract class Control:IOrder 
    {
        protected Int32 _userid;
        protected bool _isfree = false;
        protected Int32 _freedays = 0;
        protected Int32 _buytimelength;
        /// <summary>
        /// Defaults to 1, which InSertOrder and GetBuyEndDate treat as a count of months.
        /// </summary>
        protected Int32 _datetype = 1;
        protected Int32 _productid = 1;
        /// <summary>
        /// Starts as null; InSertOrder loops over the array passed to it, so a null argument there
        /// throws NullReferenceException.
        /// </summary>
        protected Int32[] _diypar;
        protected string _orderpayprice = "";
        protected string _ordersn = "";
        protected string _renewsn = "";

        /// <summary>
        /// InSertOrder reads CanUpdate, ClassType, FreeDays, ProductName and id from ModelProduct,
        /// so it must describe the product being bought before that call.
        /// </summary>
        protected BLL.Product BLLProduct = new BLL.Product();
        protected Model.Product ModelProduct = new Model.Product();
        protected BLL.Order BLLOrder = new BLL.Order();
        /// <summary>
        /// Public so that Helper can put a loaded order here before calling Renew, GoToManager or
        /// DelOrder; InSertOrder also fills this same instance.
        /// </summary>
        public Model.Order OrderModel = new Model.Order();
        public abstract CommonLib.ReturnModel CreateOrder();
        public abstract bool DelOrder();
        public abstract CommonLib.ReturnModel Renew();
        public abstract void GoToManager();

        public string SystemAPIUrl
        {
            get
            {
                return "http://"+HttpContext.Current.Request.Url.Host+":"+HttpContext.Current.Request.Url.Port+"/";
            }
        }

        

        public String OrderSN
        {
            get { return _ordersn; }
            set { _ordersn = value; }
        }
        public String ReNewSN
        {
            get { return _renewsn; }
            set { _renewsn = value; }
        }
        

        protected string OrderPayPrice
        {
            get { return _orderpayprice; }
            set { _orderpayprice = value; }
        }

        

        public Int32[] DiyPar
        {
            get { return _diypar; }
            set { _diypar = value; }
        }

        public Int32 UserId
        {
            get { return _userid; }
            set { _userid = value; }
        }

        public bool IsFree
        {
         get { return _isfree; }
           set { _isfree = value; }
        }

        public Int32 FreeDays
        {
            get { return _freedays; }
            set { _freedays = value; }
        }
        
        public Int32 BuyTimeLength
        {
            get { return _buytimelength; }
            set { _buytimelength = value; }
        }

        public Int32 DateType
        {
            get { return _datetype; }
            set { _datetype = value; }
        }
        public Int32 ProductId
        {
            get { return _productid; }
            set { _productid = value; }
        }
        


        /// <summary>
        /// Fills OrderModel from ModelProduct and the arguments, derives EndDate, saves the order
        /// through BLLOrder.Add, and returns the OrderSN it was given unchanged.
        /// </summary>
        protected string InSertOrder(int ControlId, string OrderSN, Int32[] DiyPar, Int32 PlaceId,bool IsDate)
        { 
            OrderModel.IsDate = IsDate;
            OrderModel.BuyDate = DateTime.Now.Date;
            OrderModel.CanUpdate = ModelProduct.CanUpdate;
            OrderModel.ClassType = ModelProduct.ClassType;
            OrderModel.ControlId = ControlId;
            // With IsDate false the end date stays at today's date, unless IsFree replaces it
            // below.
            DateTime EndDate = DateTime.Now.Date;
            if (IsDate)
            {
                // Domain orders count BuyTimeLength as years whatever DateType holds.
                if (ClassType.域名.GetHashCode() == OrderModel.ClassType)
                {
                    EndDate = DateTime.Now.Date.AddYears(BuyTimeLength);
                }
                else
                {

                    // DateType 1 to 4 means months, quarters, half years or years; BuyTimeLength 2
                    // with DateType 3 gives today plus 12 months. Any other DateType leaves
                    // EndDate at today.
                    switch (DateType)
                    {
                        case 1:
                            EndDate = DateTime.Now.Date.AddMonths(BuyTimeLength);
                            break;
                        case 2:
                            EndDate = DateTime.Now.Date.AddMonths(BuyTimeLength * 3);
                            break;
                        case 3:
                            EndDate = DateTime.Now.Date.AddMonths(BuyTimeLength * 6);
                            break;
                        case 4:
                            EndDate = DateTime.Now.Date.AddYears(BuyTimeLength);
                            break;

                    }
                }

            }
            // A free order ends ModelProduct.FreeDays after today, ignoring the computed date and
            // IsDate. The FreeDays property is not read here.
            OrderModel.EndDate = IsFree ? DateTime.Now.Date.AddDays(ModelProduct.FreeDays) : EndDate;
            OrderModel.OrderName = ModelProduct.ProductName;
            OrderModel.SN = OrderSN;
            OrderModel.AgentUserId = BLL.SysApplication.AgentUser();
            OrderModel.UserId = UserId;
            OrderModel.PlaceId = PlaceId;

            // Joins the parameters with commas and trims the trailing comma: {3,5,7} becomes
            // "3,5,7" and an empty array becomes "". Helper.ReNew splits this string back into
            // integers.
            string DiyParString = "";
            foreach (int par in DiyPar)
            {
                DiyParString += par + ",";

            }
            DiyParString = DiyParString.Trim(',');
            OrderModel.DiyPar = DiyParString;








            OrderModel.ProductId = ModelProduct.id;
            BLLOrder.Add(OrderModel);
            return OrderSN;



        }

        /// <summary>
        /// Returns HTML for a hidden-field form followed by a script that submits it as soon as the
        /// browser runs it. With FormId "f" and one pair a=1 it gives one hidden input named a and
        /// the script document.f.submit(). Enumerating FM.Pars must yield string keys that also
        /// index it.
        /// </summary>
        public static string GetHTMLForm(FormModel FM)
        {
            string url = "";
            url = "<form id=\"" + FM.FormId + "\" name=\"" + FM.FormId + "\" action=\"" + FM.action + "\" method=\"" + FM.method + "\">";
            foreach (string k in FM.Pars)
            {
                url += "<input type=\"hidden\" name=\"" + k + "\" id=\"" + k + "\" value=\"" + FM.Pars[k] + "\"/>";
            }
            url = url + "</form>"
                + "<script type=\"text/javascript\">"
                + "document."+FM.FormId+".submit();"
                + "</script>";
            return url;
        }

       
        

    }

    /// <summary>
    /// Handler for ClassType.域名, whose ControlId points at a DomainUser row.
    /// </summary>
    public class Domain : Control
    {
        BLL.DomainList bdl = new BLL.DomainList();
        BLL.DomainUser bdu = new BLL.DomainUser();

        /// <summary>
        /// Asks the domain API for management details of OrderModel.id. BackInfo holds a string
        /// dictionary with the keys "areadyBand" and "url".
        /// </summary>
        public override void GoToManager()
        {
            CommonLib.ReturnModel rm = API.Domain.DomainHelper.GoToManage(OrderModel.id);
            if (!rm.ReturnState)
            {
                Web.Lib.Fast.ShowMsg("错误", rm.BackInfo.ToString(), "");
            }
            Dictionary<string, string> dic = (Dictionary<string, string>)rm.BackInfo;
            if (dic["areadyBand"] == "true")
            {
                // Passing true ends the current response after the redirect.
                HttpContext.Current.Response.Redirect(dic["url"], true);
            }
            else
            {
                // When the account is not bound, the url value is written as the response body and
                // the response is ended.
                HttpContext.Current.Response.Write(dic["url"]);
                HttpContext.Current.Response.End();
            }  
                
        }

        /// <summary>
        /// Steps run in this order: bind the request to a DomainUser, check the balance, reject
        /// duplicates, save the DomainUser, charge, save the order, then call the registration API.
        /// On success BackInfo is the order serial number.
        /// </summary>
        public override CommonLib.ReturnModel CreateOrder()
        {
            CommonLib.ReturnModel rm = new CommonLib.ReturnModel();
            Model.DomainUser DomainUserModel = new Model.DomainUser();
            string DomainPayInfo = "";
            // Bind fills DomainUserModel and DomainPayInfo by reference; a false result returns
            // DomainPayInfo as the error text.
            if (bdu.Bind(ref DomainUserModel, ref DomainPayInfo))
            {
                string msg = "";
                // A failed price check returns msg before anything is written or charged.
                if (!Web.Lib.DomainPriceHelper.CheckBuyMoney(DomainUserModel.DomainRoot, DomainUserModel.DomainType, this.BuyTimeLength, this.UserId, DomainUserModel.APIType, "", ref msg))
                {
                    rm.ReturnState = false;
                    rm.BackInfo = msg;
                    return rm;
                }

                //检查域名是否被购买过
                int getd = bdu.GetRecordCount("Domain='" + (DomainUserModel.Domain ?? "").Replace("'", "''") + "' and DomainRoot='" + (DomainUserModel.DomainRoot ?? "").Replace("'", "''") + "' and DomainType=" + DomainUserModel.DomainType);
                // Any existing row with the same Domain, DomainRoot and DomainType rejects the
                // order. Single quotes were doubled so they stay inside the SQL literals, and null
                // names were compared as empty strings.
                if (getd > 0)
                {
                    rm.ReturnState = false;
                    rm.BackInfo = "域名已经被购买";
                    return rm;
                }

                // The new row id becomes the order's ControlId below, and DelOrder later deletes
                // by that id.
                DomainUserModel.id = bdu.Add(DomainUserModel);




                // The time-based serial number is shared by the charge record and the order's SN.
                string sn = DateTime.Now.ToString(CommonLib.Globals.DDTT);


                // The charge and the order row are written before CreateDomain runs, so a false
                // result from it leaves both in place and returns a fixed message.
                Web.Lib.DomainPriceHelper.TakeOffMoney(DomainUserModel.Domain + DomainUserModel.DomainRoot, DomainUserModel.DomainType, this.BuyTimeLength, this.UserId, DomainUserModel.APIType, sn);




                // A fresh product stands in for a catalogue entry. InSertOrder takes the name from
                // the full domain, ClassType 域名 and FreeDays 0 from here, and id keeps its
                // default.
                ModelProduct = new Model.Product();
                ModelProduct.CanUpdate = true;
                ModelProduct.ClassType = ClassType.域名.GetHashCode();
                ModelProduct.FreeDays = 0;

                ModelProduct.ProductName = DomainUserModel.Domain + DomainUserModel.DomainRoot;

                // IsDate true with class 域名 makes the end date today plus BuyTimeLength years;
                // PlaceId is 0 and the empty array stores DiyPar as "".
                InSertOrder(DomainUserModel.id, sn, new Int32[] { }, 0, true);


                bool createdomain = false;
                createdomain = API.Domain.DomainHelper.CreateDomain(DomainUserModel);

                ModelProduct.SellNum += 1;
                BLLProduct.Update(ModelProduct);

                

                if (createdomain)
                {
                    rm.ReturnState = true;
                    rm.BackInfo = sn;
                    return rm;
                }
                else
                {
                    rm.ReturnState = false;
                    rm.BackInfo = "域名注册失败";
                    return rm;
                }

                
                
            }
            else
            {

                rm.ReturnState = false;
                rm.BackInfo = DomainPayInfo;
                return rm;




            }
        }

        /// <summary>
        /// Removes only the DomainUser row named by ControlId and always reports true;
        /// Helper.DelOrder deletes the order row afterwards.
        /// </summary>
        public override bool DelOrder()
        {
            BLL.DomainUser bdu = new BLL.DomainUser();
            bdu.Delete(OrderModel.ControlId);
            return true;
        }

        /// <summary>
        /// Loads the unfinished OrderRenew row whose SN equals ReNewSN, which Helper.ReNew adds
        /// just before calling this. A failure message is HTML-encoded before it is returned.
        /// </summary>
        public override CommonLib.ReturnModel Renew()
        {
            Model.OrderRenew orm = new BLL.OrderRenew().GetModel("SN='" + ReNewSN + "' and Success=0");
            var renewResult = API.Domain.DomainHelper.Renew(orm);
            string Msg = Convert.ToString(renewResult.BackInfo);
            if (renewResult.ReturnState)
            {
                CommonLib.ReturnModel rm = new CommonLib.ReturnModel();
                rm.ReturnState = true;
                rm.BackInfo = "余额已经成功支付";
                return rm;

            }
            else
            {
                CommonLib.ReturnModel rm = new CommonLib.ReturnModel();
                rm.ReturnState = false;
                rm.BackInfo = HttpContext.Current.Server.HtmlEncode(Msg);
                return rm;

            }



        }





    }

    public class Helper : CommonLib.Helper
    {
        /// <summary>
        /// Parses the integer's text as a ClassType, so a numeric string such as the value of
        /// ClassType.域名 maps to that member and returns a Domain. Any value not listed here returns
        /// null.
        /// </summary>
        public static Control GetOrderHandel(Int32 classtype)
        {
             switch ((ClassType)Enum.Parse(typeof(ClassType), classtype.ToString()))
                   { 
                       case ClassType.域名: 
                           return new Domain();
                       case ClassType.SSL证书: 
                           return new Shop();
                       case ClassType.MySQL: 
                           return new MySQL();
                       case ClassType.SQL数据库: 
                           return new SQL();
                       case ClassType.VPS: 
                           return new VPS();
                       case ClassType.TTS: 
                           return new TTS();
                       case ClassType.Rent: 
                           return new Rent();
                       case ClassType.虚拟主机: 
                           return new Host();
                       case ClassType.电子邮箱: 
                           return new Mail();
                       
                       default:return null;
                   }
        
        
        }


        /// <summary>
        /// Moves EndDate forward from the date given, not from today. Here class 域名 counts years
        /// only under DateType 1; other DateTypes apply to every class. DateType 3 with
        /// BuyTimeLength 3 adds 18 months, and an unknown DateType returns EndDate unchanged.
        /// </summary>
        public static DateTime GetBuyEndDate(DateTime EndDate, int OrderClassType, int BuyTimeLength, int DateType)
        {
            switch (DateType)
            {
                case 1://月开通
                    if (ClassType.域名.GetHashCode() == OrderClassType)
                    {
                        EndDate = EndDate.AddYears(BuyTimeLength);
                    }
                    else
                    {
                        EndDate = EndDate.AddMonths(BuyTimeLength);
                    }
                    break;
                case 2://季度开通
                    EndDate = EndDate.AddMonths(BuyTimeLength * 3);
                    break;
                case 3://半年
                    EndDate = EndDate.AddMonths(BuyTimeLength * 6);
                    break;
                case 4://年开通
                    EndDate = EndDate.AddYears(BuyTimeLength);
                    break;

            }
            return EndDate;
        }
        /// <summary>
        /// Renews an order of the current agent: checks and takes the payment, records a pending
        /// renewal, runs the handler's Renew, and on success extends EndDate.
        /// </summary>
        public static CommonLib.ReturnModel ReNew(int OrderId,int BuyTimeLength,int DateType)
            
            {
            CommonLib.ReturnModel msg = new CommonLib.ReturnModel();
            BLL.Order bll_o = new BLL.Order();
            //检查订单是否存在
            Model.Order OrderModel = bll_o.GetModel("id=" + OrderId + " and AgentUserId=" + BLL.SysApplication.AgentUser());
                    // The lookup is limited to the current agent's orders, so another agent's
                    // order id also ends up here.
                    if (OrderModel == null)
                    {
                        msg.ReturnState=false;
                        msg.BackInfo=Web.Lib.WebErr.找不到订单信息;
                        return msg;
                    }
            // This serial number ties together the charge, the OrderRenew row and the handler's
            // ReNewSN.
            string sn=DateTime.Now.ToString(CommonLib.Globals.DDTT);
            if (OrderModel.ClassType == CommonLib.Enums.ClassType.域名.GetHashCode())
            {
                //检查费用
                string DomainMsg = "";
                BLL.DomainUser bdu = new BLL.DomainUser();
                Model.DomainUser DomainUserModel = bdu.GetModel(OrderModel.ControlId);
                if (DomainUserModel == null)
                {
                    msg.ReturnState = false;
                    msg.BackInfo="域名不存在";
                    return msg;
                }


                


                // Domain renewals are priced from the DomainUser row rather than from the product
                // tables.
                if (!Web.Lib.DomainPriceHelper.CheckReNewMoney(DomainUserModel.DomainRoot, DomainUserModel.DomainType, BuyTimeLength, OrderModel.UserId, DomainUserModel.APIType, "", ref DomainMsg))
                {
                    msg.ReturnState = false;
                    msg.BackInfo = DomainMsg;
                    return msg;
                }
                Web.Lib.DomainPriceHelper.TakeOffReNewMoney(DomainUserModel.Domain + DomainUserModel.DomainRoot, DomainUserModel.DomainType, BuyTimeLength, OrderModel.UserId, DomainUserModel.APIType, sn);


                
            }
            else
            {
                string PriceMsg = "";
                // Rebuilds the parameter array from the stored text, so "3,5,7" gives {3,5,7}.
                // DiyPar must hold comma-separated integers; an empty string reaches int.Parse as
                // "" and throws FormatException.
                string[] DiyParSTring=OrderModel.DiyPar.Trim(',').Split(',');
                int[]DiyPar=new int[DiyParSTring.Length];
                for (int i = 0; i < DiyParSTring.Length; i++)
                {
                    DiyPar[i] = int.Parse(DiyParSTring[i]);
                }
                bool getbool = Web.Lib.Fast.CheckBuyMoney(OrderModel.ProductId,OrderModel.UserId,BuyTimeLength,DiyPar,DateType,"",OrderModel.PlaceId,ref PriceMsg);
                if (!getbool)
                {
                    msg.ReturnState = false;
                    msg.BackInfo = PriceMsg;
                    return msg;
                }
                // Charges using an empty price list and false.
                Web.Lib.Fast.TakeOffMoney(OrderModel.ProductId, OrderModel.UserId, BuyTimeLength, DiyPar, DateType, sn, OrderModel.PlaceId,new List<Model.ProductPrice>(),false);

            }
                //写入订单续费记录表

                            Control ControlHandle = Helper.GetOrderHandel(OrderModel.ClassType);
                            // The handler needs the loaded order before Renew and later steps can
                            // use it.
                            ControlHandle.OrderModel = OrderModel;

                            // Saved with Success false before Renew is called, because
                            // Domain.Renew selects rows with Success=0 by SN.
                            Model.OrderRenew rm = new Model.OrderRenew();
                            rm.AddDate=DateTime.Now;
                            rm.BuyTime=BuyTimeLength;
                            rm.DateType = DateType;
                            rm.Msg="";
                            rm.OKDate=DateTime.Now;
                            rm.OrderSN=OrderModel.SN;
                            rm.SN=sn;
                            rm.Success=false;
                            rm.id = new BLL.OrderRenew().Add(rm);

                            ControlHandle.ReNewSN = sn;
                            CommonLib.ReturnModel rrm = ControlHandle.Renew();
                            if (rrm.ReturnState)
                            {
                                rm.Success = true;
                                rm.OKDate = DateTime.Now;
                                rm.Msg = rrm.BackInfo.ToString();
                                new BLL.OrderRenew().Update(rm);
                                // The new end date extends the stored EndDate, so time left on the
                                // order is kept.
                                DateTime NewEndDate = GetBuyEndDate(OrderModel.EndDate,OrderModel.ClassType,BuyTimeLength,DateType);
                                OrderModel.EndDate = NewEndDate;
                                bll_o.Update(OrderModel);
                                // For 虚拟主机 orders, the first UCID linked through ControlClassType
                                // and ControlId is taken from each of MySQLUser, SQLUser and
                                // MailUser. UCIDs 4 and 9 give "4,9", and A_UC_FTP rows 4 and 9
                                // get the new end time.
                                if (OrderModel.ClassType == CommonLib.Enums.ClassType.虚拟主机.GetHashCode())
                                {
                                    string strupuc = "";
                                    DataRowCollection getdr = new BLL.MySQLUser().GetList("UCID", -1, "ControlClassType=" + CommonLib.Enums.ClassType.虚拟主机.GetHashCode() + " and ControlId=" + OrderModel.ControlId, "id").Tables[0].Rows;
                                    if (getdr.Count > 0)
                                    {
                                        strupuc += getdr[0]["UCID"] + ",";                                        
                                    }
                                   
                                    getdr = new BLL.SQLUser().GetList("UCID", -1, "ControlClassType=" + CommonLib.Enums.ClassType.虚拟主机.GetHashCode() + " and ControlId=" + OrderModel.ControlId, "id").Tables[0].Rows;
                                    if (getdr.Count > 0)
                                    {
                                        strupuc += getdr[0]["UCID"] + ",";                                        
                                    }
                                    getdr = new BLL.MailUser().GetList("UCID", -1, "ControlClassType=" + CommonLib.Enums.ClassType.虚拟主机.GetHashCode() + " and ControlId=" + OrderModel.ControlId, "id").Tables[0].Rows;
                                    if (getdr.Count > 0)
                                    {
                                        strupuc += getdr[0]["UCID"] + ",";                                        
                                    }
                                    
                                    
                                    strupuc = strupuc.Trim(',');
                                    if (!string.IsNullOrEmpty(strupuc))
                                    { 
                                        
                                        // NewEndDate is turned into text with DateTime's default
                                        // ToString inside the SQL literal.
                                        string UPUCSQL = "update A_UC_FTP set EndTIme='" + NewEndDate + "' where id in("+strupuc+")";
                                        DBUtility.DbHelperSQL.ExecuteSql(UPUCSQL);



                                    }
                                        
                                }
                                


                                return rrm;


                            }
                            else
                            {
                                // A failed renewal keeps Success false and stores the handler's
                                // message; the charge taken above is not touched here.
                                rm.Msg = rrm.BackInfo.ToString();
                                rm.Success = false;
                                new BLL.OrderRenew().Update(rm);
                                
                                return rrm;
                            }
                          
                           
                    }

        
        /// <summary>
        /// Loads the current agent's order and hands it to its class handler. If no order is found,
        /// a message is shown and nothing else runs.
        /// </summary>
        public static void GoToManager(int OrderId)
            {
            BLL.Order bll_o = new BLL.Order();
            Model.Order OrderModel = bll_o.GetModel("id=" + OrderId + " and AgentUserId=" + BLL.SysApplication.AgentUser());
            if (OrderModel == null)
            {
                Web.Lib.Fast.ShowMsg("错误", Web.Lib.WebErr.找不到订单信息.ToString(), "");
                return;
            }
            Control ControlHandle = Helper.GetOrderHandel(OrderModel.ClassType);
            ControlHandle.OrderModel = OrderModel;
            ControlHandle.GoToManager();

        }
        /// <summary>
        /// The order is looked up by id alone. The handler's DelOrder removes the linked record
        /// first, and then the order row is deleted.
        /// </summary>
        public static void DelOrder(int OrderId)
        {
            BLL.Order bll_o = new BLL.Order();
            Model.Order OrderModel = bll_o.GetModel("id=" + OrderId);
            Control ControlHandle = Helper.GetOrderHandel(OrderModel.ClassType);
            ControlHandle.OrderModel = OrderModel;
            ControlHandle.DelOrder();
            bll_o.Delete(OrderId);




                   
            


        }
        
    }




      
}

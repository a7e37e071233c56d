/*
 * Member pages for domain transfer-in requests, dispatched on the GET action value: info shows one
 * request, pay charges for a request awaiting payment, add creates a request, and any other value
 * lists the member's requests twenty per page. Add saves a DomainUser row, an Order whose
 * ControlId is that row's id, and an OrderRenew tied to the order's SN. It then deducts the
 * renewal money, saves the request as processed, and mails the member and the admin. Pay walks the
 * same chain back from the domain name to charge an existing request. Pay and Info declare a local
 * bdi that hides the field.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Web.User
{
    public class intodomain: Web.Lib.MemberInfo
    {
        protected BLL.DomainInto bdi = new BLL.DomainInto();
        /// <summary>
        /// The field initializer reads the query string when the page object is created, before
        /// Page_Load runs.
        /// </summary>
        protected string Action = CommonLib.GetRequest.GetString("action", CommonLib.Method.GET, "");
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected void Page_Load(object sender, EventArgs e)
        {
            th.Put("action", Action);
            switch (Action)
            {
                case "info": Info();
                    break;
                case "pay": Pay();
                    break;
                case "add": Add();
                    break;
                default: DefaultAction();
                    break;
            }
            th.Display("intodomain.html");
        }
        protected void DefaultAction()
        {
            // Only the signed-in member's requests are counted and listed.
            string strwhere = "UserId=" + UserId;

            int psize = 20;
            int rcount = bdi.GetRecordCount(strwhere);
            // The two values derived from the record count and page size 20 are passed as the
            // range arguments to GetListByPage, newest id first.
            int[] pars = Web.Lib.Fast.GetPagerIndex(rcount, psize);
            string showPages = Web.Lib.Fast.GetPagerString("/User/intodomain.aspx?", rcount, psize);


            th.Put("Pages", showPages);

            DataTable dt = bdi.GetListByPage(strwhere, "id desc", pars[0], pars[1]).Tables[0];
            th.Put("List_Rows", dt.Rows);

        }
        protected void Add()
        {
            BLL.APISetting bas = new BLL.APISetting();
            // Only API settings flagged UseThis=1 with the DomainChecker use type are offered,
            // ordered by id.
            DataTable dtas = bas.GetList("UseThis=1 and UseType=" + (int)CommonLib.API.APIUseType.DomainChecker + " order by id").Tables[0];
            if (dtas.Rows.Count <= 0)
            {
                Web.Lib.Fast.ShowMsg("错误", "暂时无法处理，请联系客服", "");
            }
            if (Request.HttpMethod.ToLower() != "post")
            {
                th.Put("APISettings", dtas);
                return;
            }
            int apitype = 0;
            // With a single configured API its type is used without asking. Otherwise the posted
            // type must equal the value of some Pro_APIType member: a posted 3 is accepted only if
            // one member has the value 3.
            if (dtas.Rows.Count == 1)
            {
                apitype = (int)dtas.Rows[0]["APIType"];
            }
            else
            {
                apitype = CommonLib.GetRequest.GetInt32("type", CommonLib.Method.POST, 0);
                bool bl = false;
                foreach (string s in Enum.GetNames(typeof(CommonLib.API.Pro_APIType)))
                {
                    if ((int)Enum.Parse(typeof(CommonLib.API.Pro_APIType), s) == apitype)
                    {
                        bl = true; break;
                    }
                }
                if (bl == false)
                    Web.Lib.Fast.ShowMsg("错误", "非法请求", "");
            }
           
            Model.DomainInto m = new Model.DomainInto();
            m.AddTime = DateTime.Now;
            m.APIType = apitype;
            m.DomainName = CommonLib.GetRequest.GetString("DomainName", CommonLib.Method.POST, "");
            m.IntoPassword = CommonLib.GetRequest.GetString("IntoPassword", CommonLib.Method.POST, "");
            // This state is replaced by 已处理 just before bdi.Add, so the stored request carries
            // that later state.
            m.IntoState = (int)CommonLib.Enums.DomainIntoState.审核中;
            m.LastTime = DateTime.Now;
            m.Remark = "";
            m.UserId = UserId;
            // The first part becomes DomainUser.Domain and the second DomainRoot; the price check
            // below runs on the root.
            string[] da = API.Domain.DomainHelper.GetDomainAndRoot(m.DomainName);
            string msg = "";
            // Names for which StrIsCH is true are priced as the CN domain type, all others as NET,
            // with a quantity of 1; msg receives the reason when the check fails.
            if (
                !Web.Lib.DomainPriceHelper.CheckReNewMoney(da[1], CommonLib.Helper.StrIsCH(m.DomainName) ? (int)CommonLib.Enums.DomainType.CN : (int)CommonLib.Enums.DomainType.NET,1, UserId,m.APIType,"", ref msg))
            {
                Web.Lib.Fast.ShowMsg("错误", msg, "");
            }
            BLL.DomainUser bdu = new BLL.DomainUser();
            Model.DomainUser du = new Model.DomainUser();

            du.AddDate = System.DateTime.Now;
            du.aemail = "";
            du.afaxc = "";
            du.afaxe = "";
            du.afaxn = "";
            du.aname1 = "";
            du.aname2 = "";
            du.APIBackStr = "";
            du.APIType = m.APIType;
            du.afaxa = "";
            du.atela = "";
            du.atelc = "";
            du.atele = "";
            du.ateln = "";
            du.BuyTime = 1;
            du.certcode = "";
            du.certtype = "";
            du.CTCode = "";
            du.dns1 = "";
            du.dns2 = "";
            du.Domain = da[0];
            // Names for which StrIsCH is true are stored Punycode-encoded, all others unchanged.
            du.DomainENC = CommonLib.Helper.StrIsCH(m.DomainName) ? CommonLib.Domain_validate.Punycode_Encode(m.DomainName) : m.DomainName;
            du.DomainRoot = da[1];
            du.DomainType = CommonLib.Helper.StrIsCH(m.DomainName) ? (int)CommonLib.Enums.DomainType.CN : (int)CommonLib.Enums.DomainType.NET;
            du.entitytype = "";
            du.location = "";
            du.ManageUrl = "";
            du.PassWord = "";
            du.RegDate = System.DateTime.Now;
            du.rname1 = "";
            du.rname2 = "";
            du.State = (int)CommonLib.Enums.OrderState.防止他人注册;
            du.trade = "转入域名";
            du.uaddr1 = "";
            du.uaddr2 = "";
            du.uemail = "";
            du.ufaxa = "";
            du.ufaxc = "";
            du.ufaxe = "";
            du.ufaxn = "";
            du.uincode = "";
            du.uname1 = "";
            du.uname2 = "";
            du.uname3 = "";
            du.uname4 = "";
            du.ust = "";
            du.utela = "";
            du.utelc = "";
            du.utele = "";
            du.uteln = "";
            du.uzip = "";

            // The returned id becomes the order's ControlId, the link Pay follows to find this
            // order.
            du.id = bdu.Add(du);

            BLL.Product bp = new BLL.Product();
            Model.Product pm = bp.GetModel("");

            BLL.Order bo = new BLL.Order();
            Model.Order mo = new Model.Order();
            mo.AgentUserId = (int)BASE_Member["AgentUserId"];
            mo.BuyDate = System.DateTime.Now;
            mo.CanUpdate = true;
            mo.ClassType = (int)CommonLib.Enums.ClassType.域名;
            mo.ControlId = du.id;
            mo.DiyPar = "";
            mo.EndDate = System.DateTime.Now;
            mo.IsDate = true;
            mo.OrderName = m.DomainName;
            mo.PlaceId = 0;
            mo.ProductId = 0;
            // The SN is the current time down to hundredths of a second; the renewal record stores
            // it as OrderSN, and Pay looks the renewal up by that value.
            mo.SN = System.DateTime.Now.ToString("yyyyMMddHHmmssff");
            mo.UserId = UserId;
            mo.id = bo.Add(mo);

            BLL.OrderRenew bor = new BLL.OrderRenew();
            Model.OrderRenew mor = new Model.OrderRenew();
            mor.AddDate = System.DateTime.Now;
            mor.BuyTime = 1;
            mor.DateType = 1;
            mor.Msg = "";
            mor.OKDate = System.DateTime.Now;
            mor.OrderSN = mo.SN;
            mor.SN = System.DateTime.Now.ToString("yyyyMMddHHmmssff");
            mor.Success = true;
            bor.Add(mor);
            // The renewal record's SN is passed with the deduction, alongside the full domain
            // name, the domain type and the API type.
            Web.Lib.DomainPriceHelper.TakeOffReNewMoney(m.DomainName, du.DomainType, 1, UserId, m.APIType, mor.SN);
            m.IntoState = (int)CommonLib.Enums.DomainIntoState.已处理;
            bdi.Add(m);
            // One body, built from MailTemplate with {$domain} replaced, is sent to both the
            // member and the site's AdminMail.
            string body = SiteSetting[0]["MailTemplate"].ToString().Replace("{$domain}", m.DomainName);
            Web.Lib.Fast.SendMail(SiteSetting, "转入域名申请", body, BASE_Member["Email"].ToString());
            Web.Lib.Fast.SendMail(SiteSetting, "转入域名申请", body, SiteSetting[0]["AdminMail"].ToString());
            Web.Lib.Fast.ShowMsg("提示", "提交成功！", "/User/intodomain.aspx");

        }
        protected void Pay()
        {
            int id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.GET, 0);
            BLL.DomainInto bdi = new BLL.DomainInto();
            // The where clause also matches the member's own UserId, so an id belonging to another
            // member finds no request.
            Model.DomainInto m = bdi.GetModel("where id=" + id + " and userid=" + UserId);
            if (m == null)
            {
                Web.Lib.Fast.ShowHttpError(404);
            }
            // Only a request in the 待付款 state can be paid here.
            if (m.IntoState != (int)CommonLib.Enums.DomainIntoState.待付款)
            {
                Web.Lib.Fast.ShowMsg("错误", "非法请求", "");
            }

            string msg = "";
            string[] da = API.Domain.DomainHelper.GetDomainAndRoot(m.DomainName);
            if (
                !Web.Lib.DomainPriceHelper.CheckReNewMoney(da[1], CommonLib.Helper.StrIsCH(m.DomainName) ? (int)CommonLib.Enums.DomainType.CN : (int)CommonLib.Enums.DomainType.NET,1, UserId,m.APIType,"", ref msg))
            {
                Web.Lib.Fast.ShowMsg("错误", msg, "");
            }
            BLL.DomainUser bd = new BLL.DomainUser();
            // Null parts become empty strings and single quotes are doubled before the DomainUser
            // row is looked up by domain and root.
            Model.DomainUser md = bd.GetModel("where Domain='" + (da[0] ?? "").Replace("'", "''") + "' and DomainRoot='" + (da[1] ?? "").Replace("'", "''") + "'");

            BLL.Order bo = new BLL.Order();
            // The order is matched by the domain ClassType and a ControlId equal to the DomainUser
            // id, the link Add creates.
            Model.Order mo = bo.GetModel("where classtype=" + (int)CommonLib.Enums.ClassType.域名 + " and ControlId=" + md.id);

            BLL.OrderRenew bor = new BLL.OrderRenew();
            // The renewal is found through the order's SN, and its own SN is then passed with the
            // deduction.
            Model.OrderRenew mor = bor.GetModel("where OrderSN='" + mo.SN + "'");
            Web.Lib.DomainPriceHelper.TakeOffReNewMoney(m.DomainName, md.DomainType, 1, UserId, m.APIType, mor.SN);
            m.IntoState = (int)CommonLib.Enums.DomainIntoState.已处理;
            bdi.Update(m);
            string body = SiteSetting[0]["MailTemplate"].ToString().Replace("{$domain}", m.DomainName);
            Web.Lib.Fast.SendMail(SiteSetting, "转入域名申请", body, BASE_Member["Email"].ToString());
            Web.Lib.Fast.SendMail(SiteSetting, "转入域名申请", body, SiteSetting[0]["AdminMail"].ToString());
            Web.Lib.Fast.ShowMsg("提示", "提交成功！", "/User/intodomain.aspx");
        }
        protected void Info()
        {
            int id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.GET, 0);
            BLL.DomainInto bdi = new BLL.DomainInto();
            // As in Pay, the lookup is restricted to the current member's UserId.
            Model.DomainInto m = bdi.GetModel("where id=" + id + " and userid=" + UserId);
            if (m == null)
            {
                Web.Lib.Fast.ShowHttpError(404);
            }
            th.Put("m", m);
        }


    }
}

/*
 * Admin page that shows and edits the service record behind one order. Page_Load loads the order
 * named by the "id" query value, restricted to the agent's child users unless the agent user id is
 * 1. It then maps the order's ClassType to an enum. On POST it dispatches to one of three Update
 * methods. Each loads the linked record by the order's ControlId, overwrites its fields from form
 * values and shows a message linking back to this order. Finally the linked rows are loaded into
 * OrderInfo for the markup. A missing order, an unhandled class type, or no linked rows each lead
 * to a 404.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Text.RegularExpressions;
using CommonLib.Enums;
using Web.Lib;
namespace Web.AdminManager.Product
{
    public class OrderDetil : PageBase
    {
        protected BLL.Order bo = new BLL.Order();
        /// <summary>
        /// Replaced in Page_Load by the order loaded from the query id.
        /// </summary>
        protected Model.Order mo = new Model.Order();
        protected int AgentUserId = BLL.SysApplication.AgentUser();
        protected string AgentIds { get { return SafeIdList(Lib.Fast.GetUserChildIds(AgentUserId)); } }
        protected DataRowCollection OrderInfo;
        /// <summary>
        /// Holds TTS until Page_Load parses the real class type.
        /// </summary>
        protected ClassType ct = ClassType.TTS;
        private static string SafeIdList(string value)
        {
            return value == null ? null : Regex.Replace(value, "[^0-9,]", "");
        }
        /// <summary>
        /// Every listed field is overwritten, and an absent form value falls back to its default. A
        /// form without IpNum stores 0, without Box stores "", and without OKDate stores the
        /// current time.
        /// </summary>
        protected void UpdateRentUser(Model.Order mo)
        {
            BLL.IDC_RentUser bnew = new BLL.IDC_RentUser();
            Model.IDC_RentUser mnew = bnew.GetModel(mo.ControlId);
            // A missing linked record takes the 404 path.
            if (mnew == null)
            {
                Fast.ShowHttpError(404);
            }
            mnew.OKDate = CommonLib.GetRequest.GetDateTime("OKDate", CommonLib.Method.Post, DateTime.Now);
            mnew.IpNum = CommonLib.GetRequest.GetInt32("IpNum", CommonLib.Method.Post, 0);
            mnew.Box = CommonLib.GetRequest.GetString("Box", CommonLib.Method.Post, "");
            mnew.BW = CommonLib.GetRequest.GetInt32("BW", CommonLib.Method.Post, 0);
            mnew.CPT = CommonLib.GetRequest.GetString("CPT", CommonLib.Method.Post, "");
            mnew.CPU = CommonLib.GetRequest.GetString("CPU", CommonLib.Method.Post, "");
            mnew.DDR = CommonLib.GetRequest.GetString("DDR", CommonLib.Method.Post, "");
            mnew.Flow = CommonLib.GetRequest.GetInt32("Flow", CommonLib.Method.Post, 0);
            mnew.Ips = CommonLib.GetRequest.GetString("Ips", CommonLib.Method.Post, "");
            mnew.Memo = CommonLib.GetRequest.GetString("Memo", CommonLib.Method.Post, "");
            mnew.PTR = CommonLib.GetRequest.GetString("PTR", CommonLib.Method.Post, "");
            mnew.SATA = CommonLib.GetRequest.GetString("SATA", CommonLib.Method.Post, "");
            mnew.State = CommonLib.GetRequest.GetInt32("State", CommonLib.Method.Post, 0);
            bnew.Update(mnew);
            Fast.ShowMsg("提示信息", "租用服务器修改成功！", Request.Path+"?id=" + mo.id);
        }
        /// <summary>
        /// Unlike the rental update, the CPU, DDR, SATA, CPT and PTR fields are not touched here.
        /// </summary>
        protected void UpdateTTSUser(Model.Order mo)
        {
            BLL.IDC_TTSUser bnew = new BLL.IDC_TTSUser();
            Model.IDC_TTSUser mnew = bnew.GetModel(mo.ControlId);
            if (mnew == null)
            {
                Fast.ShowHttpError(404);
            }
            mnew.Box = CommonLib.GetRequest.GetString("Box", CommonLib.Method.Post, "");
            mnew.BW = CommonLib.GetRequest.GetInt32("BW", CommonLib.Method.Post, 0);
            mnew.Flow = CommonLib.GetRequest.GetInt32("Flow", CommonLib.Method.Post, 0);
            mnew.IpNum = CommonLib.GetRequest.GetInt32("IpNum", CommonLib.Method.Post, 0);
            mnew.Ips = CommonLib.GetRequest.GetString("Ips", CommonLib.Method.Post, "");
            mnew.Memo = CommonLib.GetRequest.GetString("Memo", CommonLib.Method.Post, "");
            mnew.OKDate = CommonLib.GetRequest.GetDateTime("OKDate", CommonLib.Method.Post, DateTime.Now);
            mnew.State = CommonLib.GetRequest.GetInt32("State", CommonLib.Method.Post, 0);
            bnew.Update(mnew);
            Fast.ShowMsg("提示信息", "天天乐购信息修改成功！", Request.Path + "?id=" + mo.id);
        }
        /// <summary>
        /// DDR and SATA are read as integers here, but as strings in the rental update.
        /// </summary>
        protected void UpdateVPSUser(Model.Order mo)
        {
            BLL.IDC_VPSUser bnew = new BLL.IDC_VPSUser();
            Model.IDC_VPSUser mnew = bnew.GetModel(mo.ControlId);
            if (mnew == null)
            {
                Fast.ShowHttpError(404);
            }
            mnew.BW = CommonLib.GetRequest.GetInt32("BW", CommonLib.Method.Post, 0);
            mnew.CPUNum = CommonLib.GetRequest.GetInt32("CPUNum", CommonLib.Method.Post, 0);
            mnew.DDR = CommonLib.GetRequest.GetInt32("DDR", CommonLib.Method.Post, 0);
            mnew.Flow = CommonLib.GetRequest.GetInt32("Flow", CommonLib.Method.Post, 0);
            mnew.IpNum = CommonLib.GetRequest.GetInt32("IpNum", CommonLib.Method.Post, 0);
            mnew.Ips = CommonLib.GetRequest.GetString("Ips", CommonLib.Method.Post, "");
            mnew.Memo = CommonLib.GetRequest.GetString("Memo", CommonLib.Method.Post, "");
            mnew.OKDate = CommonLib.GetRequest.GetDateTime("OKDate", CommonLib.Method.Post, DateTime.Now);
            mnew.SATA = CommonLib.GetRequest.GetInt32("SATA", CommonLib.Method.Post, 0);
            mnew.State = CommonLib.GetRequest.GetInt32("State", CommonLib.Method.Post, 0);
            // The form key is lower-case "system", matching the model property.
            mnew.system = CommonLib.GetRequest.GetString("system", CommonLib.Method.Post, "");
            bnew.Update(mnew);
            Fast.ShowMsg("提示信息", "VPS信息修改成功！", Request.Path + "?id=" + mo.id);
        }
        protected void Page_Load(object sender, EventArgs e)
        {

            // A missing or non-numeric id gives 0.
            int id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.Get, 0);
            string sql = "id=" + id;
            if (AgentUserId != 1) sql += " And UserId in(" + AgentIds + ")";
            mo = bo.GetModel(sql);
            if (mo == null)
            {
                Fast.ShowHttpError(404);
            }
            // Parses the stored integer as a string, so a number with no matching member still
            // parses. It then matches no case below and reaches the default 404 branch.
            ct = (ClassType)Enum.Parse(typeof(ClassType), mo.ClassType.ToString());
            // Class types without a case here, such as Domain, skip saving on POST and fall
            // through to the display lookup.
            if (Request.HttpMethod.ToLower() == "post")     //保存
            {
                switch (ct)
                {
                    case ClassType.TTS:
                        UpdateTTSUser(mo);
                        break;
                    case ClassType.IDC_RENT:
                        UpdateRentUser(mo);
                        break;
                    case ClassType.VPS:
                        UpdateVPSUser(mo);
                        break;
                }
            }

            // The linked table is queried by ControlId, and the same agent filter is applied to
            // its own UserId column.
            sql = "id=" + mo.ControlId;
            if (AgentUserId != 1) sql += " And UserId in(" + AgentIds + ")";
            // The class type chosen above decides which table fills OrderInfo. The markup can then
            // read the same field for all three kinds.
            switch (ct)
            {
                case ClassType.TTS:
                    OrderInfo = new BLL.IDC_TTSUser().GetList("*", -1, sql, "id desc").Tables[0].Rows;
                    break;
                case ClassType.IDC_RENT:
                    OrderInfo = new BLL.IDC_RentUser().GetList("*", -1, sql, "id desc").Tables[0].Rows;
                    break;
                case ClassType.VPS:
                    OrderInfo = new BLL.IDC_VPSUser().GetList("*", -1, sql, "id desc").Tables[0].Rows;
                    break;
                default:
                    Fast.ShowHttpError(404);
                    break;
            }
            // A filtered lookup that returns no rows is answered with a 404, even when the order
            // itself was found.
            if (OrderInfo.Count <= 0)
            {
                Fast.ShowHttpError(404);
            }
        }
    }
}

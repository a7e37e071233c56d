/*
 * Lets an agent member save their API key and allowed IP list, and shows the domain bound to their
 * agent settings. Page_Load returns a 404 for members whose IsAgent flag is false. On POST it runs
 * SaveSet, then it runs Default to render the page. SaveSet adds or updates the AgentUserAPI row
 * keyed by member id. Default loads the Setting row keyed by AgentUserId, creating it if absent,
 * and passes BindDomain to the template.
 */
using BLL;
using CommonLib;
using Model;
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Web.Lib;

namespace Web.User
{
    public partial class AgentControlPanel : MemberInfo
    {
        protected void SaveSet()
        {
            BLL.Member mbll = new BLL.Member();
            Model.Member mmodel = mbll.GetModel((int)BASE_Member["id"]);

            BLL.AgentUserAPI abll = new BLL.AgentUserAPI();

            // A null result means this member has no API record yet, so a new one is built and
            // later added instead of updated.
            Model.AgentUserAPI model = abll.GetModel("memberid=" + mmodel.id);

            bool isnew = false;
            if (model == null)
            {
                isnew = true;
                model = new Model.AgentUserAPI();
            }

            // AppKey is stored encrypted by Helper.EncryptDES, while IpList is stored as posted; a
            // missing field yields an empty string for either.
            model.AppKey = Helper.EncryptDES(GetRequest.GetString("AppKey", Method.Post, ""));
            model.IpList = GetRequest.GetString("IpList", Method.Post, "");
            model.MemberId = mmodel.id;

            if (isnew)
            {
                abll.Add(model);
            }
            else
            {
                abll.Update(model);
            }
            Fast.ShowMsg("提示", "操作成功", Request.Url.ToString());
        }

        protected void Default()
        {
            BLL.Setting sbll = new BLL.Setting();

            Model.Setting sem = sbll.GetModel("AgentUserId=" + BASE_Member["id"]);
            // Creates an empty Setting row for this agent on first visit, so later loads find it
            // and BindDomain can be read.
            if (sem == null)
            {
                sem = new Model.Setting();
                sem.AgentUserId = (int)BASE_Member["id"];
                sbll.Add(sem);
            }


            th.Put("Set", sem.BindDomain);
            th.Display("user/AgentControlPanel.html");
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!(bool)BASE_Member["IsAgent"])
            {
                Fast.ShowHttpError(404);
            }
            if (Request.HttpMethod.ToLower() == "post")
            {
                SaveSet();
            }

            Default();
        }
    }
}

/*
 * Changes the control password of a domain registration owned by the member. The orderid from the
 * query must match an order of the current user with class DomainReg, otherwise a 404 is shown.
 * The order's ControlId selects the DomainUser record. On POST the new password must be non-empty
 * and confirmed before DomainHelper.ChangeProductKey is called. The local record is updated only
 * if that call succeeds; on failure its BackInfo is shown.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CommonLib;
using Web.Lib;

namespace Web.User
{
    public partial class changepwd : MemberInfo
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            int orderid = GetRequest.GetInt32("orderid", Method.Get);
            BLL.Order bll = new BLL.Order();
            // The UserId condition ties the order to the logged-in member, so another member's
            // order id finds nothing.
            Model.Order orem = bll.GetModel("id=" + orderid + " AND UserId=" + this.UserId);

            if (orem == null)
            {
                Fast.ShowHttpError(404);
            }

            if (orem.ClassType != (int)CommonLib.Enums.ClassType.DomainReg)
            {
                Fast.ShowHttpError(404);
            }

            BLL.DomainUser dumem = new BLL.DomainUser();
            Model.DomainUser domainmodel = dumem.GetModel(orem.ControlId);

            if (Request.HttpMethod.ToLower() == "post")
            {
                string newprodkey = GetRequest.GetString("newpass", Method.Post, "");
                if (string.IsNullOrEmpty(newprodkey))
                {
                    Fast.ShowMsg("消息", "请填写新密码", "");
                }

                string rnewprodkey = GetRequest.GetString("renewpass", Method.Post, "");

                if (newprodkey != rnewprodkey)
                {
                    Fast.ShowMsg("消息", "两次密码不一致", "");
                }

                // The remote change runs first, and the local password is stored, DES-encrypted,
                // only once ReturnState is true.
                var info = Web.API.Domain.DomainHelper.ChangeProductKey(domainmodel, newprodkey);

                if (!info.ReturnState)
                {
                    Fast.ShowMsg("消息", info.BackInfo.ToString(), "");
                    return;
                }
                else
                {
                    domainmodel.PassWord = Helper.EncryptDES(newprodkey);
                    dumem.Update(domainmodel);

                    // On success the page redirects to domainmanage with ids set to the same order
                    // id.
                    Fast.ShowMsg("提示", "操作成功", "/user/domainmanage.aspx?ids=" + orderid + "");
                    return;
                }
            }
            th.Put("domainmodel", domainmodel);
            th.Display("user/changepwd.html");
        }
    }
}

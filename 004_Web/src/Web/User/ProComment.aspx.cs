/*
 * Lets a member rate and comment on one of their own active orders, picked by the OID query value.
 * The page first makes sure the order has a comment record, inserting an empty one on the first
 * visit, so both reading and saving always work on an existing row. On POST it stores the encoded
 * text, the star count and a checked site address, then shows a message. Otherwise it renders
 * procomment.html with the order and the comment.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net.Mail;
using System.Data;
using System.Web.Security;
using Web.Lib;

namespace Web.User
{
    public class ProComment : MemberInfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            int OrderId = CommonLib.GetRequest.GetInt32("OID", CommonLib.Method.Get, 0);
            // Only the member's own orders are found; a missing or non-numeric OID becomes 0.
            Model.Order mo = new BLL.Order().GetModel("UserId=" + UserId + " and id=" + OrderId);
            if (mo == null)
            {
                Fast.ShowHttpError(404);
            }

            BLL.Comment b = new BLL.Comment();
            Model.Comment model = b.GetModel("OrderId=" + mo.id);
            if (model == null)
            {
                model = new Model.Comment();
                model.OrderId = mo.id;
                model.ProductId = mo.ProductId;
                // The key returned by Add is kept so the later Update writes to the new row.
                model.id = b.Add(model);
            }
            if (Request.HttpMethod.ToLower() == "post")
            {
                model.CommentContent = Server.HtmlEncode(CommonLib.GetRequest.GetString("CommentContent", CommonLib.Method.Form, ""));
                // A missing or non-numeric StarNum becomes 0; no range is enforced here.
                model.StarNum = CommonLib.GetRequest.GetInt32("StarNum", CommonLib.Method.Form, 0);
                model.SiteUrl = Server.HtmlEncode(WebSiteUrl(CommonLib.GetRequest.GetString("SiteUrl", CommonLib.Method.Form, "")));
                b.Update(model);
                // The third argument is the member's list of orders of this ClassType.
                Fast.ShowMsg("操作成功", "/user/comments.aspx", "/User/pro.aspx?Action=" + mo.ClassType);
            }
            th.Put("model", mo);
            th.Put("pingjia", model);
            th.Display("procomment.html");
        }

        private static string WebSiteUrl(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return "";
            }
            Uri uri;
            if (Uri.TryCreate(value.Trim(), UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                return value.Trim();
            }
            return "";
        }
    }
}

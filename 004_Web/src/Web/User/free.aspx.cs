/*
 * Builds the free page for a product type taken from the query string. Page_Load passes Action and
 * ProType to the template, then DefaultAction converts ProType to a ClassType and dispatches on
 * it. Only the 主机 class has a handler. That handler loads the member's host record by id, plus the
 * SSD, disk and bandwidth product lists, for the template.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Web.Lib;
using CommonLib;

namespace Web.User
{
    public partial class free : MemberInfo
    {
        protected BLL.Order bor = new BLL.Order();

        /// <summary>
        /// These initializers read the query string when the page object is constructed, before
        /// Page_Load runs.
        /// </summary>
        protected string Action = GetRequest.GetString("action", Method.Get, "");
        protected int ProType = GetRequest.GetInt32("ProType", Method.Get, 0);

        /// <summary>
        /// 主机默认操作
        /// </summary>
        protected void HostDefaultAction()
        {
            int id = GetRequest.GetInt32("id", Method.Get, 0);


            // The subquery keeps only hosts referenced by this member's 主机 orders, so an id
            // belonging to another member returns no rows and leads to a 404.
            DataRowCollection horm = new BLL.HostUser().GetList("*", -1, "id in (select ControlId from " + CommonLib.Configs.TablePrefix + "Order where ClassType=" + (int)CommonLib.Enums.ClassType.主机 + " and UserId=" + this.UserId + ") AND id=" + id, "").Tables[0].Rows;


            if (horm.Count <= 0)
            {
                Fast.ShowHttpError(404);

            }

            // Only the first matching row is passed to the template.
            th.Put("HostModel", horm[0]);


            DataRowCollection plist = new BLL.Product().GetList("ClassType = " + (int)CommonLib.Enums.ClassType.SSD).Tables[0].Rows;

            th.Put("ssdmodelist", plist);

            //硬盘
            DataRowCollection plist2 = new BLL.Product().GetList("ClassType = " + (int)CommonLib.Enums.ClassType.硬盘).Tables[0].Rows;

            th.Put("ypmodelist", plist2);


            //带宽
            DataRowCollection bandmodelist = new BLL.Product().GetList("ClassType = " + (int)CommonLib.Enums.ClassType.带宽).Tables[0].Rows;

            th.Put("bandmodelist", bandmodelist);
        }
        /// <summary>
        /// 默认操作,
        /// </summary>
        protected void DefaultAction()
        {
            // Enum.Parse accepts any numeric string, including values with no named member; such
            // values, and the default 0 unless it is 主机, match no case and add nothing.
            CommonLib.Enums.ClassType classtyle = (CommonLib.Enums.ClassType)Enum.Parse(typeof(CommonLib.Enums.ClassType), ProType.ToString());

            switch (classtyle)
            {
                case CommonLib.Enums.ClassType.主机:
                    HostDefaultAction();
                    break;
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            th.Put("Action", Action);
            th.Put("ProType", ProType);

            DefaultAction();



            th.Display("user/free.html");



        }
    }
}

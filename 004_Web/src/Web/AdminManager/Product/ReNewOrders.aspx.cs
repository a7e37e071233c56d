/*
 * Admin page for renewal orders: Page_Load picks, from the GET "action" value, a paged list, a
 * detail view of one renewal, or "save", which applies one. Every query keeps only renewals whose
 * order in t_order has Deleted=0 and, unless the agent user id is 1, whose order belongs to one of
 * the agent's child user ids. Saving either marks the renewal handled with a posted end date, or
 * asks the product's order handler to renew and then extends the order's end date, plus, for
 * virtual hosts, the end dates of linked accounts in t_UnwriteUsers. Results reach the markup
 * through protected fields such as OrderListString, PagerString and mor.
 */
namespace Web.AdminManager.Product
{
    using System;
    using BLL;
    using CommonLib;
    using CommonLib.Enums;
    using Model;
    using Web.Lib;
    using Web.OrderControl;

    public class ReNewOrders : Web.AdminManager.PageBase
    {
        /// <summary>
        /// Collects the HTML table rows that DefaultAction builds.
        /// </summary>
        protected string OrderListString = "";
        protected int AgentUserId = SysApplication.AgentUser();
        /// <summary>
        /// Worked out again on each read and passed through SafeIdList, so only digits and commas
        /// reach the IN clauses built from it.
        /// </summary>
        protected string AgentIds { get { return SafeIdList(Fast.GetUserChildIds(AgentUserId)); } }
        protected BLL.OrderRenew bor = new BLL.OrderRenew();
        /// <summary>
        /// Rows that Info loads for the detail view; the collection is empty when the id matches
        /// nothing in scope.
        /// </summary>
        protected System.Data.DataRowCollection mor;
        protected string PagerString = "";
        protected System.Web.UI.HtmlControls.HtmlGenericControl UI_Edit;
        protected System.Web.UI.HtmlControls.HtmlGenericControl UI_List;

        /// <summary>
        /// Keeps only digits and commas, so "12, 7;x" becomes "12,7". A null or empty value is
        /// returned as it is.
        /// </summary>
        private static string SafeIdList(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            foreach (char ch in value)
            {
                if ((ch >= '0' && ch <= '9') || ch == ',')
                {
                    builder.Append(ch);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Wraps the value in single quotes and doubles any quote inside it, so O'Brien becomes
        /// 'O''Brien'.
        /// </summary>
        private static string SqlLiteral(object value)
        {
            return "'" + Convert.ToString(value).Replace("'", "''") + "'";
        }

        protected void DefaultAction()
        {
            this.UI_List.Visible = true;
            // Each clause ends with " and " so more clauses can follow; callers close the chain
            // with "1=1" or an id test.
            string whereString = "(OrderSN in (select OrderSN from t_order where Deleted=0)) and ";
            // User id 1 sees every renewal; any other agent sees only those on orders of its child
            // users.
            if (this.AgentUserId != 1)
            {
                whereString = whereString + " OrderSN in (select OrderSN from t_order where UserId in (" + this.AgentIds + ")) and ";
            }
            int recordCount = this.bor.GetRecordCount("t_OrderRenew", whereString + "1=1");
            // The page size is 10; GetPagerIndex returns the two bounds that GetListByPage takes
            // as pagerIndex[0] and pagerIndex[1].
            this.PagerString = Fast.GetPagerString(Request.Path, recordCount, 10, "ID", "DateTime");
            int[] pagerIndex = Fast.GetPagerIndex(recordCount, 10, "ID");
            System.Data.DataRowCollection rows = this.bor.GetListByPage("t_OrderRenew", whereString + "1=1", "ID asc", pagerIndex[0], pagerIndex[1]).Tables[0].Rows;
            foreach (System.Data.DataRow row in rows)
            {
                string statusText = "";
                // Status 1, 2 and 3 each get their own label; any other value gets the cancelled
                // label.
                switch (((int) row["Status"]))
                {
                    case 1:
                        statusText = "<font color=red>未付款</font>";
                        break;

                    case 2:
                        statusText = "<font color=blue>已付款</font>";
                        break;

                    case 3:
                        statusText = "已完成";
                        break;

                    default:
                        statusText = "<font color=red>已取消</font>";
                        break;
                }
                object orderListString = this.OrderListString;
                // A non-empty ClassType is parsed into the ClassType enum, so a stored code prints
                // as its member name where one is defined; Success chooses between the handled and
                // pending labels.
                this.OrderListString = string.Concat(new object[] { orderListString, "<tr CurSN='", row["OrderSN"], "</td><td>", row["OrderSN"], "</td><td>", row["BuyTime"], "</td><td>", string.IsNullOrEmpty(row["ClassType"].ToString()) ? "" : Enum.Parse(typeof(ClassType), row["ClassType"].ToString()).ToString(), "</td><td>", ((DateTime) row["DateTime"]).ToString(), "</td><td>", ((bool) row["Success"]) ? "<font color=#007eff>已处理</font>" : "<font color=red>待处理", "</td><td>", row["UserName"], statusText, "</td><td><a class=ZKB_EditHots href=?action=info&id=", row["id"], ">详细</a></td></tr>" });
            }
        }

        protected void Info()
        {
            this.UI_Edit.Visible = true;
            string whereString = "(OrderSN in (select OrderSN from t_order where Deleted=0)) and ";
            if (this.AgentUserId != 1)
            {
                whereString = whereString + " OrderSN in (select OrderSN from t_order where UserId in (" + this.AgentIds + ")) and ";
            }
            // A missing or unparsable id becomes 0.
            int id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.GET, 0);
            // The id test is added after the scope clauses, so a renewal outside the agent's scope
            // yields no rows.
            whereString = whereString + "id=" + id;
            this.mor = this.bor.GetList("*", -1, whereString, "ID asc").Tables[0].Rows;
            if (this.mor.Count <= 0)
            {
                Fast.ShowMsg("操作失败", "参数错误", "");
            }
        }

        /// <summary>
        /// Has two paths, chosen by the posted Success value: 1 marks the renewal handled by hand,
        /// and anything else runs the order handler's Renew.
        /// </summary>
        protected void SetSuccess()
        {
            string whereString = "(OrderSN in (select OrderSN from t_order where Deleted=0)) and ";
            if (this.AgentUserId != 1)
            {
                whereString = whereString + " OrderSN in (select OrderSN from t_order where UserId in (" + this.AgentIds + ")) and ";
            }
            int id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.GET, 0);
            whereString = whereString + "id=" + id;
            // Uses the same scope clauses as Info, so null means the id does not exist or is out
            // of scope.
            Model.OrderRenew model = this.bor.GetModel(whereString);
            if (model == null)
            {
                Fast.ShowMsg("操作失败", "参数错误", "");
            }
            int success = CommonLib.GetRequest.GetInt32("Success", CommonLib.Method.POST, 0);
            BLL.Order bll = new BLL.Order();
            // Takes the newest t_order row, the one with the highest ID, for this renewal's
            // OrderSN.
            Model.Order mOrderModel = bll.GetModel("ID in (select max(ID) from t_order where OrderSN=" + SqlLiteral(model.OrderSN) + ")");
            // Manual path: the order's end date comes from the posted SuccessDate, or stays as it
            // is when none is posted, and the renewal is flagged handled without calling any
            // handler.
            if (success == 1)
            {
                mOrderModel.EndDate = CommonLib.GetRequest.GetDateTime("SuccessDate", CommonLib.Method.POST, mOrderModel.EndDate);
                bll.Update(mOrderModel);
                model.Success = true;
                this.bor.Update(model);
                Fast.ShowMsg("操作成功", "订单已处理", Request.Path);
            }
            // Keeps an already handled renewal from being renewed a second time.
            if (model.Success)
            {
                Fast.ShowMsg("操作失败", "订单已经处理", "");
            }
            // The handler is chosen by the order's class type and needs the order and the renewal
            // SN set before Renew is called.
            OrderControl.Control orderHandel = OrderControl.Helper.GetOrderHandel(mOrderModel.ClassType);
            orderHandel.OrderModel = mOrderModel;
            orderHandel.ReNewSN = model.SN;
            CommonLib.ReturnModel returnModel = orderHandel.Renew();
            if (returnModel.ReturnState)
            {
                model.Success = true;
                model.OKDate = DateTime.Now;
                model.Msg = returnModel.BackInfo.ToString();
                this.bor.Update(model);
                // The new end date comes from the current end date, the class type and the
                // renewal's BuyTime and DateType; it is worked out only after a successful renewal
                // and reused for the linked accounts below.
                DateTime endDateTime = OrderControl.Helper.GetBuyEndDate(mOrderModel.EndDate, mOrderModel.ClassType, model.BuyTime, model.DateType);
                mOrderModel.EndDate = endDateTime;
                bll.Update(mOrderModel);
                // For a virtual host, the MySQL, SQL Server and mail lookups each add at most
                // their first row's quoted UserName, giving a list such as 'a','b',.
                if (mOrderModel.ClassType == ClassType.VirtualHost.GetHashCode())
                {
                    string userNames = "";
                    BLL.MySQLUser mySqlUser = new BLL.MySQLUser();
                    string strFiled = "*";
                    int pagesize = -1;
                    object[] mySqlWhere = new object[] { "ControlId='", ClassType.VirtualHost.GetHashCode(), "' and ProductId=", mOrderModel.ControlId };
                    System.Data.DataRowCollection rows = mySqlUser.GetList(strFiled, pagesize, string.Concat(mySqlWhere), "ID asc").Tables[0].Rows;
                    if (rows.Count > 0)
                    {
                        userNames = userNames + SqlLiteral(rows[0]["UserName"]) + ",";
                    }
                    BLL.SQLUser sqlUser = new BLL.SQLUser();
                    strFiled = "*";
                    int sqlPagesize = -1;
                    object[] sqlWhere = new object[] { "ControlId='", ClassType.VirtualHost.GetHashCode(), "' and ProductId=", mOrderModel.ControlId };
                    rows = sqlUser.GetList(strFiled, sqlPagesize, string.Concat(sqlWhere), "ID asc").Tables[0].Rows;
                    if (rows.Count > 0)
                    {
                        userNames = userNames + SqlLiteral(rows[0]["UserName"]) + ",";
                    }
                    BLL.MailUser mailUser = new BLL.MailUser();
                    strFiled = "*";
                    int mailPagesize = -1;
                    object[] mailWhere = new object[] { "ControlId='", ClassType.VirtualHost.GetHashCode(), "' and ProductId=", mOrderModel.ControlId };
                    rows = mailUser.GetList(strFiled, mailPagesize, string.Concat(mailWhere), "ID asc").Tables[0].Rows;
                    if (rows.Count > 0)
                    {
                        userNames = userNames + SqlLiteral(rows[0]["UserName"]) + ",";
                    }
                    // Drops the trailing comma; when no account was found the list is empty and no
                    // update runs.
                    userNames = userNames.Trim(new char[] { ',' });
                    if (!string.IsNullOrEmpty(userNames))
                    {
                        object[] updateSql = new object[] { "Update t_UnwriteUsers set EndDate='", endDateTime, "' where UserName in (", userNames, ")" };
                        DBUtility.DbHelperSQL.ExecuteSql(string.Concat(updateSql));
                    }
                }
                Fast.ShowMsg("操作成功", "订单已处理", Request.Path + "?action=info&id=" + id);
            }
            else
            {
                // Failure path: stores the handler's message and leaves the renewal unhandled.
                model.Msg = returnModel.BackInfo.ToString();
                model.Success = false;
                new BLL.OrderRenew().Update(model);
                Fast.ShowMsg("操作失败", "系统错误，请联系客服人员", "");
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Any action other than "save" or "info", including none at all, shows the list.
            string action = CommonLib.GetRequest.GetString("action", CommonLib.Method.GET, "");
            if (action == "save")
            {
                this.SetSuccess();
                return;
            }
            if (action == "info")
            {
                this.Info();
                return;
            }
            this.DefaultAction();
        }
    }
}

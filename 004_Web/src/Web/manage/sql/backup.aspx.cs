/*
 * Lets the logged-in SQL user ask for a database backup, limited by a once-per-day check.
 * Page_Load gets the login from the Control_SQLUser cookie and loads the matching SQLUser rows.
 * The "act" query value then picks the step: "do" runs BackUp, and any other value, including an
 * empty one, shows backup.htm. BackUp asks the server agent for the backup. It reads the agent's
 * JSON reply and saves the backup path and the backup time on the record.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CommonLib;
using Web.Lib;
using System.Security.Cryptography;
using System.Text;
using CommonLib.Enums;
using Newtonsoft.Json;
using System.Data.SqlClient;
namespace Web.manage.sql {
    public class backup : PageBase {
        protected BLL.SQLUser bhu = new BLL.SQLUser();
        protected HtmlForm form1;
        protected void DefaultAct(DataRowCollection SQL) {
            th.Put("SQL", SQL[0]);
            th.Display("sql/backup.htm");
        }
        protected void BackUp(DataRowCollection SQL) {
            Model.SQLUser temp = bhu.GetModel((int)SQL[0]["ID"]);
            // Only the calendar dates are compared. A backup at 23:59 allows another at 00:01 the
            // next day, but a second request on the same date gets BackUpLimit.
            if (temp.BackUpDate.Date == DateTime.Now.Date) {
                Fast.ShowMsg("0", WebErr.BackUpLimit.ToString(), "");
            }
            ActionClass act = ActionClass.SQL;
            object oact = ActionSQL.BackUp;
            Model.Servers server = new BLL.Servers().GetModel((int)SQL[0]["ServerId"]);
            // Arguments joined with "|-s|": admin name, port, decrypted admin password,
            // SQLEdition, LoginName, DBName and the backup type as an int.
            var returnmodel = (Fast.SendMsg(act, oact, server.Server_SQLAdmin + "|-s|" + server.Server_SQLPort + "|-s|" + Helper.DecryptDES(server.Server_SQLPwd) + "|-s|" + SQL[0]["SQLEdition"] + "|-s|" + SQL[0]["LoginName"] + "|-s|" + SQL[0]["DBName"] + "|-s|" + (int)SQLBackType.匹配本地备份, (int)SQL[0]["ServerId"]));
            if (!returnmodel.ReturnState) {
                Fast.ShowMsg("0", returnmodel.BackInfo.ToString(), "");
            }
            // BackInfo is read as a JSON string array, and its first two items are joined with a
            // backslash: ["a","b"] gives "a\b".
            string[] temparr = JsonConvert.DeserializeObject<string[]>(returnmodel.BackInfo.ToString());
            temp.BackUpFtp = temparr[0] + "\\" + temparr[1];
            // This timestamp is what the same-day check above reads on the next request.
            temp.BackUpDate = DateTime.Now;
            bhu.Update(temp);
            Fast.ShowMsg("1", WebErr.BackUpOK.ToString(), Request.Path.Replace("sql/backup.aspx", ""));
        }
        protected void Page_Load(object sender, EventArgs e) {
            // Despite its name, act holds the login name returned for the cookie.
            string act = Fast.GetLoginUser(CookiesType.Control_SQLUser.ToString(), Request.Path.ToLower().Replace("sql/backup.aspx", "default.aspx"));
            DataRowCollection SQL = bhu.GetList("*", -1, "LoginName='" + (act ?? "").Replace("'", "''") + "'", "").Tables[0].Rows;
            string action = GetRequest.GetString("act", Method.GET, "");
            // The raw action value is also passed to the template.
            th.Put("act", action);
            switch (action) {
                case ("do"): BackUp(SQL);
                break;
                default: DefaultAct(SQL);
                break;
            }
        }
    }
}

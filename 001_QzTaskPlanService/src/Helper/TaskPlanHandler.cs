/*
 * Runs scheduled plan jobs against a service database and notifies users by mail. StarTask reads
 * one plan row, parses its PlanType and runs one of four batch methods. Each batch queries rows,
 * decides per row whether to act, then sends a signed GET request to FastLib.ServerUrl and mails a
 * recipient using values looked up by the row's agent user id. StopEndTime and WillStop share a
 * counter record keyed by the row id and the plan's numeric code, compared against MeetNum. Some
 * stops are queued with delegate BeginInvoke and finished in a callback that logs exceptions, so
 * the batch loops do not wait for them. GetServerUrl separately derives a site address from the
 * local IIS configuration, choosing ADSI or Microsoft.Web.Administration by OS version.
 */
namespace QzTaskPlanService.Helper {
    using QzTaskPlanService.Email;
    using System;
    using System.Collections.Specialized;
    using System.Data;
    using System.DirectoryServices;
    using System.Runtime.CompilerServices;
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.ExceptionServices;
    using System.Security.Permissions;
    using Microsoft.Web.Administration;
    using CommonLib;
    using CommonLib.Enums;

    public class TaskPlanHandler
    {
        /// <summary>
        /// Looks up one row by AgentUserId and, only if a row comes back, passes the title, body
        /// and recipient plus four values from that row to MailHelper.SendMail. With no row,
        /// nothing is sent and nothing is logged. Every notification in this class goes through
        /// here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SendMail(int AgentUserId, string MailTitle, string MsgContent, string UserMail)
        {
            string sql = StringTable.Get(1922) + AgentUserId;
            // Zero rows means no mail; the column reads below assume the query returns all four
            // keyed columns.
            DataRowCollection rows = FastLib.QuerySQL(sql);
            if (rows.Count > 0)
            {
                MailHelper helper = new MailHelper();
                // The value read under key StringTable.Get(2040) is stored DES-encrypted and is
                // decrypted with FastLib.DecryptDES before being handed on; the other three row
                // values are passed as stored text.
                helper.SendMail(MailTitle, MsgContent, UserMail, rows[0][StringTable.Get(2012)].ToString(), FastLib.DecryptDES(rows[0][StringTable.Get(2040)].ToString()), rows[0][StringTable.Get(2060)].ToString(), rows[0][StringTable.Get(2084)].ToString());
            }
        }

        /// <summary>
        /// Maps the running OS version to one of two IIS version strings from the string table, or
        /// leaves the result empty when the joined Major and Minor text matches none of the three
        /// compared values. GetServerUrl uses the result to choose its lookup path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetIISVersionByDri()
        {
            string iisVersion = "";
            Version osVersion = Environment.OSVersion.Version;
            // Only Major and Minor take part, joined by a table separator: on a version 6.1 system
            // the text is 6, the separator, then 1, so build and revision numbers never affect the
            // match.
            string osVersionText = osVersion.Major + StringTable.Get(2108) + osVersion.Minor;
            if (osVersionText == StringTable.Get(2114))
            {
                iisVersion = StringTable.Get(2144);
            }
            else if (osVersionText == StringTable.Get(2124) || osVersionText == StringTable.Get(2134))
            {
                // Two different OS version texts lead to the same IIS version value.
                iisVersion = StringTable.Get(2150);
            }
            return iisVersion;
        }

        /// <summary>
        /// Builds the site address from the first binding of the site whose name equals
        /// StringTable.Get(2260), and logs it before returning. On the ADSI path the result stays
        /// empty when no child matches that name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetServerUrl()
        {
            string iisVersion = TaskPlanHandler.GetIISVersionByDri();
            string serverUrl = "";
            // Only a version equal to StringTable.Get(2144) takes the ADSI metabase route through
            // DirectoryEntry; any other result, including an empty one, goes to ServerManager.
            if (iisVersion == StringTable.Get(2144))
            {
                string sitesPath = StringTable.Get(2156);
                DirectoryEntry sitesEntry = new DirectoryEntry(sitesPath);
                foreach (DirectoryEntry siteEntry in sitesEntry.Children)
                {
                    // Children of other schema classes, and those without the name property, are
                    // skipped before the name is read, so the ToString below never sees a null
                    // value.
                    if ((siteEntry.SchemaClassName != StringTable.Get(2202)) || (siteEntry.Properties[StringTable.Get(2230)].Value == null))
                    {
                        continue;
                    }
                    // The name is lower-cased before comparison, so the match ignores the case
                    // stored in the metabase; the table value can only match if it contains no
                    // upper-case letters.
                    string siteName = siteEntry.Properties[StringTable.Get(2230)].Value.ToString().ToLower();
                    if (siteName == StringTable.Get(2260))
                    {
                        object bindingValue = siteEntry.Properties[StringTable.Get(2276)].Value;
                        // A site with several bindings returns the property as an object array; a
                        // single binding returns one value. Either way only the first binding is
                        // used.
                        if (bindingValue is object[])
                        {
                            object[] bindingValues = (object[])siteEntry.Properties[StringTable.Get(2276)].Value;
                            string[] bindingTexts = new string[bindingValues.Length];
                            for (int i = 0; i < bindingValues.Length; i++)
                            {
                                bindingTexts[i] = bindingValues[i].ToString();
                            }
                            string[] firstBindingParts = bindingTexts[0].Split(':');
                            serverUrl = StringTable.Get(2308) + firstBindingParts[2] + StringTable.Get(2326) + firstBindingParts[1];
                            break;
                        }
                        string[] bindingParts = bindingValue.ToString().Split(':');
                        // An empty host part, as in a binding with no host header such as :80:, is
                        // replaced by StringTable.Get(2332) before the port is appended.
                        serverUrl = StringTable.Get(2308) + (string.IsNullOrEmpty(bindingParts[2]) ? StringTable.Get(2332) : bindingParts[2]) + StringTable.Get(2326) + bindingParts[1];
                        break;
                    }
                }
            }
            else
            {
                // ServerManager reads the IIS 7 and later configuration; the site is taken from
                // the Sites collection by the same table name as on the ADSI path.
                ServerManager serverManager = new ServerManager();
                Site site = serverManager.Sites[StringTable.Get(2260)];
                BindingCollection bindings = site.Bindings;
                // Two table substrings are removed from the binding's text before splitting, and
                // the remaining colon-separated parts are read with the same port and host
                // positions as above.
                string bindingText = bindings[0].ToString().Replace(StringTable.Get(2354), "").Replace(StringTable.Get(2372), "");
                string[] bindingParts = bindingText.Split(':');
                serverUrl = StringTable.Get(2308) + (string.IsNullOrEmpty(bindingParts[2]) ? StringTable.Get(2332) : bindingParts[2]) + StringTable.Get(2326) + bindingParts[1];
            }
            FastLib.WriteTxtLog(StringTable.Get(2378) + serverUrl);
            return serverUrl;
        }

        /// <summary>
        /// Signature shared by StopHost, StopMail, StopSQL and StopMySQL so StopEndTime can queue
        /// them with BeginInvoke; the parameter receives a service id despite its name.
        /// StopServiceCallBack casts back to exactly this type, so a delegate of another type must
        /// not be paired with that callback.
        /// </summary>
        protected delegate void DELEGATE_StopService(int UserId);

        /// <summary>
        /// Looks up the host row, asks the remote host endpoint to stop it by name, and on a
        /// successful reply mails the row's recipient. A missing row, a null reply or an unparsable
        /// reply is logged and ends the call with no mail.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StopHost(int HostId)
        {
            string sql = StringTable.Get(2398) + HostId;
            DataRowCollection rows = FastLib.QuerySQL(sql);
            if (rows.Count <= 0)
            {
                // A missing host row is logged with its id and ends the call before any request is
                // made.
                string message = StringTable.Get(2474) + HostId;
                FastLib.WriteTxtLog(message);
                return;
            }
            string hostName = rows[0][StringTable.Get(2508)].ToString();
            // Sent as the stop type parameter with the fixed value 1; StopHostOutPlace calls the
            // same endpoint with an id and a different action instead.
            int stopType = 1;
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add(StringTable.Get(2508), hostName);
            parameters.Add(StringTable.Get(2526), stopType.ToString());
            parameters.Add(StringTable.Get(722), StringTable.Get(2546));
            // The signature is added last and computed from the three entries already present, so
            // any parameter added after this line would not be covered by it.
            parameters.Add(StringTable.Get(82), FastLib.GetSign(parameters));
            // A synchronous GET to FastLib.ServerUrl plus the endpoint path. When StopEndTime
            // queues this method through BeginInvoke, the wait happens on a pool thread rather
            // than in its loop.
            string response = FastLib.GetHTML(FastLib.ServerUrl + StringTable.Get(2566), parameters, Method.Get, StringTable.Get(142));
            ReturnModel result = new ReturnModel();
            try
            {
                // DeserializeObject returns null for an empty reply and throws for text that is
                // not valid JSON for ReturnModel; both cases are logged separately below.
                result = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(response);
                if (result == null)
                {
                    // The log includes the server URL and the full parameter list, signature
                    // included, which is enough to repeat the request.
                    string message = StringTable.Get(2614) + FastLib.ServerUrl + StringTable.Get(2646) + FastLib.NVCToString(parameters);
                    FastLib.WriteTxtLog(message);
                    return;
                }
            }
            catch
            {
                // The raw reply is logged because it could not be parsed; no mail is sent.
                string message = StringTable.Get(2694) + response;
                FastLib.WriteTxtLog(message);
                return;
            }
            if (result.ReturnState)
            {
                // The body joins a row value with the end date formatted by the table format
                // string. The cast requires the end-date column to hold a DateTime; a DBNull there
                // throws InvalidCastException, which the async callback logs.
                string content = StringTable.Get(2728) + rows[0][StringTable.Get(2754)] + StringTable.Get(2772) + ((DateTime)rows[0][StringTable.Get(2780)]).ToString(StringTable.Get(1180)) + StringTable.Get(2798);
                int agentUserId = ToObj.GetInt32(rows[0][StringTable.Get(2898)].ToString(), 0);
                TaskPlanHandler.SendMail(agentUserId, StringTable.Get(2924), content, rows[0][StringTable.Get(2944)].ToString());
            }
            else
            {
                // On ReturnState false the remote explanation in BackInfo is logged and no mail is
                // sent.
                FastLib.WriteTxtLog(result.BackInfo.ToString());
            }
        }

        /// <summary>
        /// Unlike the other stop methods this makes no HTTP request: it only reads the mail service
        /// row and sends the notification. A missing row is logged with its id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StopMail(int MailId)
        {
            string sql = StringTable.Get(2958) + MailId;
            DataRowCollection rows = FastLib.QuerySQL(sql);
            if (rows.Count <= 0)
            {
                string message = StringTable.Get(3034) + MailId;
                FastLib.WriteTxtLog(message);
                return;
            }
            string content = StringTable.Get(3068) + rows[0][StringTable.Get(3090)] + StringTable.Get(2772) + ((DateTime)rows[0][StringTable.Get(2780)]).ToString(StringTable.Get(1180)) + StringTable.Get(2798);
            int agentUserId = ToObj.GetInt32(rows[0][StringTable.Get(2898)].ToString(), 0);
            TaskPlanHandler.SendMail(agentUserId, StringTable.Get(3106), content, rows[0][StringTable.Get(2944)].ToString());
        }

        /// <summary>
        /// Asks the SQL endpoint to stop the database named in the row, then mails on success. The
        /// row must exist: rows[0] is read without a count check, so an id with no row throws, and
        /// the exception reaches StopServiceCallBack.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StopSQL(int SQLId)
        {
            // SQLId is appended as a number to the query text.
            string sql = StringTable.Get(3126) + SQLId;
            DataRowCollection rows = FastLib.QuerySQL(sql);
            NameValueCollection parameters = new NameValueCollection();
            // The database name column value is sent under the same key it is read from.
            parameters.Add(StringTable.Get(3200), rows[0][StringTable.Get(3200)].ToString());
            // The action value Get(3222) is also the one StopSQLOutPlace sends when a figure
            // exceeds its limit, so both paths make the same remote stop request.
            parameters.Add(StringTable.Get(722), StringTable.Get(3222));
            parameters.Add(StringTable.Get(82), FastLib.GetSign(parameters));
            string response = FastLib.GetHTML(FastLib.ServerUrl + StringTable.Get(3244), parameters, Method.Get, StringTable.Get(142));
            ReturnModel result = new ReturnModel();
            try
            {
                result = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(response);
                if (result == null)
                {
                    string message = StringTable.Get(3290) + FastLib.ServerUrl + StringTable.Get(2646) + FastLib.NVCToString(parameters);
                    FastLib.WriteTxtLog(message);
                    return;
                }
            }
            catch
            {
                string message = StringTable.Get(3320) + response;
                FastLib.WriteTxtLog(message);
            }
            if (result.ReturnState)
            {
                string content = StringTable.Get(3350) + rows[0][StringTable.Get(3200)] + StringTable.Get(2772) + ((DateTime)rows[0][StringTable.Get(2780)]).ToString(StringTable.Get(1180)) + StringTable.Get(2798);
                int agentUserId = ToObj.GetInt32(rows[0][StringTable.Get(2898)].ToString(), 0);
                TaskPlanHandler.SendMail(agentUserId, StringTable.Get(3372), content, rows[0][StringTable.Get(2944)].ToString());
            }
            else
            {
                FastLib.WriteTxtLog(result.BackInfo.ToString());
            }
        }

        /// <summary>
        /// Same flow as StopSQL but with its own query and the endpoint at StringTable.Get(3474);
        /// the mail title and body prefix also differ.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StopMySQL(int SQLId)
        {
            string sql = StringTable.Get(3396) + SQLId;
            DataRowCollection rows = FastLib.QuerySQL(sql);
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add(StringTable.Get(3200), rows[0][StringTable.Get(3200)].ToString());
            parameters.Add(StringTable.Get(722), StringTable.Get(3222));
            parameters.Add(StringTable.Get(82), FastLib.GetSign(parameters));
            string response = FastLib.GetHTML(FastLib.ServerUrl + StringTable.Get(3474), parameters, Method.Get, StringTable.Get(142));
            ReturnModel result = new ReturnModel();
            try
            {
                result = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(response);
                if (result == null)
                {
                    string message = StringTable.Get(3524) + FastLib.ServerUrl + StringTable.Get(2646) + FastLib.NVCToString(parameters);
                    FastLib.WriteTxtLog(message);
                    return;
                }
            }
            catch
            {
                string message = StringTable.Get(3560) + response;
                FastLib.WriteTxtLog(message);
            }
            if (result.ReturnState)
            {
                string content = StringTable.Get(3594) + rows[0][StringTable.Get(3200)] + StringTable.Get(2772) + ((DateTime)rows[0][StringTable.Get(2780)]).ToString(StringTable.Get(1180)) + StringTable.Get(2798);
                int agentUserId = ToObj.GetInt32(rows[0][StringTable.Get(2898)].ToString(), 0);
                TaskPlanHandler.SendMail(agentUserId, StringTable.Get(3620), content, rows[0][StringTable.Get(2944)].ToString());
            }
            else
            {
                FastLib.WriteTxtLog(result.BackInfo.ToString());
            }
        }

        /// <summary>
        /// Completion callback for every DELEGATE_StopService queued in StopEndTime; the state
        /// string passed to BeginInvoke is not read here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StopServiceCallBack(IAsyncResult result)
        {
            // The delegate is recovered from the Remoting AsyncResult, which holds only for
            // results of a delegate's BeginInvoke. EndInvoke completes the call and rethrows any
            // exception the stop method threw, here on a thread pool thread, where it is logged.
            DELEGATE_StopService delegateService = (DELEGATE_StopService)((AsyncResult) result).AsyncDelegate;
            try
            {
                delegateService.EndInvoke(result);
            }
            catch (Exception ex)
            {
                FastLib.WriteTxtLog(ex.ToString());
            }
        }

        /// <summary>
        /// For each row from the fixed query, acts while the counter record for that row and the
        /// 到期停止服务并通知 code is below MeetNum, or when the record is new. Host, mail, SQL and MySQL
        /// kinds are queued asynchronously, other kinds only get a mail, and the counter record is
        /// updated after each action.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StopEndTime(int MeetNum)
        {
            string sql = StringTable.Get(3648);
            DataRowCollection rows = FastLib.QuerySQL(sql);
            // A null result ends the run; an empty collection simply skips the loop.
            if (rows == null)
            {
                return;
            }
            bool shouldAct = false;
            foreach (DataRow row in rows)
            {
                // Reset per row so a previous row's decision never carries over.
                shouldAct = false;
                // PlanType.GetHashCode() yields the enum's underlying integer, so the lookup uses
                // the plan's numeric code; WillStop uses the same query text with its own code,
                // keeping the two plans' counters apart.
                string counterSql = StringTable.Get(3746) + row[StringTable.Get(1662)] + StringTable.Get(3840) + PlanType.到期停止服务并通知.GetHashCode();
                DataRowCollection counterRows = FastLib.QuerySQL(counterSql);
                if (counterRows == null)
                {
                    // Returning here ends the whole batch, so later rows wait for the next run.
                    return;
                }
                if (counterRows.Count <= 0)
                {
                    // With no counter record yet, one is inserted and read back at once, so
                    // counterRows[0] exists for the statement after the switch. A new record
                    // always triggers the action, whatever MeetNum is, even 0.
                    string insertSql = StringTable.Get(3872) + row[StringTable.Get(1662)] + StringTable.Get(1720) + PlanType.到期停止服务并通知.GetHashCode() + StringTable.Get(4008);
                    FastLib.ExecuteSQL(insertSql);
                    string newCounterSql = StringTable.Get(3746) + row[StringTable.Get(1662)] + StringTable.Get(3840) + PlanType.到期停止服务并通知.GetHashCode();
                    counterRows = FastLib.QuerySQL(newCounterSql);
                    if (counterRows == null)
                    {
                        return;
                    }
                    shouldAct = true;
                }
                else if (ToObj.GetInt32(counterRows[0][StringTable.Get(4018)].ToString(), 0) < MeetNum)
                {
                    // The stored counter must be below MeetNum: with MeetNum 3, a count of 2 acts
                    // and a count of 3 is skipped; MeetNum 0 or less never acts on an existing
                    // record.
                    shouldAct = true;
                }
                if (shouldAct)
                {
                    // Kind, service id and agent id come from the service row, not from the
                    // counter row.
                    int kind = ToObj.GetInt32(row[StringTable.Get(4028)].ToString(), 0);
                    int serviceId = ToObj.GetInt32(row[StringTable.Get(4050)].ToString(), 0);
                    int agentUserId = ToObj.GetInt32(row[StringTable.Get(2898)].ToString(), 0);
                    // Kind picks the action; StopOutPlace uses the same numbers 1, 4 and 5 for its
                    // host, SQL and MySQL over-limit methods.
                    switch (kind)
                    {
                        case 1:
                        {
                            // BeginInvoke runs StopHost on a thread pool thread and returns at
                            // once; StopServiceCallBack ends the call and logs its exception, if
                            // any.
                            DELEGATE_StopService stop = new DELEGATE_StopService(TaskPlanHandler.StopHost);
                            stop.BeginInvoke(serviceId, new AsyncCallback(TaskPlanHandler.StopServiceCallBack), StringTable.Get(4072));
                            break;
                        }
                        case 2:
                        {
                            // Kind 2 gets no stop call: only a notification is built and sent
                            // synchronously in this loop.
                            string content = StringTable.Get(4088) + row[StringTable.Get(4102)] + StringTable.Get(2772) + ((DateTime)row[StringTable.Get(2780)]).ToString(StringTable.Get(1180)) + StringTable.Get(4124);
                            TaskPlanHandler.SendMail(agentUserId, StringTable.Get(4194), content, row[StringTable.Get(2944)].ToString());
                            break;
                        }
                        case 3:
                        {
                            DELEGATE_StopService stop = new DELEGATE_StopService(TaskPlanHandler.StopMail);
                            // Kind 3 queues StopMail, which only sends mail, through the same
                            // async path as the other stops.
                            stop.BeginInvoke(serviceId, new AsyncCallback(TaskPlanHandler.StopServiceCallBack), StringTable.Get(4210));
                            break;
                        }
                        case 4:
                        {
                            DELEGATE_StopService stop = new DELEGATE_StopService(TaskPlanHandler.StopSQL);
                            stop.BeginInvoke(serviceId, new AsyncCallback(TaskPlanHandler.StopServiceCallBack), StringTable.Get(4226));
                            break;
                        }
                        case 5:
                        {
                            DELEGATE_StopService stop = new DELEGATE_StopService(TaskPlanHandler.StopMySQL);
                            stop.BeginInvoke(serviceId, new AsyncCallback(TaskPlanHandler.StopServiceCallBack), StringTable.Get(4240));
                            break;
                        }
                        // Any kind other than 1 to 5 is handled like kind 2, mailing with the same
                        // body suffix but its own prefix and title.
                        default:
                        {
                            string content = StringTable.Get(4258) + row[StringTable.Get(4102)] + StringTable.Get(2772) + ((DateTime)row[StringTable.Get(2780)]).ToString(StringTable.Get(1180)) + StringTable.Get(4124);
                            TaskPlanHandler.SendMail(agentUserId, StringTable.Get(4278), content, row[StringTable.Get(2944)].ToString());
                            break;
                        }
                    }
                    // Keyed by the counter record's id from counterRows, not by the service
                    // row's id. It runs as soon as the stop has been queued, without waiting for
                    // the asynchronous stop or learning whether it succeeded.
                    string updateSql = StringTable.Get(4294) + counterRows[0][StringTable.Get(1662)];
                    FastLib.ExecuteSQL(updateSql);
                }
            }
        }

        /// <summary>
        /// Sends a reminder mail per row under the same counter rule as StopEndTime, but with the
        /// 即将到期15天通知 code and without stopping anything.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void WillStop(int MeetNum)
        {
            string sql = StringTable.Get(4392);
            DataRowCollection rows = FastLib.QuerySQL(sql);
            if (rows == null)
            {
                return;
            }
            bool shouldAct = false;
            foreach (DataRow row in rows)
            {
                shouldAct = false;
                // Same counter query as StopEndTime, told apart only by the plan code appended at
                // the end.
                string counterSql = StringTable.Get(3746) + row[StringTable.Get(1662)] + StringTable.Get(3840) + PlanType.即将到期15天通知.GetHashCode();
                DataRowCollection counterRows = FastLib.QuerySQL(counterSql);
                if (counterRows == null)
                {
                    return;
                }
                if (counterRows.Count <= 0)
                {
                    string insertSql = StringTable.Get(3872) + row[StringTable.Get(1662)] + StringTable.Get(1720) + PlanType.即将到期15天通知.GetHashCode() + StringTable.Get(4008);
                    FastLib.ExecuteSQL(insertSql);
                    string newCounterSql = StringTable.Get(3746) + row[StringTable.Get(1662)] + StringTable.Get(3840) + PlanType.即将到期15天通知.GetHashCode();
                    counterRows = FastLib.QuerySQL(newCounterSql);
                    if (counterRows == null)
                    {
                        return;
                    }
                    shouldAct = true;
                }
                else if (ToObj.GetInt32(counterRows[0][StringTable.Get(4018)].ToString(), 0) < MeetNum)
                {
                    shouldAct = true;
                }
                if (shouldAct)
                {
                    // The body places the end date, formatted by the table format, between its own
                    // separators, which differ from those in the stop notices.
                    string content = StringTable.Get(4258) + row[StringTable.Get(4102)] + StringTable.Get(4576) + ((DateTime)row[StringTable.Get(2780)]).ToString(StringTable.Get(1180)) + StringTable.Get(4584);
                    int agentUserId = ToObj.GetInt32(row[StringTable.Get(2898)].ToString(), 0);
                    TaskPlanHandler.SendMail(agentUserId, StringTable.Get(4640), content, row[StringTable.Get(2944)].ToString());
                    // The counter is updated right after the synchronous mail, keyed by the
                    // counter record's id.
                    string updateSql = StringTable.Get(4294) + counterRows[0][StringTable.Get(1662)];
                    FastLib.ExecuteSQL(updateSql);
                }
                else
                {
                    // Rows whose counter has reached MeetNum are logged as skipped; the line after
                    // this block is written for every row either way.
                    string skipMessage = StringTable.Get(4660) + row[StringTable.Get(1662)] + StringTable.Get(4672);
                    FastLib.WriteTxtLog(skipMessage);
                }
                string rowMessage = StringTable.Get(4660) + row[StringTable.Get(1662)] + StringTable.Get(4698);
                FastLib.WriteTxtLog(rowMessage);
            }
        }

        /// <summary>
        /// Sends a signed request per qualifying row to the endpoint at StringTable.Get(4888) and
        /// mails the outcome. No counter record is consulted, so nothing in this method limits how
        /// often the same row is requested across runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void DelEndTime()
        {
            string sql = StringTable.Get(4724);
            DataRowCollection rows = FastLib.QuerySQL(sql);
            if (rows == null)
            {
                return;
            }
            bool shouldAct = false;
            foreach (DataRow row in rows)
            {
                shouldAct = true;
                int kind = ToObj.GetInt32(row[StringTable.Get(4028)].ToString(), 0);
                // Rows of kind 2 go ahead only when their end date lies more than 90 days before today;
                // rows of any other kind always go ahead. With today on 1 April of a non-leap
                // year, an end date of 1 January is skipped and 31 December is processed.
                if (kind == 2)
                {
                    DateTime endTime = (DateTime)row[StringTable.Get(2780)];
                    // Comparing Date parts drops the time of day, so the 90-day boundary falls on
                    // whole calendar days in local time.
                    if (endTime.Date >= DateTime.Now.AddDays(-90).Date)
                    {
                        shouldAct = false;
                    }
                }
                if (shouldAct)
                {
                    NameValueCollection parameters = new NameValueCollection();
                    // The row id is the only data sent; the action key and signature follow, as in
                    // the other requests.
                    parameters.Add(StringTable.Get(1662), row[StringTable.Get(1662)].ToString());
                    parameters.Add(StringTable.Get(722), StringTable.Get(4868));
                    parameters.Add(StringTable.Get(82), FastLib.GetSign(parameters));
                    // Each qualifying row makes one synchronous request, so the loop advances only
                    // as fast as the remote endpoint replies.
                    string response = FastLib.GetHTML(FastLib.ServerUrl + StringTable.Get(4888), parameters, Method.Get, StringTable.Get(142));
                    ReturnModel result = new ReturnModel();
                    try
                    {
                        result = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(response);
                        if (result == null)
                        {
                            string message = StringTable.Get(4938) + FastLib.ServerUrl + StringTable.Get(2646) + FastLib.NVCToString(parameters);
                            FastLib.WriteTxtLog(message);
                            // A null reply here returns from the whole method, so the remaining
                            // rows are not processed in this run.
                            return;
                        }
                    }
                    catch
                    {
                        string message = StringTable.Get(4970) + response;
                        FastLib.WriteTxtLog(message);
                    }
                    if (result.ReturnState)
                    {
                        // This body adds a second row column between the name and the end date,
                        // unlike the stop notices.
                        string content = StringTable.Get(5002) + row[StringTable.Get(4102)] + StringTable.Get(5016) + row[StringTable.Get(5032)] + StringTable.Get(5040) + ((DateTime)row[StringTable.Get(2780)]).ToString(StringTable.Get(1180)) + StringTable.Get(5050);
                        int agentUserId = ToObj.GetInt32(row[StringTable.Get(2898)].ToString(), 0);
                        TaskPlanHandler.SendMail(agentUserId, StringTable.Get(5118), content, row[StringTable.Get(2944)].ToString());
                    }
                    else
                    {
                        FastLib.WriteTxtLog(result.BackInfo.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Stops an over-limit host through the same endpoint as StopHost, but identified by HostId
        /// under the id key and with action Get(5168), instead of the host name and stop type. A
        /// null query result returns silently; an empty one is logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StopHostOutPlace(int HostId)
        {
            string sql = StringTable.Get(2398) + HostId;
            DataRowCollection rows = FastLib.QuerySQL(sql);
            if (rows == null)
            {
                return;
            }
            if (rows.Count <= 0)
            {
                string message = StringTable.Get(5134) + HostId;
                FastLib.WriteTxtLog(message);
                return;
            }
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add(StringTable.Get(1662), HostId.ToString());
            parameters.Add(StringTable.Get(722), StringTable.Get(5168));
            parameters.Add(StringTable.Get(82), FastLib.GetSign(parameters));
            // Same endpoint path as StopHost; the action value tells the two requests apart.
            string response = FastLib.GetHTML(FastLib.ServerUrl + StringTable.Get(2566), parameters, Method.Get, StringTable.Get(142));
            ReturnModel result = new ReturnModel();
            try
            {
                result = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(response);
                if (result == null)
                {
                    string message = StringTable.Get(5196) + FastLib.ServerUrl + StringTable.Get(2646) + FastLib.NVCToString(parameters);
                    FastLib.WriteTxtLog(message);
                    return;
                }
            }
            catch
            {
                string message = StringTable.Get(5228) + response;
                FastLib.WriteTxtLog(message);
                return;
            }
            if (result.ReturnState)
            {
                // This notice has no date; it joins two row columns with table text.
                string content = StringTable.Get(2728) + rows[0][StringTable.Get(2754)] + StringTable.Get(5262) + rows[0][StringTable.Get(5278)] + StringTable.Get(5292);
                int agentUserId = ToObj.GetInt32(rows[0][StringTable.Get(2898)].ToString(), 0);
                TaskPlanHandler.SendMail(agentUserId, StringTable.Get(5384), content, rows[0][StringTable.Get(2944)].ToString());
            }
            else
            {
                // A refused stop is logged with the host row value and the remote BackInfo.
                string message = StringTable.Get(5408) + rows[0][StringTable.Get(2754)] + StringTable.Get(2326) + result.BackInfo.ToString();
                FastLib.WriteTxtLog(message);
            }
        }

        /// <summary>
        /// Requests usage figures for one SQL service and compares two of them against two limit
        /// columns of its row. It sends a stop request and a mail for each figure over its limit,
        /// so one call can send two stops and two mails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StopSQLOutPlace(int SQLId)
        {
            string sql = StringTable.Get(5420) + SQLId;
            DataRowCollection rows = FastLib.QuerySQL(sql);
            if (rows == null)
            {
                return;
            }
            if (rows.Count <= 0)
            {
                string message = StringTable.Get(5494) + SQLId;
                FastLib.WriteTxtLog(message);
                return;
            }
            NameValueCollection parameters = new NameValueCollection();
            // Action Get(5532) asks for the figures; StopMySQLOutPlace sends the same action to
            // its own endpoint.
            parameters.Add(StringTable.Get(722), StringTable.Get(5532));
            parameters.Add(StringTable.Get(3200), rows[0][StringTable.Get(3200)].ToString());
            parameters.Add(StringTable.Get(82), FastLib.GetSign(parameters));
            // Same endpoint path as StopSQL; the action value Get(5532) makes this a usage request
            // rather than a stop.
            string response = FastLib.GetHTML(FastLib.ServerUrl + StringTable.Get(3244), parameters, Method.Get, StringTable.Get(142));
            ReturnModel result = new ReturnModel();
            try
            {
                result = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(response);
                if (result == null)
                {
                    string message = StringTable.Get(5560) + FastLib.ServerUrl + StringTable.Get(2646) + FastLib.NVCToString(parameters);
                    FastLib.WriteTxtLog(message);
                    return;
                }
            }
            catch
            {
                string message = StringTable.Get(5594) + response;
                FastLib.WriteTxtLog(message);
                return;
            }
            // The defaults are replaced by the parsed array, and figures[1] below needs that array
            // to hold at least two items; a shorter one throws, and StopOutPlaceCallBack logs the
            // exception.
            string[] figures = new string[] { StringTable.Get(5628), StringTable.Get(5628) };
            try
            {
                // BackInfo must itself be a JSON string array, such as ["120","30"]; any other
                // text is logged and ends the call before anything is compared.
                figures = Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(result.BackInfo.ToString());
            }
            catch
            {
                string message = StringTable.Get(5594) + result.BackInfo.ToString();
                FastLib.WriteTxtLog(message);
                return;
            }
            // Worked case: figures 120 and 30 against limits 100 and 50 trigger one stop, for the
            // first figure only; a figure equal to its limit does not trigger.
            decimal firstFigure = ToObj.GetDecimal(figures[0], 0);
            decimal secondFigure = ToObj.GetDecimal(figures[1], 0);
            if (firstFigure > ToObj.GetDecimal(rows[0][StringTable.Get(5634)].ToString(), 0))
            {
                // The collection is reused, so it is cleared first: NameValueCollection.Add on an
                // existing key appends a value instead of replacing it, and the old entries would
                // also feed the new signature.
                parameters.Clear();
                parameters.Add(StringTable.Get(3200), rows[0][StringTable.Get(3200)].ToString());
                parameters.Add(StringTable.Get(722), StringTable.Get(3222));
                parameters.Add(StringTable.Get(82), FastLib.GetSign(parameters));
                // Same stop request that StopSQL sends, made synchronously on the pool thread
                // already running this method.
                response = FastLib.GetHTML(FastLib.ServerUrl + StringTable.Get(3244), parameters, Method.Get, StringTable.Get(142));
                try
                {
                    result = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(response);
                    if (result == null)
                    {
                        string message = StringTable.Get(5560) + FastLib.ServerUrl + StringTable.Get(2646) + FastLib.NVCToString(parameters);
                        FastLib.WriteTxtLog(message);
                        return;
                    }
                }
                catch
                {
                    string message = StringTable.Get(5594) + response;
                    FastLib.WriteTxtLog(message);
                    return;
                }
                if (result.ReturnState)
                {
                    // Both over-limit branches share the prefix and title; only the suffix
                    // differs, Get(5686) here and Get(5824) in the second branch.
                    string content = StringTable.Get(5658) + rows[0][StringTable.Get(3200)] + StringTable.Get(5686);
                    int agentUserId = ToObj.GetInt32(rows[0][StringTable.Get(2898)].ToString(), 0);
                    TaskPlanHandler.SendMail(agentUserId, StringTable.Get(5766), content, rows[0][StringTable.Get(2944)].ToString());
                }
                else
                {
                    string message = StringTable.Get(5788) + rows[0][StringTable.Get(3200)] + StringTable.Get(2326) + result.BackInfo.ToString();
                    FastLib.WriteTxtLog(message);
                }
            }
            // Checked independently of the first comparison, so the second stop request is sent
            // even when the first has already succeeded.
            if (secondFigure > ToObj.GetDecimal(rows[0][StringTable.Get(5800)].ToString(), 0))
            {
                parameters.Clear();
                parameters.Add(StringTable.Get(3200), rows[0][StringTable.Get(3200)].ToString());
                parameters.Add(StringTable.Get(722), StringTable.Get(3222));
                parameters.Add(StringTable.Get(82), FastLib.GetSign(parameters));
                response = FastLib.GetHTML(FastLib.ServerUrl + StringTable.Get(3244), parameters, Method.Get, StringTable.Get(142));
                try
                {
                    result = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(response);
                    if (result == null)
                    {
                        string message = StringTable.Get(5560) + FastLib.ServerUrl + StringTable.Get(2646) + FastLib.NVCToString(parameters);
                        FastLib.WriteTxtLog(message);
                        return;
                    }
                }
                catch
                {
                    string message = StringTable.Get(5594) + response;
                    FastLib.WriteTxtLog(message);
                    return;
                }
                if (result.ReturnState)
                {
                    string content = StringTable.Get(5658) + rows[0][StringTable.Get(3200)] + StringTable.Get(5824);
                    int agentUserId = ToObj.GetInt32(rows[0][StringTable.Get(2898)].ToString(), 0);
                    TaskPlanHandler.SendMail(agentUserId, StringTable.Get(5766), content, rows[0][StringTable.Get(2944)].ToString());
                }
                else
                {
                    FastLib.WriteTxtLog(result.BackInfo.ToString());
                }
            }
        }

        /// <summary>
        /// Same flow as StopSQLOutPlace for a MySQL service, but the usage request sends the column
        /// Get(6060). The reply carries a single figure in BackInfo, which is checked against one
        /// limit column.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StopMySQLOutPlace(int MySQLId)
        {
            string sql = StringTable.Get(5940) + MySQLId;
            DataRowCollection rows = FastLib.QuerySQL(sql);
            if (rows == null)
            {
                return;
            }
            if (rows.Count <= 0)
            {
                string message = StringTable.Get(6018) + MySQLId;
                FastLib.WriteTxtLog(message);
                return;
            }
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add(StringTable.Get(722), StringTable.Get(5532));
            parameters.Add(StringTable.Get(6060), rows[0][StringTable.Get(6060)].ToString());
            parameters.Add(StringTable.Get(82), FastLib.GetSign(parameters));
            // Usage request to the MySQL endpoint path shared with StopMySQL.
            string response = FastLib.GetHTML(FastLib.ServerUrl + StringTable.Get(3474), parameters, Method.Get, StringTable.Get(142));
            ReturnModel result = new ReturnModel();
            try
            {
                result = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(response);
                if (result == null)
                {
                    string message = StringTable.Get(6076) + FastLib.ServerUrl + StringTable.Get(6114) + FastLib.NVCToString(parameters);
                    FastLib.WriteTxtLog(message);
                    return;
                }
            }
            catch
            {
                string message = StringTable.Get(6166) + response;
                FastLib.WriteTxtLog(message);
                return;
            }
            // BackInfo is read as an Int32 and widened to decimal; the comparison is strict, so a
            // figure equal to the limit does not stop the service.
            decimal figure = ToObj.GetInt32(result.BackInfo.ToString(), 0);
            if (figure > ToObj.GetDecimal(rows[0][StringTable.Get(5634)].ToString(), 0))
            {
                parameters.Clear();
                // The stop request sends the name column Get(3200) under its own key, unlike the
                // usage request above, which sent Get(6060).
                parameters.Add(StringTable.Get(3200), rows[0][StringTable.Get(3200)].ToString());
                parameters.Add(StringTable.Get(722), StringTable.Get(3222));
                parameters.Add(StringTable.Get(82), FastLib.GetSign(parameters));
                // Stop request to the same MySQL endpoint; its parse failures are logged and end
                // the call, as for the usage request.
                response = FastLib.GetHTML(FastLib.ServerUrl + StringTable.Get(3474), parameters, Method.Get, StringTable.Get(142));
                try
                {
                    result = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(response);
                    if (result == null)
                    {
                        string message = StringTable.Get(6076) + FastLib.ServerUrl + StringTable.Get(6114) + FastLib.NVCToString(parameters);
                        FastLib.WriteTxtLog(message);
                        return;
                    }
                }
                catch
                {
                    string message = StringTable.Get(6166) + response;
                    FastLib.WriteTxtLog(message);
                    return;
                }
                if (result.ReturnState)
                {
                    string content = StringTable.Get(6204) + rows[0][StringTable.Get(3200)] + StringTable.Get(5686);
                    int agentUserId = ToObj.GetInt32(rows[0][StringTable.Get(2898)].ToString(), 0);
                    TaskPlanHandler.SendMail(agentUserId, StringTable.Get(6236), content, rows[0][StringTable.Get(2944)].ToString());
                }
                else
                {
                    string message = StringTable.Get(6262) + rows[0][StringTable.Get(3200)] + StringTable.Get(2326) + result.BackInfo;
                    FastLib.WriteTxtLog(message);
                }
            }
        }

        /// <summary>
        /// Separate delegate type for the over-limit stops. StopOutPlaceCallBack casts to this
        /// exact type, so these BeginInvoke calls must use that callback and not
        /// StopServiceCallBack.
        /// </summary>
        protected delegate void DELEGATE_StopOutPlace(int UserId);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StopOutPlaceCallBack(IAsyncResult result)
        {
            // Same pairing as StopServiceCallBack: every BeginInvoke ends here, and EndInvoke
            // rethrows any exception from the over-limit stop method, where it is logged.
            DELEGATE_StopOutPlace delegatePlace = (DELEGATE_StopOutPlace)((AsyncResult) result).AsyncDelegate;
            try
            {
                delegatePlace.EndInvoke(result);
            }
            catch (Exception ex)
            {
                FastLib.WriteTxtLog(ex.ToString());
            }
        }

        /// <summary>
        /// Queues one asynchronous over-limit check per row from the fixed query and returns
        /// without waiting. Kinds 1, 4 and 5 are handled; every other kind is ignored without a log
        /// entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StopOutPlace()
        {
            string sql = StringTable.Get(6278);
            DataRowCollection rows = FastLib.QuerySQL(sql);
            if (rows == null)
            {
                return;
            }
            foreach (DataRow row in rows)
            {
                int kind = ToObj.GetInt32(row[StringTable.Get(4028)].ToString(), 0);
                int serviceId = ToObj.GetInt32(row[StringTable.Get(4050)].ToString(), 0);
                switch (kind)
                {
                    case 1:
                    {
                        DELEGATE_StopOutPlace stop = new DELEGATE_StopOutPlace(TaskPlanHandler.StopHostOutPlace);
                        // BeginInvoke hands the check to a pool thread, so checks for several rows
                        // may run at the same time.
                        stop.BeginInvoke(serviceId, new AsyncCallback(TaskPlanHandler.StopOutPlaceCallBack), StringTable.Get(6378));
                        break;
                    }
                    case 4:
                    {
                        DELEGATE_StopOutPlace stop = new DELEGATE_StopOutPlace(TaskPlanHandler.StopSQLOutPlace);
                        stop.BeginInvoke(serviceId, new AsyncCallback(TaskPlanHandler.StopOutPlaceCallBack), StringTable.Get(6398));
                        break;
                    }
                    case 5:
                    {
                        DELEGATE_StopOutPlace stop = new DELEGATE_StopOutPlace(TaskPlanHandler.StopMySQLOutPlace);
                        stop.BeginInvoke(serviceId, new AsyncCallback(TaskPlanHandler.StopOutPlaceCallBack), StringTable.Get(6416));
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for a plan: loads the plan row by TaskPlanId, reads its count limit and plan
        /// type, and runs the matching batch method on the calling thread. A plan type outside the
        /// four handled cases does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StarTask(string TaskPlanId)
        {
            // Single quotes in the id are doubled before it is joined to the query text; a null id
            // adds nothing to the query.
            string sql = StringTable.Get(6438) + (TaskPlanId == null ? null : TaskPlanId.Replace("'", "''"));
            DataRowCollection rows = FastLib.GetTaskPlanList(sql);
            if (rows == null)
            {
                return;
            }
            if (rows.Count <= 0)
            {
                string message = StringTable.Get(6448) + TaskPlanId + StringTable.Get(6466);
                FastLib.WriteTxtLog(message);
                return;
            }
            // The limit is used only by StopEndTime and WillStop; the other two plans ignore it.
            int meetNum = ToObj.GetInt32(rows[0][StringTable.Get(1802)].ToString(), 0);
            // Enum.Parse accepts either a member name or its numeric text; any other stored value
            // throws ArgumentException, which reaches the caller of StarTask.
            PlanType planType = (PlanType) Enum.Parse(typeof(PlanType), rows[0][StringTable.Get(1758)].ToString());
            // Each case returns after its batch finishes; all four batch methods run on the
            // calling thread, though two of them queue further work on pool threads.
            switch (planType)
            {
                case PlanType.到期停止服务并通知:
                    TaskPlanHandler.StopEndTime(meetNum);
                    return;
                case PlanType.即将到期15天通知:
                    TaskPlanHandler.WillStop(meetNum);
                    return;
                case PlanType.已到期15天删除并通知:
                    TaskPlanHandler.DelEndTime();
                    return;
                case PlanType.产品超限停止服务并通知:
                    TaskPlanHandler.StopOutPlace();
                    return;
            }
        }
    }
}

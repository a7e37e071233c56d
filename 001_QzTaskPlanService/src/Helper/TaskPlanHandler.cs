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

    /// <summary>
    /// Runs one scheduled plan per StarTask call. Stop actions call the control panel's web API
    /// with signed GET requests and mail the customer when the call succeeds.
    /// </summary>
    public class TaskPlanHandler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SendMail(int AgentUserId, string MailTitle, string MsgContent, string UserMail)
        {
            string text0 = StringTable.Get(1922) + AgentUserId;
            DataRowCollection rowCollection = FastLib.QuerySQL(text0);
            // Only the first matching row supplies the sender settings; with none, the mail is
            // dropped without a log entry.
            if (rowCollection.Count > 0)
            {
                MailHelper helper = new MailHelper();
                // The password column is passed through DecryptDES just before use.
                helper.SendMail(MailTitle, MsgContent, UserMail, rowCollection[0][StringTable.Get(2012)].ToString(), FastLib.DecryptDES(rowCollection[0][StringTable.Get(2040)].ToString()), rowCollection[0][StringTable.Get(2060)].ToString(), rowCollection[0][StringTable.Get(2084)].ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetIISVersionByDri()
        {
            string text0 = "";
            Version version0 = Environment.OSVersion.Version;
            string text1 = version0.Major + StringTable.Get(2108) + version0.Minor;
            // A version matching neither value returns the empty string.
            if (text1 == StringTable.Get(2114))
            {
                text0 = StringTable.Get(2144);
            }
            else if (text1 == StringTable.Get(2124) || text1 == StringTable.Get(2134))
            {
                text0 = StringTable.Get(2150);
            }
            return text0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetServerUrl()
        {
            string text0 = TaskPlanHandler.GetIISVersionByDri();
            string text1 = "";
            // Only the first marker value uses the directory path; every other result, including
            // the empty string, uses Microsoft.Web.Administration.
            if (text0 == StringTable.Get(2144))
            {
                string text2 = StringTable.Get(2156);
                DirectoryEntry entry0 = new DirectoryEntry(text2);
                foreach (DirectoryEntry iteratorVariable1 in entry0.Children)
                {
                    if ((iteratorVariable1.SchemaClassName != StringTable.Get(2202)) || (iteratorVariable1.Properties[StringTable.Get(2230)].Value == null))
                    {
                        continue;
                    }
                    // Lowercased before comparing, so it matches only if the table value is
                    // lowercase too. The first match ends the search.
                    string text3 = iteratorVariable1.Properties[StringTable.Get(2230)].Value.ToString().ToLower();
                    if (text3 == StringTable.Get(2260))
                    {
                        object obj0 = iteratorVariable1.Properties[StringTable.Get(2276)].Value;
                        // Several bindings come back as object[], a single binding as a plain
                        // value.
                        if (obj0 is object[])
                        {
                            object[] objArray0 = (object[])iteratorVariable1.Properties[StringTable.Get(2276)].Value;
                            string[] textArray0 = new string[objArray0.Length];
                            for (int num0 = 0; num0 < objArray0.Length; num0++)
                            {
                                textArray0[num0] = objArray0[num0].ToString();
                            }
                            // Only the first binding is used. An IIS binding reads "IP:Port:Host",
                            // so index 1 is the port and index 2 the host header; a binding with
                            // fewer than three parts throws. In this branch an empty host is kept
                            // as it is.
                            string text4 = textArray0[0];
                            char[] chArray0 = new char[] { ':' };
                            string[] textArray1 = text4.Split(chArray0);
                            text1 = StringTable.Get(2308) + textArray1[2] + StringTable.Get(2326) + textArray1[1];
                            break;
                        }
                        string text5 = obj0.ToString();
                        char[] chArray1 = new char[] { ':' };
                        string[] textArray2 = text5.Split(chArray1);
                        // An empty host header is replaced by a fixed default. For "*:8080:" the
                        // parts are "*", "8080" and "", so the result is the prefix, the default
                        // host, the separator and 8080.
                        text1 = StringTable.Get(2308) + (string.IsNullOrEmpty(textArray2[2]) ? StringTable.Get(2332) : textArray2[2]) + StringTable.Get(2326) + textArray2[1];
                        break;
                    }
                }
            }
            else
            {
                ServerManager manager0 = new ServerManager();
                // Same name the directory branch matches on. A missing site gives null here and
                // throws on Bindings, as does a site with no bindings at index 0.
                Site site0 = manager0.Sites[StringTable.Get(2260)];
                BindingCollection bindings0 = site0.Bindings;
                // Two fixed substrings are removed first so that the colon split lines up with the
                // same indexes as the directory branch.
                string text6 = bindings0[0].ToString().Replace(StringTable.Get(2354), "").Replace(StringTable.Get(2372), "");
                char[] chArray2 = new char[] { ':' };
                string[] textArray3 = text6.Split(chArray2);
                text1 = StringTable.Get(2308) + (string.IsNullOrEmpty(textArray3[2]) ? StringTable.Get(2332) : textArray3[2]) + StringTable.Get(2326) + textArray3[1];
            }
            // When no site matches in the directory branch, the empty string is logged and
            // returned.
            FastLib.WriteTxtLog(StringTable.Get(2378) + text1);
            return text1;
        }

        /// <summary>
        /// Matches the stop methods so they can be started with BeginInvoke; the argument is the
        /// service record id from the 4050 column of the plan row.
        /// </summary>
        protected delegate void DELEGATE_StopService(int UserId);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StopHost(int HostId)
        {
            string text0 = StringTable.Get(2398) + HostId;
            DataRowCollection rowCollection = FastLib.QuerySQL(text0);
            if (rowCollection.Count <= 0)
            {
                string text1 = StringTable.Get(2474) + HostId;
                FastLib.WriteTxtLog(text1);
                return;
            }
            string text2 = rowCollection[0][StringTable.Get(2508)].ToString();
            int num0 = 1;
            NameValueCollection collection0 = new NameValueCollection();
            collection0.Add(StringTable.Get(2508), text2);
            collection0.Add(StringTable.Get(2526), num0.ToString());
            collection0.Add(StringTable.Get(722), StringTable.Get(2546));
            // The signature is computed from the entries present at this moment, so every other
            // parameter has to be added before it; one added afterwards is left out of the
            // signature.
            collection0.Add(StringTable.Get(82), FastLib.GetSign(collection0));
            string text3 = FastLib.GetHTML(FastLib.ServerUrl + StringTable.Get(2566), collection0, Method.Get, StringTable.Get(142));
            ReturnModel model0 = new ReturnModel();
            try
            {
                // A body that parses to null is logged with the URL and parameters, one that fails
                // to parse is logged raw; both end the stop without any mail.
                model0 = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(text3);
                if (model0 == null)
                {
                    string text4 = StringTable.Get(2614) + FastLib.ServerUrl + StringTable.Get(2646) + FastLib.NVCToString(collection0);
                    FastLib.WriteTxtLog(text4);
                    return;
                }
            }
            catch
            {
                string text6 = StringTable.Get(2694) + text3;
                FastLib.WriteTxtLog(text6);
                return;
            }
            // The customer is mailed only when the API reports success; otherwise only BackInfo is
            // logged.
            if (model0.ReturnState)
            {
                string text7 = StringTable.Get(2728) + rowCollection[0][StringTable.Get(2754)] + StringTable.Get(2772) + ((DateTime)rowCollection[0][StringTable.Get(2780)]).ToString(StringTable.Get(1180)) + StringTable.Get(2798);
                // The agent id falls back to 0 when the column is not an integer; SendMail sends
                // nothing when no row matches the id it is given.
                int num1 = ToObj.GetInt32(rowCollection[0][StringTable.Get(2898)].ToString(), 0);
                TaskPlanHandler.SendMail(num1, StringTable.Get(2924), text7, rowCollection[0][StringTable.Get(2944)].ToString());
            }
            else
            {
                FastLib.WriteTxtLog(model0.BackInfo.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StopMail(int MailId)
        {
            string text0 = StringTable.Get(2958) + MailId;
            DataRowCollection rowCollection = FastLib.QuerySQL(text0);
            if (rowCollection.Count <= 0)
            {
                string text1 = StringTable.Get(3034) + MailId;
                FastLib.WriteTxtLog(text1);
                return;
            }
            string text2 = StringTable.Get(3068) + rowCollection[0][StringTable.Get(3090)] + StringTable.Get(2772) + ((DateTime)rowCollection[0][StringTable.Get(2780)]).ToString(StringTable.Get(1180)) + StringTable.Get(2798);
            int num0 = ToObj.GetInt32(rowCollection[0][StringTable.Get(2898)].ToString(), 0);
            TaskPlanHandler.SendMail(num0, StringTable.Get(3106), text2, rowCollection[0][StringTable.Get(2944)].ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StopSQL(int SQLId)
        {
            string text0 = StringTable.Get(3126) + SQLId;
            DataRowCollection rowCollection = FastLib.QuerySQL(text0);
            NameValueCollection collection0 = new NameValueCollection();
            // Expects the lookup to return a row; an empty result throws here.
            collection0.Add(StringTable.Get(3200), rowCollection[0][StringTable.Get(3200)].ToString());
            collection0.Add(StringTable.Get(722), StringTable.Get(3222));
            collection0.Add(StringTable.Get(82), FastLib.GetSign(collection0));
            string text1 = FastLib.GetHTML(FastLib.ServerUrl + StringTable.Get(3244), collection0, Method.Get, StringTable.Get(142));
            ReturnModel model0 = new ReturnModel();
            try
            {
                model0 = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(text1);
                if (model0 == null)
                {
                    string text2 = StringTable.Get(3290) + FastLib.ServerUrl + StringTable.Get(2646) + FastLib.NVCToString(collection0);
                    FastLib.WriteTxtLog(text2);
                    return;
                }
            }
            catch
            {
                string text4 = StringTable.Get(3320) + text1;
                FastLib.WriteTxtLog(text4);
            }
            if (model0.ReturnState)
            {
                string text5 = StringTable.Get(3350) + rowCollection[0][StringTable.Get(3200)] + StringTable.Get(2772) + ((DateTime)rowCollection[0][StringTable.Get(2780)]).ToString(StringTable.Get(1180)) + StringTable.Get(2798);
                int num0 = ToObj.GetInt32(rowCollection[0][StringTable.Get(2898)].ToString(), 0);
                TaskPlanHandler.SendMail(num0, StringTable.Get(3372), text5, rowCollection[0][StringTable.Get(2944)].ToString());
            }
            else
            {
                FastLib.WriteTxtLog(model0.BackInfo.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StopMySQL(int SQLId)
        {
            string text0 = StringTable.Get(3396) + SQLId;
            DataRowCollection rowCollection = FastLib.QuerySQL(text0);
            NameValueCollection collection0 = new NameValueCollection();
            // Expects the lookup to return a row; an empty result throws here.
            collection0.Add(StringTable.Get(3200), rowCollection[0][StringTable.Get(3200)].ToString());
            collection0.Add(StringTable.Get(722), StringTable.Get(3222));
            collection0.Add(StringTable.Get(82), FastLib.GetSign(collection0));
            string text1 = FastLib.GetHTML(FastLib.ServerUrl + StringTable.Get(3474), collection0, Method.Get, StringTable.Get(142));
            ReturnModel model0 = new ReturnModel();
            try
            {
                model0 = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(text1);
                if (model0 == null)
                {
                    string text2 = StringTable.Get(3524) + FastLib.ServerUrl + StringTable.Get(2646) + FastLib.NVCToString(collection0);
                    FastLib.WriteTxtLog(text2);
                    return;
                }
            }
            catch
            {
                string text4 = StringTable.Get(3560) + text1;
                FastLib.WriteTxtLog(text4);
            }
            if (model0.ReturnState)
            {
                string text5 = StringTable.Get(3594) + rowCollection[0][StringTable.Get(3200)] + StringTable.Get(2772) + ((DateTime)rowCollection[0][StringTable.Get(2780)]).ToString(StringTable.Get(1180)) + StringTable.Get(2798);
                int num0 = ToObj.GetInt32(rowCollection[0][StringTable.Get(2898)].ToString(), 0);
                TaskPlanHandler.SendMail(num0, StringTable.Get(3620), text5, rowCollection[0][StringTable.Get(2944)].ToString());
            }
            else
            {
                FastLib.WriteTxtLog(model0.BackInfo.ToString());
            }
        }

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

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StopEndTime(int MeetNum)
        {
            string text0 = StringTable.Get(3648);
            DataRowCollection rowCollection0 = FastLib.QuerySQL(text0);
            if (rowCollection0 == null)
            {
                return;
            }
            // Declared outside the loop but reset for every row, so one row's decision never
            // carries into the next.
            bool bool0 = false;
            foreach (DataRow row in rowCollection0)
            {
                bool0 = false;
                // GetHashCode on an int-backed enum returns its numeric value, so the lookup
                // matches this row's id together with the plan type's number, not its name.
                string text1 = StringTable.Get(3746) + row[StringTable.Get(1662)] + StringTable.Get(3840) + PlanType.到期停止服务并通知.GetHashCode();
                DataRowCollection rowCollection1 = FastLib.QuerySQL(text1);
                if (rowCollection1 == null)
                {
                    // A null result ends the whole method, not just this row, so the rows after it
                    // wait for the next run.
                    return;
                }
                if (rowCollection1.Count <= 0)
                {
                    // With no counter record yet, one is inserted and read back at once, so
                    // rowCollection1[0] exists for the statement after the switch. A new record
                    // always triggers the action, whatever MeetNum is, even 0.
                    string text2 = StringTable.Get(3872) + row[StringTable.Get(1662)] + StringTable.Get(1720) + PlanType.到期停止服务并通知.GetHashCode() + StringTable.Get(4008);
                    FastLib.ExecuteSQL(text2);
                    string text3 = StringTable.Get(3746) + row[StringTable.Get(1662)] + StringTable.Get(3840) + PlanType.到期停止服务并通知.GetHashCode();
                    rowCollection1 = FastLib.QuerySQL(text3);
                    if (rowCollection1 == null)
                    {
                        return;
                    }
                    bool0 = true;
                }
                else if (ToObj.GetInt32(rowCollection1[0][StringTable.Get(4018)].ToString(), 0) < MeetNum)
                {
                    bool0 = true;
                }
                if (bool0)
                {
                    int num0 = ToObj.GetInt32(row[StringTable.Get(4028)].ToString(), 0);
                    int num1 = ToObj.GetInt32(row[StringTable.Get(4050)].ToString(), 0);
                    int num2 = ToObj.GetInt32(row[StringTable.Get(2898)].ToString(), 0);
                    // Kinds 1, 3, 4 and 5 are stopped on a thread pool thread through BeginInvoke.
                    // Kind 2 and any other value only get a notice e-mail, sent synchronously on
                    // this thread.
                    switch (num0)
                    {
                        case 1:
                        {
                            DELEGATE_StopService service0 = new DELEGATE_StopService(TaskPlanHandler.StopHost);
                            service0.BeginInvoke(num1, new AsyncCallback(TaskPlanHandler.StopServiceCallBack), StringTable.Get(4072));
                            break;
                        }
                        case 2:
                        {
                            string text4 = StringTable.Get(4088) + row[StringTable.Get(4102)] + StringTable.Get(2772) + ((DateTime)row[StringTable.Get(2780)]).ToString(StringTable.Get(1180)) + StringTable.Get(4124);
                            TaskPlanHandler.SendMail(num2, StringTable.Get(4194), text4, row[StringTable.Get(2944)].ToString());
                            break;
                        }
                        case 3:
                        {
                            DELEGATE_StopService service1 = new DELEGATE_StopService(TaskPlanHandler.StopMail);
                            service1.BeginInvoke(num1, new AsyncCallback(TaskPlanHandler.StopServiceCallBack), StringTable.Get(4210));
                            break;
                        }
                        case 4:
                        {
                            DELEGATE_StopService service2 = new DELEGATE_StopService(TaskPlanHandler.StopSQL);
                            service2.BeginInvoke(num1, new AsyncCallback(TaskPlanHandler.StopServiceCallBack), StringTable.Get(4226));
                            break;
                        }
                        case 5:
                        {
                            DELEGATE_StopService service3 = new DELEGATE_StopService(TaskPlanHandler.StopMySQL);
                            service3.BeginInvoke(num1, new AsyncCallback(TaskPlanHandler.StopServiceCallBack), StringTable.Get(4240));
                            break;
                        }
                        default:
                        {
                            string text5 = StringTable.Get(4258) + row[StringTable.Get(4102)] + StringTable.Get(2772) + ((DateTime)row[StringTable.Get(2780)]).ToString(StringTable.Get(1180)) + StringTable.Get(4124);
                            TaskPlanHandler.SendMail(num2, StringTable.Get(4278), text5, row[StringTable.Get(2944)].ToString());
                            break;
                        }
                    }
                    // Keyed by the counter record's id from rowCollection1, not by the service
                    // row's id. It runs as soon as the stop has been queued, without waiting for
                    // the asynchronous stop or learning whether it succeeded.
                    string text6 = StringTable.Get(4294) + rowCollection1[0][StringTable.Get(1662)];
                    FastLib.ExecuteSQL(text6);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void WillStop(int MeetNum)
        {
            string text0 = StringTable.Get(4392);
            DataRowCollection rowCollection0 = FastLib.QuerySQL(text0);
            if (rowCollection0 == null)
            {
                return;
            }
            bool bool0 = false;
            // Same counter scheme as StopEndTime, under the 15-day notice plan type, but it only
            // sends e-mail.
            foreach (DataRow row in rowCollection0)
            {
                bool0 = false;
                string text1 = StringTable.Get(3746) + row[StringTable.Get(1662)] + StringTable.Get(3840) + PlanType.即将到期15天通知.GetHashCode();
                DataRowCollection rowCollection1 = FastLib.QuerySQL(text1);
                if (rowCollection1 == null)
                {
                    return;
                }
                if (rowCollection1.Count <= 0)
                {
                    string text2 = StringTable.Get(3872) + row[StringTable.Get(1662)] + StringTable.Get(1720) + PlanType.即将到期15天通知.GetHashCode() + StringTable.Get(4008);
                    FastLib.ExecuteSQL(text2);
                    string text3 = StringTable.Get(3746) + row[StringTable.Get(1662)] + StringTable.Get(3840) + PlanType.即将到期15天通知.GetHashCode();
                    rowCollection1 = FastLib.QuerySQL(text3);
                    if (rowCollection1 == null)
                    {
                        return;
                    }
                    bool0 = true;
                }
                else if (ToObj.GetInt32(rowCollection1[0][StringTable.Get(4018)].ToString(), 0) < MeetNum)
                {
                    bool0 = true;
                }
                if (bool0)
                {
                    string text4 = StringTable.Get(4258) + row[StringTable.Get(4102)] + StringTable.Get(4576) + ((DateTime)row[StringTable.Get(2780)]).ToString(StringTable.Get(1180)) + StringTable.Get(4584);
                    int num0 = ToObj.GetInt32(row[StringTable.Get(2898)].ToString(), 0);
                    TaskPlanHandler.SendMail(num0, StringTable.Get(4640), text4, row[StringTable.Get(2944)].ToString());
                    string text5 = StringTable.Get(4294) + rowCollection1[0][StringTable.Get(1662)];
                    FastLib.ExecuteSQL(text5);
                }
                else
                {
                    string text6 = StringTable.Get(4660) + row[StringTable.Get(1662)] + StringTable.Get(4672);
                    FastLib.WriteTxtLog(text6);
                }
                // Logged for every row, after the send-or-skip branch.
                string text7 = StringTable.Get(4660) + row[StringTable.Get(1662)] + StringTable.Get(4698);
                FastLib.WriteTxtLog(text7);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void DelEndTime()
        {
            string text0 = StringTable.Get(4724);
            DataRowCollection rowCollection0 = FastLib.QuerySQL(text0);
            if (rowCollection0 == null)
            {
                return;
            }
            // Set to true for every row, so only the kind 2 date test below can hold a row back.
            bool bool0 = false;
            foreach (DataRow row in rowCollection0)
            {
                bool0 = true;
                int num0 = ToObj.GetInt32(row[StringTable.Get(4028)].ToString(), 0);
                // Rows of kind 2 go ahead only when their end date lies after today plus 90 days;
                // rows of any other kind always go ahead. With today on 1 January of a non-leap
                // year, an end date of 1 April is skipped and 2 April is processed.
                if (num0 == 2)
                {
                    DateTime time0 = (DateTime)row[StringTable.Get(2780)];
                    if (time0.Date <= DateTime.Now.AddDays((double)90).Date)
                    {
                        bool0 = false;
                    }
                }
                if (bool0)
                {
                    NameValueCollection collection0 = new NameValueCollection();
                    collection0.Add(StringTable.Get(1662), row[StringTable.Get(1662)].ToString());
                    collection0.Add(StringTable.Get(722), StringTable.Get(4868));
                    collection0.Add(StringTable.Get(82), FastLib.GetSign(collection0));
                    string text1 = FastLib.GetHTML(FastLib.ServerUrl + StringTable.Get(4888), collection0, Method.Get, StringTable.Get(142));
                    ReturnModel model0 = new ReturnModel();
                    try
                    {
                        model0 = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(text1);
                        if (model0 == null)
                        {
                            string text2 = StringTable.Get(4938) + FastLib.ServerUrl + StringTable.Get(2646) + FastLib.NVCToString(collection0);
                            FastLib.WriteTxtLog(text2);
                            // Returns from the whole method, so the rows after this one are not
                            // handled until the next run.
                            return;
                        }
                    }
                    catch
                    {
                        string text4 = StringTable.Get(4970) + text1;
                        FastLib.WriteTxtLog(text4);
                    }
                    if (model0.ReturnState)
                    {
                        string text5 = StringTable.Get(5002) + row[StringTable.Get(4102)] + StringTable.Get(5016) + row[StringTable.Get(5032)] + StringTable.Get(5040) + ((DateTime)row[StringTable.Get(2780)]).ToString(StringTable.Get(1180)) + StringTable.Get(5050);
                        int num1 = ToObj.GetInt32(row[StringTable.Get(2898)].ToString(), 0);
                        TaskPlanHandler.SendMail(num1, StringTable.Get(5118), text5, row[StringTable.Get(2944)].ToString());
                    }
                    else
                    {
                        FastLib.WriteTxtLog(model0.BackInfo.ToString());
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StopHostOutPlace(int HostId)
        {
            string text0 = StringTable.Get(2398) + HostId;
            DataRowCollection rowCollection0 = FastLib.QuerySQL(text0);
            if (rowCollection0 == null)
            {
                return;
            }
            if (rowCollection0.Count <= 0)
            {
                string text1 = StringTable.Get(5134) + HostId;
                FastLib.WriteTxtLog(text1);
                return;
            }
            NameValueCollection collection0 = new NameValueCollection();
            // Sends HostId itself under the 1662 key, with its own action value, to the same
            // endpoint StopHost calls.
            collection0.Add(StringTable.Get(1662), HostId.ToString());
            collection0.Add(StringTable.Get(722), StringTable.Get(5168));
            collection0.Add(StringTable.Get(82), FastLib.GetSign(collection0));
            string text2 = FastLib.GetHTML(FastLib.ServerUrl + StringTable.Get(2566), collection0, Method.Get, StringTable.Get(142));
            ReturnModel model0 = new ReturnModel();
            try
            {
                model0 = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(text2);
                if (model0 == null)
                {
                    string text3 = StringTable.Get(5196) + FastLib.ServerUrl + StringTable.Get(2646) + FastLib.NVCToString(collection0);
                    FastLib.WriteTxtLog(text3);
                    return;
                }
            }
            catch
            {
                string text5 = StringTable.Get(5228) + text2;
                FastLib.WriteTxtLog(text5);
                return;
            }
            if (model0.ReturnState)
            {
                string text6 = StringTable.Get(2728) + rowCollection0[0][StringTable.Get(2754)] + StringTable.Get(5262) + rowCollection0[0][StringTable.Get(5278)] + StringTable.Get(5292);
                int num0 = ToObj.GetInt32(rowCollection0[0][StringTable.Get(2898)].ToString(), 0);
                TaskPlanHandler.SendMail(num0, StringTable.Get(5384), text6, rowCollection0[0][StringTable.Get(2944)].ToString());
            }
            else
            {
                string text7 = StringTable.Get(5408) + rowCollection0[0][StringTable.Get(2754)] + StringTable.Get(2326) + model0.BackInfo.ToString();
                FastLib.WriteTxtLog(text7);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StopSQLOutPlace(int SQLId)
        {
            string text0 = StringTable.Get(5420) + SQLId;
            DataRowCollection rowCollection0 = FastLib.QuerySQL(text0);
            if (rowCollection0 == null)
            {
                return;
            }
            if (rowCollection0.Count <= 0)
            {
                string text1 = StringTable.Get(5494) + SQLId;
                FastLib.WriteTxtLog(text1);
                return;
            }
            NameValueCollection collection0 = new NameValueCollection();
            collection0.Add(StringTable.Get(722), StringTable.Get(5532));
            collection0.Add(StringTable.Get(3200), rowCollection0[0][StringTable.Get(3200)].ToString());
            collection0.Add(StringTable.Get(82), FastLib.GetSign(collection0));
            string text2 = FastLib.GetHTML(FastLib.ServerUrl + StringTable.Get(3244), collection0, Method.Get, StringTable.Get(142));
            ReturnModel model0 = new ReturnModel();
            try
            {
                model0 = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(text2);
                if (model0 == null)
                {
                    string text3 = StringTable.Get(5560) + FastLib.ServerUrl + StringTable.Get(2646) + FastLib.NVCToString(collection0);
                    FastLib.WriteTxtLog(text3);
                    return;
                }
            }
            catch
            {
                string text5 = StringTable.Get(5594) + text2;
                FastLib.WriteTxtLog(text5);
                return;
            }
            string[] textArray0 = new string[] { StringTable.Get(5628), StringTable.Get(5628) };
            try
            {
                // BackInfo must itself be a JSON array of at least two numbers: index 0 is
                // compared with the 5634 column and index 1 with the 5800 column. Fewer than two
                // elements throws at the reads below.
                textArray0 = Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(model0.BackInfo.ToString());
            }
            catch
            {
                string text6 = StringTable.Get(5594) + model0.BackInfo.ToString();
                FastLib.WriteTxtLog(text6);
                return;
            }
            decimal num0 = ToObj.GetDecimal(textArray0[0], 0);
            decimal num1 = ToObj.GetDecimal(textArray0[1], 0);
            // Each figure is checked on its own, so both can trigger, giving two stop requests and
            // two e-mails. Values that do not parse become 0 and never exceed a non-negative
            // limit. With figures [120, 30] and limits 100 and 50, only the first stop runs.
            if (num0 > ToObj.GetDecimal(rowCollection0[0][StringTable.Get(5634)].ToString(), 0))
            {
                // Cleared before reuse so the new signature covers only the stop request's
                // parameters.
                collection0.Clear();
                collection0.Add(StringTable.Get(3200), rowCollection0[0][StringTable.Get(3200)].ToString());
                collection0.Add(StringTable.Get(722), StringTable.Get(3222));
                collection0.Add(StringTable.Get(82), FastLib.GetSign(collection0));
                text2 = FastLib.GetHTML(FastLib.ServerUrl + StringTable.Get(3244), collection0, Method.Get, StringTable.Get(142));
                try
                {
                    model0 = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(text2);
                    if (model0 == null)
                    {
                        string text7 = StringTable.Get(5560) + FastLib.ServerUrl + StringTable.Get(2646) + FastLib.NVCToString(collection0);
                        FastLib.WriteTxtLog(text7);
                        return;
                    }
                }
                catch
                {
                    string text9 = StringTable.Get(5594) + text2;
                    FastLib.WriteTxtLog(text9);
                    return;
                }
                if (model0.ReturnState)
                {
                    string text10 = StringTable.Get(5658) + rowCollection0[0][StringTable.Get(3200)] + StringTable.Get(5686);
                    int num2 = ToObj.GetInt32(rowCollection0[0][StringTable.Get(2898)].ToString(), 0);
                    TaskPlanHandler.SendMail(num2, StringTable.Get(5766), text10, rowCollection0[0][StringTable.Get(2944)].ToString());
                }
                else
                {
                    string text11 = StringTable.Get(5788) + rowCollection0[0][StringTable.Get(3200)] + StringTable.Get(2326) + model0.BackInfo.ToString();
                    FastLib.WriteTxtLog(text11);
                }
            }
            if (num1 > ToObj.GetDecimal(rowCollection0[0][StringTable.Get(5800)].ToString(), 0))
            {
                collection0.Clear();
                collection0.Add(StringTable.Get(3200), rowCollection0[0][StringTable.Get(3200)].ToString());
                collection0.Add(StringTable.Get(722), StringTable.Get(3222));
                collection0.Add(StringTable.Get(82), FastLib.GetSign(collection0));
                text2 = FastLib.GetHTML(FastLib.ServerUrl + StringTable.Get(3244), collection0, Method.Get, StringTable.Get(142));
                try
                {
                    model0 = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(text2);
                    if (model0 == null)
                    {
                        string text16 = StringTable.Get(5560) + FastLib.ServerUrl + StringTable.Get(2646) + FastLib.NVCToString(collection0);
                        FastLib.WriteTxtLog(text16);
                        return;
                    }
                }
                catch
                {
                    string text18 = StringTable.Get(5594) + text2;
                    FastLib.WriteTxtLog(text18);
                    return;
                }
                if (model0.ReturnState)
                {
                    string text19 = StringTable.Get(5658) + rowCollection0[0][StringTable.Get(3200)] + StringTable.Get(5824);
                    int num3 = ToObj.GetInt32(rowCollection0[0][StringTable.Get(2898)].ToString(), 0);
                    TaskPlanHandler.SendMail(num3, StringTable.Get(5766), text19, rowCollection0[0][StringTable.Get(2944)].ToString());
                }
                else
                {
                    FastLib.WriteTxtLog(model0.BackInfo.ToString());
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StopMySQLOutPlace(int MySQLId)
        {
            string text0 = StringTable.Get(5940) + MySQLId;
            DataRowCollection rowCollection0 = FastLib.QuerySQL(text0);
            if (rowCollection0 == null)
            {
                return;
            }
            if (rowCollection0.Count <= 0)
            {
                string text1 = StringTable.Get(6018) + MySQLId;
                FastLib.WriteTxtLog(text1);
                return;
            }
            NameValueCollection collection0 = new NameValueCollection();
            collection0.Add(StringTable.Get(722), StringTable.Get(5532));
            // The check request names the database by the 6060 column, while the stop request
            // below uses the 3200 column.
            collection0.Add(StringTable.Get(6060), rowCollection0[0][StringTable.Get(6060)].ToString());
            collection0.Add(StringTable.Get(82), FastLib.GetSign(collection0));
            string text2 = FastLib.GetHTML(FastLib.ServerUrl + StringTable.Get(3474), collection0, Method.Get, StringTable.Get(142));
            ReturnModel model0 = new ReturnModel();
            try
            {
                model0 = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(text2);
                if (model0 == null)
                {
                    string text3 = StringTable.Get(6076) + FastLib.ServerUrl + StringTable.Get(6114) + FastLib.NVCToString(collection0);
                    FastLib.WriteTxtLog(text3);
                    return;
                }
            }
            catch
            {
                string text5 = StringTable.Get(6166) + text2;
                FastLib.WriteTxtLog(text5);
                return;
            }
            // Only one figure here: BackInfo read as an integer, 0 when it does not parse,
            // compared with a single limit column.
            decimal num0 = (decimal)ToObj.GetInt32(model0.BackInfo.ToString(), 0);
            if (num0 > ToObj.GetDecimal(rowCollection0[0][StringTable.Get(5634)].ToString(), 0))
            {
                collection0.Clear();
                collection0.Add(StringTable.Get(3200), rowCollection0[0][StringTable.Get(3200)].ToString());
                collection0.Add(StringTable.Get(722), StringTable.Get(3222));
                collection0.Add(StringTable.Get(82), FastLib.GetSign(collection0));
                text2 = FastLib.GetHTML(FastLib.ServerUrl + StringTable.Get(3474), collection0, Method.Get, StringTable.Get(142));
                try
                {
                    model0 = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(text2);
                    if (model0 == null)
                    {
                        string text6 = StringTable.Get(6076) + FastLib.ServerUrl + StringTable.Get(6114) + FastLib.NVCToString(collection0);
                        FastLib.WriteTxtLog(text6);
                        return;
                    }
                }
                catch
                {
                    string text8 = StringTable.Get(6166) + text2;
                    FastLib.WriteTxtLog(text8);
                    return;
                }
                if (model0.ReturnState)
                {
                    string text9 = StringTable.Get(6204) + rowCollection0[0][StringTable.Get(3200)] + StringTable.Get(5686);
                    int num1 = ToObj.GetInt32(rowCollection0[0][StringTable.Get(2898)].ToString(), 0);
                    TaskPlanHandler.SendMail(num1, StringTable.Get(6236), text9, rowCollection0[0][StringTable.Get(2944)].ToString());
                }
                else
                {
                    string text10 = StringTable.Get(6262) + rowCollection0[0][StringTable.Get(3200)] + StringTable.Get(2326) + model0.BackInfo;
                    FastLib.WriteTxtLog(text10);
                }
            }
        }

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

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StopOutPlace()
        {
            string text0 = StringTable.Get(6278);
            DataRowCollection rowCollection0 = FastLib.QuerySQL(text0);
            if (rowCollection0 == null)
            {
                return;
            }
            foreach (DataRow row in rowCollection0)
            {
                int num0 = ToObj.GetInt32(row[StringTable.Get(4028)].ToString(), 0);
                int num1 = ToObj.GetInt32(row[StringTable.Get(4050)].ToString(), 0);
                int num2 = num0;
                // Only kinds 1, 4 and 5 have an over-limit stop; rows of other kinds are passed
                // over. No counter is checked, so every returned row is handled on every run.
                switch (num2)
                {
                    case 1:
                    {
                        DELEGATE_StopOutPlace place0 = new DELEGATE_StopOutPlace(TaskPlanHandler.StopHostOutPlace);
                        place0.BeginInvoke(num1, new AsyncCallback(TaskPlanHandler.StopOutPlaceCallBack), StringTable.Get(6378));
                        break;
                    }
                    case 4:
                    {
                        DELEGATE_StopOutPlace place1 = new DELEGATE_StopOutPlace(TaskPlanHandler.StopSQLOutPlace);
                        place1.BeginInvoke(num1, new AsyncCallback(TaskPlanHandler.StopOutPlaceCallBack), StringTable.Get(6398));
                        break;
                    }
                    case 5:
                    {
                        DELEGATE_StopOutPlace place2 = new DELEGATE_StopOutPlace(TaskPlanHandler.StopMySQLOutPlace);
                        place2.BeginInvoke(num1, new AsyncCallback(TaskPlanHandler.StopOutPlaceCallBack), StringTable.Get(6416));
                        break;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StarTask(string TaskPlanId)
        {
            // Single quotes are doubled before the id goes into the SQL text; a null id
            // concatenates as empty.
            string text0 = StringTable.Get(6438) + (TaskPlanId == null ? null : TaskPlanId.Replace("'", "''"));
            DataRowCollection rowCollection0 = FastLib.GetTaskPlanList(text0);
            if (rowCollection0 == null)
            {
                return;
            }
            if (rowCollection0.Count <= 0)
            {
                string text1 = StringTable.Get(6448) + TaskPlanId + StringTable.Get(6466);
                FastLib.WriteTxtLog(text1);
                return;
            }
            // Only StopEndTime and WillStop use this value from the plan.
            int num0 = ToObj.GetInt32(rowCollection0[0][StringTable.Get(1802)].ToString(), 0);
            // Enum.Parse accepts a name or a number. An unknown name throws, while an undefined
            // number parses and then matches no case, so nothing runs.
            PlanType type0 = (PlanType) Enum.Parse(typeof(PlanType), rowCollection0[0][StringTable.Get(1758)].ToString());
            PlanType type1 = type0;
            switch (type1)
            {
                case PlanType.到期停止服务并通知:
                    TaskPlanHandler.StopEndTime(num0);
                    return;
                case PlanType.即将到期15天通知:
                    TaskPlanHandler.WillStop(num0);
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

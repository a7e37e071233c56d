/*
 * Runs a Windows service that polls a task list once a second and starts each task whose daily
 * start time has passed. The constructor loads the task rows from FastLib before OnStart attaches
 * the timer handler. Each tick scans TaskList, picks the tasks that are due, and reloads the list
 * without those IDs, so a task fires once per day. The due tasks then run on a delegate's
 * asynchronous call. TaskList and LoadDate are shared state that each tick reads and replaces, and
 * the list is reloaded in full when the date changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.ServiceProcess;
using System.Timers;

namespace QzTaskPlanService
{
    /// <summary>
    /// 任务计划服务类
    /// </summary>
    public class Service1 : ServiceBase
    {
        #region 自定义变量
        /// <summary>
        /// 计时器
        /// </summary>
        protected Timer t;

        /// <summary>
        /// 任务计划列表
        /// </summary>
        protected DataRowCollection TaskList;

        /// <summary>
        /// 任务计划列表的加载日期
        /// </summary>
        protected DateTime LoadDate = DateTime.Today;
        #endregion

        /// <summary>
        /// 必需的设计器变量
        /// </summary>
        private IContainer components;

        /// <summary>
        /// 初始化自定义的任务服务
        /// </summary>
        public Service1()
        {
            // A 1000 ms interval sets the polling rate, so a due task starts within about a second
            // of its minute arriving.
            t = new Timer(1000);
            // An empty filter loads every task row. The result may be null, and every later reader
            // checks for that before use.
            TaskList = Helper.FastLib.GetTaskList("");
            InitializeComponent();
        }

        /// <summary>
        /// 任务计划的启动事件
        /// </summary>
        /// <param name="args">参数</param>
        protected override void OnStart(string[] args)
        {
            if (TaskList != null)
            {
                Helper.FastLib.WriteTxtLog("要处理的任务数量：" + TaskList.Count + "个");
            }
            t.Enabled = true;
            t.Elapsed += new ElapsedEventHandler(ttimer_Elapsed);
            t.AutoReset = true;
        }

        /// <summary>
        /// 定义一个代理
        /// </summary>
        /// <param name="ThisTask">任务</param>
        public delegate void DoTaskEventHandler(List<string[]> ThisTask);

        /// <summary>
        /// 具体的任务计划
        /// </summary>
        /// <param name="ThisTask">任务</param>
        private void DoTask(List<string[]> ThisTask)
        {
            // Each item uses the layout built in ttimer_Elapsed: RecID at index 0 and TaskInfo at
            // 1. The last-run date is recorded before the task is started.
            foreach (string[] item in ThisTask)
            {
                Helper.FastLib.WriteTxtLog("开始：" + item[1]);

                Helper.FastLib.UpdateTastPlanLastDate(item[0].ToString());

                Helper.TaskPlanHandler.StarTask(item[0]);

                Helper.FastLib.WriteTxtLog("开始：" + item[1] + "结束");
            }
        }

        /// <summary>
        /// 异步调用任务的回调函数
        /// </summary>
        /// <param name="result">异步</param>
        private void DoTaskCallBack(IAsyncResult result)
        {
            // The cast recovers the delegate that BeginInvoke was called on, so EndInvoke can be
            // paired with it.
            DoTaskEventHandler myDoTask = (DoTaskEventHandler)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate;

            // EndInvoke completes the asynchronous call and rethrows any exception from DoTask, which is logged.
            try
            {
                myDoTask.EndInvoke(result);
            }
            catch (Exception ex)
            {
                Helper.FastLib.WriteTxtLog(ex.ToString());
            }
        }

        /// <summary>
        /// 开启一个任务
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">已经定时到值</param>
        private void ttimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping the timer keeps ticks from overlapping while the list is scanned and
            // replaced, because AutoReset would otherwise fire again. The timer restarts at the
            // end of the method.
            t.Stop();

            TimeSpan thistime = DateTime.Now.TimeOfDay;

            // The list reloads on the first tick of a new day. This brings back
            // jobs that were set aside during the day.
            if (DateTime.Today != LoadDate)
            {
                //零点再刷新一次数据
                TaskList = Helper.FastLib.GetTaskList("");
                LoadDate = DateTime.Today;
                if (TaskList != null)
                {
                    Helper.FastLib.WriteTxtLog("要处理的任务数量：" + TaskList.Count + "个");
                }
            }

            // NeedRunTask gathers the due tasks. BeStr gathers comma-terminated IDs to drop from
            // the list, both for due tasks and for rows whose StartTime cannot be parsed.
            List<string[]> NeedRunTask = new List<string[]>();
            int TaskIndex = 0;
            string BeStr = "";
            if (TaskList != null)
            {
                foreach (DataRow Itemrow in TaskList)
                {
                    TaskIndex++;

                    string TaskName = Itemrow["TaskInfo"].ToString();
                    string ID = Itemrow["RecID"].ToString();

                    TimeSpan aTime = new TimeSpan();
                    bool CanPase = false;
                    try
                    {
                        // "08:30" parses to 8 h 30 min. A value that fails to parse is logged, and
                        // its row is excluded until the next daily reload.
                        aTime = TimeSpan.Parse(Itemrow["StartTime"].ToString());
                        CanPase = true;
                    }
                    catch
                    {
                        Helper.FastLib.WriteTxtLog("开始：" + TaskName + "已更改，必须重新启动服务才能生效！");
                        BeStr = BeStr + ID.Replace("'", "''") + ",";
                    }
                    if (CanPase)
                    {
                        bool CanRun = false;
                        // Only hours and minutes count, and seconds are ignored. At 09:15, both
                        // "09:10" and "07:50" are due, but "09:20" and "10:00" are not.
                        if (aTime.Hours == thistime.Hours && aTime.Minutes <= thistime.Minutes)
                        {
                            CanRun = true;
                        }
                        else if (aTime.Hours < thistime.Hours)
                        {
                            CanRun = true;
                        }

                        if (CanRun)
                        {
                            Helper.FastLib.WriteTxtLog("加入[" + Itemrow["TaskInfo"] + "],需执行时间是" + Itemrow["StartTime"]);

                            // The array holds RecID, TaskInfo, StartTime, TaskUrl and TaskType in
                            // that order, which DoTask reads by index.
                            NeedRunTask.Add(new string[] { ID, TaskName, Itemrow["StartTime"].ToString(), Itemrow["TaskUrl"].ToString(), Itemrow["TaskType"].ToString() });

                            BeStr = BeStr + ID.Replace("'", "''") + ",";
                        }
                    }
                }
            }
            string aStr = BeStr;
            // "5,7," trims to "5,7", and the replace below gives the filter RecID not in('5','7').
            // When no ID was gathered, TaskList is kept as it is.
            BeStr = aStr.Trim(',');
            if (!string.IsNullOrEmpty(BeStr))
            {
                // The collected IDs go to GetTaskList (which adds the "and") as a "not in" filter of
                // quoted literals. Quotes were doubled above for use in the literals.
                TaskList = Helper.FastLib.GetTaskList("RecID not in('" + BeStr.Replace(",", "','") + "')");
            }

            if (NeedRunTask.Count > 0)
            {
                DoTaskEventHandler myDoTask = new DoTaskEventHandler(this.DoTask);
                // BeginInvoke runs DoTask asynchronously, so the timer restarts without waiting
                // for the tasks. The "List" state object is never read by DoTaskCallBack.
                myDoTask.BeginInvoke(NeedRunTask, new AsyncCallback(this.DoTaskCallBack), "List");
            }

            t.Start();
        }

        /// <summary>
        /// 停止任务计划
        /// </summary>
        protected override void OnStop()
        {
            // Disposing the timer stops further ticks, while tasks that are already running are
            // not waited for.
            t.Dispose();
        }

        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        /// <param name="disposing">是否释放托管资源</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 初始化服务组件
        /// </summary>
        private void InitializeComponent()
        {
            ServiceName = "TaskPlanService";
        }
    }
}

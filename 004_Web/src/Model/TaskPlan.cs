/*
 * Holds one scheduled task row: a name, a time of day kept as text, type and action codes, a
 * parameter number, an interval in days and a last date. Each property is tagged with its column
 * name, and the constructor gives a new plan usable defaults.
 */
using System;


namespace Model
{
    /// <summary>
    /// 定划任务计划
    /// </summary>
    [Serializable]
    public class TaskPlan
    {
        private int _id;
        private string _runtime;
        private int _plantype;
        private int _planaction;
        private int _meetnum;
        private int _intevalday;
        private DateTime _lastdate;
        private string _planname;
        /// <summary>
        /// A new plan holds RunTime 08:00:00 and an interval of 1 day. PlanType, PlanAction and
        /// MeetNum are 0, and LastDate is the local time at which the object was built.
        /// </summary>
        public TaskPlan()
        {
            _runtime = "08:00:00";
            _intevalday = 1;
            _lastdate = DateTime.Now;
            _planname = "";
        }
        [DBUtility.DbProperty("PlanName")]
        public string PlanName
        {
            get { return _planname; }
            set { _planname = value; }
        }
        /// <summary>
        /// 任务Id
        /// </summary>
        [DBUtility.DbProperty("id", true)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// 支持自由时间设置执行时间 适合每个工作日定时
        /// </summary>
        [DBUtility.DbProperty("RunTime")]
        public string RunTime
        {
            // RunTime is a plain string, so nothing here checks that it keeps the hh:mm:ss shape
            // of its default.
            get { return _runtime; }
            set { _runtime = value; }
        }
        /// <summary>
        /// 计划任务类型:0:每天1:工作日2:指定几天3:特定时间点
        /// </summary>
        [DBUtility.DbProperty("PlanType")]
        public int PlanType
        {
            get { return _plantype; }
            set { _plantype = value; }
        }

        /// <summary>
        /// 公历节气1:公历任务2农历任务
        /// </summary>
        [DBUtility.DbProperty("PlanAction")]
        public int PlanAction
        {
            get { return _planaction; }
            set { _planaction = value; }
        }
        /// <summary>
        /// 计划任务类型为节气=1时的节气参数1-24指代24节气
        /// </summary>
        [DBUtility.DbProperty("MeetNum")]
        public int MeetNum
        {
            get { return _meetnum; }
            set { _meetnum = value; }
        }


        /// <summary>
        /// 任务时间间隔天数
        /// </summary>
        [DBUtility.DbProperty("intevalDay")]
        public int intevalDay
        {
            get { return _intevalday; }
            set { _intevalday = value; }
        }


        /// <summary>
        /// Only the constructor or a caller sets LastDate; nothing in this class moves it forward.
        /// </summary>
        [DBUtility.DbProperty("LastDate")]
        public DateTime LastDate
        {
            get { return _lastdate; }
            set { _lastdate = value; }
        }

    }
}

/*
 * Holds one row of the AppPoolUser table, the pool settings of a single application. It has the
 * same setting fields and starting values as AppPoolTemp, plus AppName, ServerId and
 * DotNetEdition. Each private field backs a pass-through property whose DbProperty attribute names
 * its column. The initializers are what an object built in code carries before any value is set.
 * Every setting shared with AppPoolTemp has the same type, so values can be assigned across
 * property by property without conversion.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DBUtility;
namespace Model {
   /// <summary>
   /// 表AppPoolUser的映射
   /// </summary>
    [Serializable]
    public class AppPoolUser {
        #region Model
        /// <summary>
        /// Backs id, spelled in lowercase here and as ID in AppPoolTemp. Both map to the "id"
        /// column string with the extra true argument.
        /// </summary>
        private int _id;
        /// <summary>
        /// AppName takes the place of AppPoolTemp's ModelName and likewise starts as an empty
        /// string, not null.
        /// </summary>
        private string _appname= "";
        /// <summary>
        /// These initializers repeat AppPoolTemp's values one for one. A change to a default
        /// belongs in both classes, or new user pools drift from new templates.
        /// </summary>
        private int _apppoolqueuelength = 4000;
        private int _cpulimit;
        private int _cpuresetinterval = 5;
        private int _cpuaction;
        private int _periodicrestartprivatememory = 512;
        private int _periodicrestartmemory = 512;
        private int _periodicrestartrequests = 35000;
        private bool _pingingenabled = true;
        private int _pinginterval = 30;
        private bool _rapidfailprotection = true;
        private int _startuptimelimit = 90;
        private int _shutdowntimelimit = 90;
        private string _periodicrestartschedule= "";
        private int _rapidfailprotectioninterval = 5;
        private int _rapidfailprotectionmaxcrashes = 5;
        /// <summary>
        /// No initializer, so ServerId is 0 until set. Nothing here checks it against any server
        /// record.
        /// </summary>
        private int _serverid;
        /// <summary>
        /// False on a new object, as in AppPoolTemp.
        /// </summary>
        private bool _enable32BitAppOnWin64;
        [DbProperty("enable32BitAppOnWin64")]
        public bool enable32BitAppOnWin64
        {
            set { _enable32BitAppOnWin64 = value; }
            get { return _enable32BitAppOnWin64; }
        }
        [DbProperty("id", true)]
        public int id
        {
            set{ _id=value;}
            get{return _id;}
        }
        /// <summary>
        /// Declared among the properties rather than with the other fields, but it behaves the same
        /// way: it starts at 0 and passes through DotNetEdition unchanged.
        /// </summary>
        private int _dotnetedition;
        /// <summary>
        /// The stored int is returned as is. No range or set of allowed values is enforced here.
        /// </summary>
        [DbProperty("DotNetEdition")]
        public int DotNetEdition
        {
            set { _dotnetedition = value; }
            get { return _dotnetedition; }
        }
        [DbProperty("AppName")]
        public string AppName
        {
            set{ _appname=value;}
            get{return _appname;}
        }
        [DbProperty("AppPoolQueueLength")]
        public int AppPoolQueueLength
        {
            set{ _apppoolqueuelength=value;}
            get{return _apppoolqueuelength;}
        }
        [DbProperty("CPULimit")]
        public int CPULimit
        {
            set{ _cpulimit=value;}
            get{return _cpulimit;}
        }
        [DbProperty("CPUResetInterval")]
        public int CPUResetInterval
        {
            set{ _cpuresetinterval=value;}
            get{return _cpuresetinterval;}
        }
        [DbProperty("CPUAction")]
        public int CPUAction
        {
            set{ _cpuaction=value;}
            get{return _cpuaction;}
        }
        [DbProperty("PeriodicRestartPrivateMemory")]
        public int PeriodicRestartPrivateMemory
        {
            set{ _periodicrestartprivatememory=value;}
            get{return _periodicrestartprivatememory;}
        }
        [DbProperty("PeriodicRestartMemory")]
        public int PeriodicRestartMemory
        {
            set{ _periodicrestartmemory=value;}
            get{return _periodicrestartmemory;}
        }
        [DbProperty("PeriodicRestartRequests")]
        public int PeriodicRestartRequests
        {
            set{ _periodicrestartrequests=value;}
            get{return _periodicrestartrequests;}
        }
        [DbProperty("PingingEnabled")]
        public bool PingingEnabled
        {
            set{ _pingingenabled=value;}
            get{return _pingingenabled;}
        }
        [DbProperty("PingInterval")]
        public int PingInterval
        {
            set{ _pinginterval=value;}
            get{return _pinginterval;}
        }
        [DbProperty("RapidFailProtection")]
        public bool RapidFailProtection
        {
            set{ _rapidfailprotection=value;}
            get{return _rapidfailprotection;}
        }
        [DbProperty("StartupTimeLimit")]
        public int StartupTimeLimit
        {
            set{ _startuptimelimit=value;}
            get{return _startuptimelimit;}
        }
        [DbProperty("ShutdownTimeLimit")]
        public int ShutdownTimeLimit
        {
            set{ _shutdowntimelimit=value;}
            get{return _shutdowntimelimit;}
        }
        [DbProperty("PeriodicRestartSchedule")]
        public string PeriodicRestartSchedule
        {
            set{ _periodicrestartschedule=value;}
            get{return _periodicrestartschedule;}
        }
        [DbProperty("RapidFailProtectionInterval")]
        public int RapidFailProtectionInterval
        {
            set{ _rapidfailprotectioninterval=value;}
            get{return _rapidfailprotectioninterval;}
        }
        [DbProperty("RapidFailProtectionMaxCrashes")]
        public int RapidFailProtectionMaxCrashes
        {
            set{ _rapidfailprotectionmaxcrashes=value;}
            get{return _rapidfailprotectionmaxcrashes;}
        }
        /// <summary>
        /// ServerId has no counterpart in AppPoolTemp, so values taken from a template never fill
        /// it.
        /// </summary>
        [DbProperty("ServerId")]
        public int ServerId
        {
            set{ _serverid=value;}
            get{return _serverid;}
        }
        #endregion Model
    }
}

/*
 * Holds one row of the AppPoolTemp table as a serializable object. Each private field backs one
 * public property, and each property carries a DbProperty attribute naming its column. The field
 * initializers are the starting values of a template built in code and never filled from a row. No
 * property validates or changes its value; get and set pass straight through.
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
   /// 表AppPoolTemp的映射
   /// </summary>
    [Serializable]
    public class AppPoolTemp {
        #region Model
        /// <summary>
        /// Backs ID, the only property whose DbProperty attribute passes the extra true argument.
        /// The class is Serializable, so binary serialization writes these private fields by name,
        /// and renaming one changes the serialized form.
        /// </summary>
        private int _id;
        /// <summary>
        /// Starts as an empty string rather than null, so reading ModelName on a new object gives
        /// "" until a value is set.
        /// </summary>
        private string _modelname= "";
        /// <summary>
        /// The initializers from here down are the defaults a new template carries. They match
        /// AppPoolUser's one for one, so changing one here and not there makes new templates and
        /// new user pools start out different.
        /// </summary>
        private int _apppoolqueuelength = 4000;
        /// <summary>
        /// _cpulimit and _cpuaction have no initializer, so they start at 0, the int default.
        /// </summary>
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
        /// <summary>
        /// Defaults to "" like ModelName. Nothing here checks the format of this text.
        /// </summary>
        private string _periodicrestartschedule= "";
        private int _rapidfailprotectioninterval = 5;
        private int _rapidfailprotectionmaxcrashes = 5;
        /// <summary>
        /// No initializer, so enable32BitAppOnWin64 is false on a new object.
        /// </summary>
        private bool _enable32BitAppOnWin64;
        /// <summary>
        /// The property keeps a lowercase, field-style name, and the column string given to
        /// DbProperty is the same text.
        /// </summary>
        [DbProperty("enable32BitAppOnWin64")]
        public bool enable32BitAppOnWin64
        {
            set { _enable32BitAppOnWin64 = value; }
            get { return _enable32BitAppOnWin64; }
        }
        /// <summary>
        /// The column string is "id" while the property is spelled ID. AppPoolUser spells its
        /// property id, but both attributes carry the same string and the extra true argument.
        /// </summary>
        [DbProperty("id", true)]
        public int ID
        {
            set{ _id=value;}
            get{return _id;}
        }
        [DbProperty("ModelName")]
        public string ModelName
        {
            set{ _modelname=value;}
            get{return _modelname;}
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
        #endregion Model
    }
}

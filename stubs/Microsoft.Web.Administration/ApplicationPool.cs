// Stand-in for IIS 7's configuration API (Microsoft.Web.Administration), used by 002_Core
// (src/IIS/IIS7WebManager.cs). This file: application pools, kept as
// configuration/system.applicationHost/applicationPools/add elements. Unset values read as IIS's defaults.
using System;
using System.Xml;

namespace Microsoft.Web.Administration
{
    public enum ManagedPipelineMode
    {
        Integrated,
        Classic
    }

    public enum ProcessModelIdentityType
    {
        NetworkService = 2,
        SpecificUser = 3,
        ApplicationPoolIdentity = 4
    }

    public enum ProcessorAction
    {
        NoAction = 0,
        KillW3wp = 1
    }

    public class ApplicationPoolCollection : ConfigurationElementCollectionBase<ApplicationPool>
    {
        internal ApplicationPoolCollection(XmlElement element) : base(element, "add", x => new ApplicationPool(x))
        {
        }

        /// <summary>
        /// Null when no pool has this name (names match ignoring case).
        /// </summary>
        public ApplicationPool this[string name]
        {
            get { return Find(name); }
        }

        public ApplicationPool Add(string name)
        {
            ApplicationPool pool = AddNew();
            pool["name"] = name;
            pool["state"] = ObjectState.Started;
            return pool;
        }
    }

    public class ApplicationPool : ConfigurationElement
    {
        internal ApplicationPool(XmlElement element) : base(element)
        {
        }

        public string Name
        {
            get { return GetString("name", ""); }
        }

        public ObjectState State
        {
            get { return GetEnum("state", ObjectState.Started); }
        }

        public ManagedPipelineMode ManagedPipelineMode
        {
            get { return GetEnum("managedPipelineMode", ManagedPipelineMode.Integrated); }
            set { this["managedPipelineMode"] = value; }
        }

        public string ManagedRuntimeVersion
        {
            get { return GetString("managedRuntimeVersion", "v4.0"); }
            set { this["managedRuntimeVersion"] = value; }
        }

        public long QueueLength
        {
            get { return GetLong("queueLength", 1000); }
            set { this["queueLength"] = value; }
        }

        public bool AutoStart
        {
            get { return GetBool("autoStart", true); }
            set { this["autoStart"] = value; }
        }

        public bool Enable32BitAppOnWin64
        {
            get { return GetBool("enable32BitAppOnWin64", false); }
            set { this["enable32BitAppOnWin64"] = value; }
        }

        public ApplicationPoolCpu Cpu
        {
            get { return new ApplicationPoolCpu(Child("cpu")); }
        }

        public ApplicationPoolProcessModel ProcessModel
        {
            get { return new ApplicationPoolProcessModel(Child("processModel")); }
        }

        public ApplicationPoolRecycling Recycling
        {
            get { return new ApplicationPoolRecycling(Child("recycling")); }
        }

        public ApplicationPoolFailure Failure
        {
            get { return new ApplicationPoolFailure(Child("failure")); }
        }

        public void Start()
        {
            this["state"] = ObjectState.Started;
        }

        public void Stop()
        {
            this["state"] = ObjectState.Stopped;
        }

        /// <summary>
        /// Only a started pool can be recycled; it stays started.
        /// </summary>
        public void Recycle()
        {
            if (State != ObjectState.Started)
            {
                throw new InvalidOperationException("Application pool '" + Name + "' is not started.");
            }
        }
    }

    public class ApplicationPoolCpu : ConfigurationElement
    {
        internal ApplicationPoolCpu(XmlElement element) : base(element)
        {
        }

        public long Limit
        {
            get { return GetLong("limit", 0); }
            set { this["limit"] = value; }
        }

        public TimeSpan ResetInterval
        {
            get { return GetTime("resetInterval", TimeSpan.FromMinutes(5)); }
            set { this["resetInterval"] = value; }
        }

        public ProcessorAction Action
        {
            get { return GetEnum("action", ProcessorAction.NoAction); }
            set { this["action"] = value; }
        }
    }

    public class ApplicationPoolProcessModel : ConfigurationElement
    {
        internal ApplicationPoolProcessModel(XmlElement element) : base(element)
        {
        }

        public ProcessModelIdentityType IdentityType
        {
            get { return GetEnum("identityType", ProcessModelIdentityType.ApplicationPoolIdentity); }
            set { this["identityType"] = value; }
        }

        public string UserName
        {
            get { return GetString("userName", ""); }
            set { this["userName"] = value; }
        }

        public string Password
        {
            get { return GetString("password", ""); }
            set { this["password"] = value; }
        }

        public bool PingingEnabled
        {
            get { return GetBool("pingingEnabled", true); }
            set { this["pingingEnabled"] = value; }
        }

        public TimeSpan PingInterval
        {
            get { return GetTime("pingInterval", TimeSpan.FromSeconds(30)); }
            set { this["pingInterval"] = value; }
        }

        public TimeSpan StartupTimeLimit
        {
            get { return GetTime("startupTimeLimit", TimeSpan.FromSeconds(90)); }
            set { this["startupTimeLimit"] = value; }
        }

        public TimeSpan ShutdownTimeLimit
        {
            get { return GetTime("shutdownTimeLimit", TimeSpan.FromSeconds(90)); }
            set { this["shutdownTimeLimit"] = value; }
        }
    }

    public class ApplicationPoolRecycling : ConfigurationElement
    {
        internal ApplicationPoolRecycling(XmlElement element) : base(element)
        {
        }

        public ApplicationPoolPeriodicRestart PeriodicRestart
        {
            get { return new ApplicationPoolPeriodicRestart(Child("periodicRestart")); }
        }
    }

    public class ApplicationPoolPeriodicRestart : ConfigurationElement
    {
        internal ApplicationPoolPeriodicRestart(XmlElement element) : base(element)
        {
        }

        /// <summary>
        /// Kilobytes; 0 means no limit.
        /// </summary>
        public long PrivateMemory
        {
            get { return GetLong("privateMemory", 0); }
            set { this["privateMemory"] = value; }
        }

        public long Memory
        {
            get { return GetLong("memory", 0); }
            set { this["memory"] = value; }
        }

        public long Requests
        {
            get { return GetLong("requests", 0); }
            set { this["requests"] = value; }
        }

        public ScheduleCollection Schedule
        {
            get { return new ScheduleCollection(Child("schedule")); }
        }
    }

    public class ScheduleCollection : ConfigurationElementCollectionBase<Schedule>
    {
        internal ScheduleCollection(XmlElement element) : base(element, "add", x => new Schedule(x))
        {
        }

        public Schedule Add(TimeSpan timeSpan)
        {
            Schedule schedule = AddNew();
            schedule["value"] = timeSpan;
            return schedule;
        }
    }

    public class Schedule : ConfigurationElement
    {
        internal Schedule(XmlElement element) : base(element)
        {
        }

        /// <summary>
        /// Time of day at which the pool recycles.
        /// </summary>
        public TimeSpan Time
        {
            get { return GetTime("value", TimeSpan.Zero); }
        }
    }

    public class ApplicationPoolFailure : ConfigurationElement
    {
        internal ApplicationPoolFailure(XmlElement element) : base(element)
        {
        }

        public bool RapidFailProtection
        {
            get { return GetBool("rapidFailProtection", true); }
            set { this["rapidFailProtection"] = value; }
        }

        public TimeSpan RapidFailProtectionInterval
        {
            get { return GetTime("rapidFailProtectionInterval", TimeSpan.FromMinutes(5)); }
            set { this["rapidFailProtectionInterval"] = value; }
        }

        public long RapidFailProtectionMaxCrashes
        {
            get { return GetLong("rapidFailProtectionMaxCrashes", 5); }
            set { this["rapidFailProtectionMaxCrashes"] = value; }
        }
    }
}

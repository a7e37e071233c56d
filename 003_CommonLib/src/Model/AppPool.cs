/*
 * Carries application pool settings as plain get/set properties, with no validation, defaults or
 * behaviour of its own, so the code that fills or reads it must enforce any range or consistency
 * rule.
 */
namespace CommonLib.Model
{
    public class AppPool
    {
        public string ManagedRuntimeVersion { get; set; }
        public int SiteNum { get; set; }
        public string PoolName { get; set; }
        public string UserName { get; set; }
        public string PassWord { get; set; }
        public int AppPoolQueueLength { get; set; }
        public int CPULimit { get; set; }
        public int CPUResetInterval { get; set; }
        public int CPUAction { get; set; }
        public int PeriodicRestartPrivateMemory { get; set; }
        public int PeriodicRestartMemory { get; set; }
        public int PeriodicRestartRequests { get; set; }
        public bool PingingEnabled { get; set; }
        public int PingInterval { get; set; }
        public bool RapidFailProtection { get; set; }
        public int StartupTimeLimit { get; set; }
        public int ShutdownTimeLimit { get; set; }
        /// <summary>
        /// If never assigned, this array is null rather than empty, so readers must check for null
        /// before iterating it.
        /// </summary>
        public string[] PeriodicRestartSchedule { get; set; }
        public int RapidFailProtectionInterval { get; set; }
        public int RapidFailProtectionMaxCrashes { get; set; }
        public bool AppPoolAutoStart { get; set; }
        public bool Enable32BitAppOnWin64 { get; set; }
    }
}

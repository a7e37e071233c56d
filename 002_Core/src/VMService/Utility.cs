/*
 * Wraps Hyper-V WMI lookups used by the disk code: picking an instance of a service class, finding
 * a computer system by ElementName, walking its related devices and settings data, fetching
 * default allocation settings through capabilities, and waiting for asynchronous jobs to finish.
 * Lookups report through CommonLib.ReturnModel, with ReturnState as the success flag and BackInfo
 * holding either the found ManagementObject or a message text. Methods that run queries use the
 * ManagementScope the caller passes in, so the caller chooses the namespace. Text values placed
 * inside WQL string literals go through EscapeWql first.
 */
using Core.VMService.VMComputerSystem.DiskDriver;
using System;
using System.Linq;
using System.Management;

namespace Core.VMService
{
    public class Utility
    {
        /// <summary>
        /// Hyper-V的WMI命名空间
        /// </summary>
        public const string HyperVNamespace = @"\\localhost\root\virtualization";

        /// <summary>
        /// Connects the scope, enumerates every instance of the named class and returns the last
        /// one enumerated, or null when the class has no instances.
        /// </summary>
        public static System.Management.ManagementObject GetServiceObject(ManagementScope scope, string serviceName)
        {
            scope.Connect();
            ManagementPath diskJobPath = new ManagementPath(serviceName);
            ManagementClass serviceMC = new ManagementClass(scope, diskJobPath, null);
            ManagementObjectCollection serviceMoc = serviceMC.GetInstances();
            ManagementObject objService = null;
            foreach (ManagementObject mo in serviceMoc)
            {
                objService = mo;
            }
            return objService;
        }

        /// <summary>
        /// 执行WMI Job 并等待执行完成
        /// </summary>
        /// <param name="outParams"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        public static CommonLib.ReturnModel JobCompleted(ManagementBaseObject outParams, ManagementScope scope)
        {
            // Starts as success, so a job that ends in Completed yields true with an empty
            // BackInfo.
            CommonLib.ReturnModel ret = new CommonLib.ReturnModel(true, "");

            // The out parameters of an asynchronous WMI method carry the job's object path in Job;
            // the job is bound from that path and refreshed with Get.
            string path = (string)outParams["Job"];

            ManagementObject job = new ManagementObject(scope, new ManagementPath(path), null);

            job.Get();

            // Polls once a second while the job is Starting or Running, re-reading it each time;
            // no timeout is applied, so the call returns only after the job leaves these states.
            while ((ushort)job["JobState"] == VMComputerSystem.Enums.JobState.Starting ||
                    (ushort)job["JobState"] == VMComputerSystem.Enums.JobState.Running)
            {
                System.Threading.Thread.Sleep(1000);

                job.Get();
            }

            ushort state = (ushort)job["JobState"];

            // Any other final state, such as Terminated, Killed or Exception, is reported as
            // failure, with the job's ErrorCode and ErrorSummaryDescription joined into BackInfo
            // as text.
            if (state != VMComputerSystem.Enums.JobState.Completed)
            {
                var failReason = (ushort)job["ErrorCode"];
                ret.ReturnState = false;
                ret.BackInfo = "作业失败,\r\n状态代码: " + failReason + "" + Environment.NewLine + "错误摘要:" + (string)job["ErrorSummaryDescription"];
            }

            return ret;
        }



        public static CommonLib.ReturnModel GetHostSystemDevice(string deviceClassName, string deviceObjectElementName, ManagementScope scope)
        {
            // The device is looked up under the computer system whose ElementName equals this
            // machine's name.
            string vmName = System.Environment.MachineName;
            return GetSystemDevice(deviceClassName, deviceObjectElementName, vmName, scope);
        }




        /// <summary>
        /// Returns the first Msvm_ComputerSystem whose ElementName equals the given name; when
        /// nothing matches, BackInfo keeps the not-found message.
        /// </summary>
        public static CommonLib.ReturnModel GetTargetComputer(string vmElementName, ManagementScope scope)
        {
            CommonLib.ReturnModel ret = new CommonLib.ReturnModel(false, "找不到指定的虚拟机:" + vmElementName);
            // The name is escaped before being quoted, so a name such as a'b is sent as a\'b and
            // cannot end the string literal early.
            string query = string.Format("select * from Msvm_ComputerSystem Where ElementName = '{0}'", EscapeWql(vmElementName));

            var searcher = new ManagementObjectSearcher(scope, new ObjectQuery(query));
            var moc = searcher.Get();
            foreach (ManagementObject vm in moc)
            {
                ret.ReturnState = true;
                ret.BackInfo = vm;
                break;
            }
            return ret;
        }





        private static CommonLib.ReturnModel GetSystemDevice(string deviceClassName, string deviceObjectElementName, string vmName, ManagementScope scope)
        {
            CommonLib.ReturnModel ret = new CommonLib.ReturnModel(false, "没有找到指定设备!");
            ret = GetTargetComputer(vmName, scope);
            if (!ret.ReturnState)
            {
                return ret;
            }

            var vm = (ManagementObject)ret.BackInfo;

            // Follows the Msvm_SystemDevice association from the computer system, which is its
            // GroupComponent, to the parts of the requested device class.
            var mocs = vm.GetRelated(deviceClassName, "Msvm_SystemDevice", null, null, "PartComponent", "GroupComponent", false, null);

            foreach (ManagementObject mo in mocs)
            {
                // The match ignores case because both sides are lowered before comparing; the
                // first matching device ends the search and is returned in BackInfo.
                if (mo["ElementName"].ToString().ToLower() == deviceObjectElementName.ToLower())
                {
                    ret.ReturnState = true;
                    ret.BackInfo = mo;
                    break;
                }
            }

            return ret;
        }


        /// <summary>
        /// 检索传递到虚拟机的VirtualSystemSettingData。
        /// </summary>
        /// <param name="vm">目标虚拟机</param>
        /// <returns></returns>
        public static ManagementObject GetVirtualSystemSettingData(ManagementObject vm)
        {
            ManagementObject vssd = null;
            var mocs = vm.GetRelated("Msvm_VirtualSystemSettingData", "Msvm_SettingsDefineState", null, null, "SettingData", "ManagedElement", false, null);

            // Exactly one settings data element is required; zero or several throw, so the loop
            // below only picks up that single item.
            if (mocs.Count != 1)
            {
                throw new Exception(string.Format("虚拟机应该只有一个设置数据元素,\n发现 {0} 个配置元素", mocs.Count));
            }

            foreach (ManagementObject v in mocs)
            {
                vssd = v;
                break;
            }

            return vssd;
        }

        /// <summary>
        /// 获取默认资源分配设置数据
        /// </summary>
        public static ManagementObject GetResourceAllocationsettingDataDefault(ManagementScope scope, ushort resourceType, string resourceSubType, string otherResourceType)
        {
            ManagementObject rasdDefault = null;
            //获取默认连接设置 
            string allocationCapQuery = string.Format("Select * from Msvm_AllocationCapabilities Where ResourceType = {0} And ResourceSubType = '{1}' And OtherResourceType = '{2}'", resourceType, EscapeWql(resourceSubType), EscapeWql(otherResourceType));

            // Type 1 filters on OtherResourceType alone and every other type on ResourceSubType
            // alone, so this assignment replaces the three-condition query built just above.
            if (resourceType == 1) { allocationCapQuery = string.Format("Select * from Msvm_AllocationCapabilities Where ResourceType = {0} And OtherResourceType = '{1}'", resourceType, EscapeWql(otherResourceType)); } else { allocationCapQuery = string.Format("Select * from Msvm_AllocationCapabilities Where ResourceType = {0} And ResourceSubType = '{1}'", resourceType, EscapeWql(resourceSubType)); }

            var searcher = new ManagementObjectSearcher(scope, new ObjectQuery(allocationCapQuery));

            var moc = searcher.Get();
            // Only a single matching capability is used; zero or several matches leave the result
            // null.
            if (moc.Count == 1)
            {
                foreach (ManagementObject allocationCap in moc)
                {
                    ManagementObjectCollection sdcs = allocationCap.GetRelated("Msvm_SettingsDefineCapabilities"); 
                    foreach (ManagementObject settingDataCap in sdcs)
                    {

                        ManagementObjectCollection rels = settingDataCap.GetRelationships("Msvm_SettingsDefineCapabilities");
                        foreach (ManagementObject settingDataDefCap in rels)
                        {
                            // ValueRole 0 is taken as the default entry; its PartComponent is the
                            // path of the settings object returned as a template for callers to
                            // modify.
                            if (Convert.ToInt16(settingDataDefCap["ValueRole"]) == 0)
                            {
                                rasdDefault = new ManagementObject(settingDataDefCap["PartComponent"].ToString());
                                break;
                            }
                        }
                    }
                }
            }
            return rasdDefault;

        }

        /// <summary>
        /// Doubles each backslash first and then escapes single quotes, so the backslashes added
        /// for quotes are not doubled again; null passes through unchanged.
        /// </summary>
        private static string EscapeWql(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }



    }

}

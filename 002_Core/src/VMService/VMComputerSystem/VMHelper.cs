/*
 * Wraps the Hyper-V virtual system management WMI service: it defines a machine, adds or modifies
 * its resources, finds one of its setting objects and counts child resources. Every method shares
 * the static scope on Utility.HyperVNamespace. Resource data travels as CIM DTD 2.0 XML strings. A
 * caller fetches a setting with GetVirtualSystemSyntheticSetting, edits and serializes it, and
 * passes it with the machine's WMI path to ModifyVirtualSystemResources. Results come back as a
 * ReturnModel: ReturnState tells whether the call succeeded, and BackInfo holds either the
 * resulting object or a failure value.
 */
using System;
using System.Management;
using System.Collections.Generic;
using Core.VMService.VMComputerSystem.NicPort;
using CommonLib;
using Core.VMService.VMComputerSystem.HardDisk.Enums;

namespace Core.VMService.VMComputerSystem
{
    public class VMHelper
    {
        /// <summary>
        /// Created once when the class loads and reused by every query and service lookup below.
        /// </summary>
        static ManagementScope scope = new ManagementScope(Utility.HyperVNamespace, null);

        /// <summary>
        /// 获取上级对象下面的子资源数量
        /// </summary>
        /// <param name="rst">要获取的子资源类型</param>
        /// <param name="ParentInstanceID">上级对象</param>
        /// <returns></returns>
        public static int GetChildResourceCount(string rst, string ParentInstanceID)
        {
            int count = 0;
            // Backslashes and single quotes are escaped so the ID can sit inside a quoted WQL
            // literal. For example, a\b'c becomes a\\b\'c, giving LIKE 'a\\b\'c%'. A null
            // ParentInstanceID throws here.
            ParentInstanceID = ParentInstanceID.Replace(@"\", @"\\");//wmi路径分割符是反斜杠\ ，要用反斜杠转义才行    
            ParentInstanceID = ParentInstanceID.Replace("'", @"\'");
            // The trailing % makes this a prefix match, so every instance of class rst whose
            // InstanceID starts with the parent's ID is counted, including one equal to it.
            string querystring = "SELECT * FROM " + rst + " WHERE InstanceID LIKE '" + ParentInstanceID + "%'";
            ManagementObjectSearcher WMIquery = new ManagementObjectSearcher(scope, new ObjectQuery(querystring));
            ManagementObjectCollection collection = WMIquery.Get();
            count = collection.Count;
            WMIquery.Dispose();
            collection.Dispose();
            return count;
        }

        /// <summary>
        /// 定义wmi实例
        /// </summary>
        /// <param name="Setting"></param>
        /// <param name="ManagementPathName">类名</param>
        /// <returns></returns>
        private static string CreateInstance(Dictionary<string, object> Setting, string ManagementPathName)
        {
            // Builds an unsaved instance of the named class, sets each dictionary entry as a
            // property and returns only its CIM DTD 2.0 text. The object itself is disposed, so
            // the text is what CreateVirtualSystem passes as SystemSettingData.
            ManagementPath managementPath = new ManagementPath(ManagementPathName);
            ManagementClass managementClass = new ManagementClass(scope, managementPath, null);
            ManagementObject managementObject = managementClass.CreateInstance();
            foreach (var item in Setting)
            {
                managementObject[item.Key] = item.Value;
            }
            string returnValue = managementObject.GetText(TextFormat.CimDtd20);
            managementObject.Dispose();
            managementClass.Dispose();
            return returnValue;
        }

        /// <summary>
        /// 添加一个资源到现有的虚拟机系统中。
        /// </summary>
        /// <param name="ResourcesettingData"></param>
        /// <param name="TargetSystem"></param>
        /// <returns></returns>
        public static ReturnModel AddVirtualSystemResources(string[] ResourcesettingData, string TargetSystem)
        {
            ManagementObject virtualSystemManagementService = Utility.GetServiceObject(scope, "Msvm_VirtualSystemManagementService");
            ReturnModel retModel = new ReturnModel(false, "");
            ManagementBaseObject inParams = virtualSystemManagementService.GetMethodParameters("AddVirtualSystemResources");
            inParams["ResourceSettingData"] = ResourcesettingData;
            inParams["TargetSystem"] = TargetSystem;

            ManagementBaseObject outParams = virtualSystemManagementService.InvokeMethod("AddVirtualSystemResources", inParams, null);
            // A return code of 4096 is handled as a started job: Utility.JobCompleted waits on it
            // and its ReturnModel is returned, with BackInfo replaced by the new resource only on
            // success. A code of 0 means the call finished at once, and any other code becomes a
            // failure message carrying that code.
            if ((UInt32)outParams["ReturnValue"] == 4096)
            {
                retModel = Utility.JobCompleted(outParams, scope);
                if (retModel.ReturnState)
                {
                    // Only the first path in ResultingSystem is wrapped, and an empty array would
                    // throw here.
                    string[] resList = (string[])outParams["ResultingSystem"];
                    retModel.BackInfo = new ManagementObject(resList[0]);
                }
            }
            else if ((UInt32)outParams["ReturnValue"] == 0)
            {
                string[] resList = (string[])outParams["ResultingSystem"];
                retModel.BackInfo = new ManagementObject(resList[0]);
                retModel.ReturnState = true;
            }
            else
            {
                retModel.ReturnState = false;
                retModel.BackInfo = "AddVirtualSystemResources Failed:" + outParams["ReturnValue"];
            }

            inParams.Dispose();
            outParams.Dispose();
            virtualSystemManagementService.Dispose();
            return retModel;
        }

        /// <summary>
        /// 创建虚拟机
        /// </summary>
        /// <param name="vmName"></param>
        /// <returns></returns>
        public static ReturnModel CreateVirtualSystem(string vmName)
        {
            ManagementObject virtualSystemManagementService = Utility.GetServiceObject(scope, "Msvm_VirtualSystemManagementService");
            ManagementObject msVM = null;
            ReturnModel retModel = new ReturnModel(false, msVM);
            ManagementBaseObject inParams = virtualSystemManagementService.GetMethodParameters("DefineVirtualSystem");
            // No resources or reference configuration are given, so the machine is defined from
            // SystemSettingData alone, which carries just ElementName.
            inParams["ResourceSettingData"] = null;
            inParams["ReferenceConfiguration"] = null;

            Dictionary<string, object> virSettings = new Dictionary<string, object>();
            virSettings.Add("ElementName", vmName);
            inParams["SystemSettingData"] = CreateInstance(virSettings, "Msvm_VirtualSystemSettingData");

            ManagementBaseObject outParams = virtualSystemManagementService.InvokeMethod("DefineVirtualSystem", inParams, null);
            if ((UInt32)outParams["ReturnValue"] == 4096)
            {
                if (Utility.JobCompleted(outParams, scope).ReturnState)
                {
                    // ResultingSystem is read through ToString as a single WMI path and wrapped in
                    // a new ManagementObject.
                    retModel.BackInfo = new ManagementObject(outParams["ResultingSystem"].ToString());
                    retModel.ReturnState = true;
                }
                else
                {
                    retModel.ReturnState = false;
                    // When the job fails, the JobCompleted result is discarded and only this fixed
                    // message is returned.
                    retModel.BackInfo = "DefindVM Failed";
                }
            }
            else if ((UInt32)outParams["ReturnValue"] == 0)
            {
                retModel.BackInfo = new ManagementObject(outParams["ResultingSystem"].ToString());
                retModel.ReturnState = true;
            }
            else
            {
                retModel.ReturnState = false;
                retModel.BackInfo = "DefindVM Failed:" + outParams["ReturnValue"];
            }
            inParams.Dispose();
            outParams.Dispose();
            virtualSystemManagementService.Dispose();
            return retModel;
        }

        /// <summary>
        /// 查询资源
        /// </summary>
        /// <param name="vmInstanceID"></param>
        /// <param name="SyntheticName"></param>
        /// <returns></returns>
        public static ReturnModel GetVirtualSystemSyntheticSetting(string vmInstanceID, string SyntheticName)
        {
            ReturnModel retModel = new ReturnModel(false, "No Virtual Machine found");

            // Only single quotes are escaped. A null ID skips this step and concatenates as empty,
            // which leaves the pattern as just '%'.
            if (vmInstanceID != null)
                vmInstanceID = vmInstanceID.Replace("'", @"\'");
            // SyntheticName goes straight after FROM, and the prefix match selects settings whose
            // InstanceID starts with the machine's ID.
            string querystring = "SELECT * FROM "+ SyntheticName + " WHERE InstanceID LIKE '" + vmInstanceID + "%'";
            ManagementObjectSearcher WMIquery = new ManagementObjectSearcher(scope, new ObjectQuery(querystring));
            ManagementObjectCollection collection = WMIquery.Get();
            // Only the first match is returned. With no match, the default failure message stays
            // in BackInfo.
            foreach (ManagementObject item in collection)
            {
                retModel.BackInfo = item;
                retModel.ReturnState = true;
                break;
            }
            WMIquery.Dispose();
            collection.Dispose();
            return retModel;
        }

        /// <summary>
        /// 修改资源
        /// </summary>
        /// <param name="ResourcesettingData"></param>
        /// <param name="TargetSystem"></param>
        /// <returns></returns>
        public static ReturnModel ModifyVirtualSystemResources(string[] ResourcesettingData, string TargetSystem)
        {
            // This default is replaced in every branch below.
            ReturnModel retModel = new ReturnModel(false, "Nothing Modify");
            ManagementObject virtualSystemManagementService = Utility.GetServiceObject(scope, "Msvm_VirtualSystemManagementService");
            ManagementBaseObject inParams = virtualSystemManagementService.GetMethodParameters("ModifyVirtualSystemResources");
            // The target machine's path goes into the ComputerSystem parameter, and the edited
            // settings go into ResourceSettingData.
            inParams["ComputerSystem"] = TargetSystem;
            inParams["ResourceSettingData"] = ResourcesettingData;

            ManagementBaseObject outParams = virtualSystemManagementService.InvokeMethod("ModifyVirtualSystemResources", inParams, null);
            if ((UInt32)outParams["ReturnValue"] == 4096)
            {
                // For a job, the JobCompleted ReturnModel is returned as is, and BackInfo becomes
                // Modify Succeed only when the job succeeded.
                retModel = Utility.JobCompleted(outParams, scope);
                if (retModel.ReturnState)
                    retModel.BackInfo = "Modify Succeed";
            }
            else if ((UInt32)outParams["ReturnValue"] == 0)
            {
                retModel.ReturnState = true;
                retModel.BackInfo = "Modify Succeed";
            }
            else
            {
                retModel.ReturnState = false;
                // Unlike the other failure branches, BackInfo here holds the raw ReturnValue code
                // rather than a text message.
                retModel.BackInfo = outParams["ReturnValue"];
            }

            virtualSystemManagementService.Dispose();
            inParams.Dispose();
            outParams.Dispose();
            return retModel;
        }
    }
}

/*
 * Changes the memory assigned to a named virtual machine through the Hyper-V WMI provider.
 * ModifyMemorySize resolves the machine with Utility.GetTargetComputer, finds its settings
 * InstanceID and fetches the memory setting through VMHelper.GetVirtualSystemSyntheticSetting. It
 * then edits that setting and sends it back through VMHelper.ModifyVirtualSystemResources. If any
 * step fails, that step's ReturnModel is returned unchanged.
 */
using System;
using Core.VMService.VMComputerSystem.NicPort;
using System.Management;
using CommonLib;

namespace Core.VMService.VMComputerSystem.Memory
{
    public class MemoryHelper
    {
        /// <summary>
        /// 修改虚拟机的内存容量
        /// </summary>
        /// <param name="vmName"></param>
        /// <param name="MemorySize"></param>
        /// <returns></returns>
        static ManagementScope scope = new ManagementScope(Utility.HyperVNamespace, null);
        public static ReturnModel ModifyMemorySize(string vmName, int MemorySize)
        {
            ReturnModel retModel = Utility.GetTargetComputer(vmName, scope);
            if (!retModel.ReturnState)
                return retModel;

            ManagementObject targetComputer = (ManagementObject)retModel.BackInfo;
            string vmInstanceID = null;
            // Only the first settings object linked through Msvm_SettingsDefineState is used, and
            // its InstanceID becomes the prefix for the memory setting lookup.
            foreach (ManagementObject settingData in targetComputer.GetRelated("Msvm_VirtualSystemSettingData", "Msvm_SettingsDefineState", null, null, null, null, false, null))
            {
                vmInstanceID = (string)settingData["InstanceID"];
                break;
            }

            retModel = VMHelper.GetVirtualSystemSyntheticSetting(vmInstanceID, "Microsoft:Hyper-V:Synthetic Memory");
            if (!retModel.ReturnState)
                return retModel;
            ManagementObject syntheticMemory = (ManagementObject)retModel.BackInfo;
            // MemorySize is written to VirtualQuantity as given, with no range check here.
            syntheticMemory["VirtualQuantity"] = MemorySize;
            string[] syntheticMemoryResourcesettingData = new string[] { syntheticMemory.GetText(TextFormat.CimDtd20) };

            return VMHelper.ModifyVirtualSystemResources(syntheticMemoryResourcesettingData, targetComputer.Path.Path);
        }
    }
}

/*
 * Changes the number of virtual processors of a named machine. It resolves the machine, takes the
 * InstanceID of its first linked settings object and fetches the processor setting through
 * VMHelper.GetVirtualSystemSyntheticSetting. It then sets the setting's quantity and submits it
 * through VMHelper.ModifyVirtualSystemResources. If any step fails, that step's ReturnModel is
 * returned.
 */
using System.Management;
using CommonLib;
using Core.VMService.VMComputerSystem.NicPort;

namespace Core.VMService.VMComputerSystem.Processor
{
    public class ProcessorHelper
    {
        /// <summary>
        /// 修改虚拟机的CPU核心数量
        /// </summary>
        /// <param name="vmName"></param>
        /// <param name="CpuNum"></param>
        /// <returns></returns>
        static ManagementScope scope = new ManagementScope(Utility.HyperVNamespace, null);
        public static ReturnModel ModifyProcessorNum(string vmName, int CpuNum)
        {
            ReturnModel retModel = Utility.GetTargetComputer(vmName, scope);
            if (!retModel.ReturnState)
                return retModel;
            ManagementObject targetComputer = (ManagementObject)retModel.BackInfo;
            string vmInstanceID = null;
            foreach (ManagementObject settingData in targetComputer.GetRelated("Msvm_VirtualSystemSettingData", "Msvm_SettingsDefineState", null, null, null, null, false, null))
            {
                vmInstanceID = (string)settingData["InstanceID"];
                break;
            }

            retModel = VMHelper.GetVirtualSystemSyntheticSetting(vmInstanceID, "Microsoft:Hyper-V:Processor");
            if (!retModel.ReturnState)
                return retModel;
            ManagementObject syntheticMemory = (ManagementObject)retModel.BackInfo;
            // CpuNum goes into VirtualQuantity unchecked. The edited object is then serialized as
            // CIM DTD 2.0 XML, because ModifyVirtualSystemResources takes text rather than
            // objects.
            syntheticMemory["VirtualQuantity"] = CpuNum;
            string[] syntheticMemoryResourcesettingData = new string[] { syntheticMemory.GetText(TextFormat.CimDtd20) };

            return VMHelper.ModifyVirtualSystemResources(syntheticMemoryResourcesettingData, targetComputer.Path.Path);
        }
    }
}

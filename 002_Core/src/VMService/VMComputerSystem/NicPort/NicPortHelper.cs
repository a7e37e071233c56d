using System.Management;
using CommonLib;

namespace Core.VMService.VMComputerSystem.NicPort
{
    public class NicPortHelper
    {
        /// <summary>
        /// 修改虚拟机指定网卡的MAC地址
        /// </summary>
        /// <param name="vmName">虚拟机名称</param>
        /// <param name="SyntheticNicElementName">需要修改的虚拟网卡名称</param>
        /// <param name="address">修改后的MAC地址</param>
        /// <returns></returns>
        static ManagementScope scope = new ManagementScope(Utility.HyperVNamespace, null);
        /// <summary>
        /// A null address clears StaticMacAddress and empties Address. Any other value,
        /// including an empty string, sets StaticMacAddress and is stored as given, with no format
        /// check.
        /// </summary>
        public static ReturnModel ModifySyntheticNicPort(string vmName, string SyntheticNicElementName, string address)
        {
            ReturnModel retModel = new ReturnModel(false, "");

            retModel = Utility.GetTargetComputer(vmName, scope);
            if (!retModel.ReturnState)
                return retModel;

            ManagementObject targetComputer = (ManagementObject)retModel.BackInfo;
            // Unlike the memory and processor helpers, the prefix for the setting lookup here is
            // taken from the machine's name property.
            string vmInstanceID = (string)targetComputer["name"];

            retModel = VMHelper.GetVirtualSystemSyntheticSetting(vmInstanceID, "Microsoft:Hyper-V:Synthetic Ethernet Port");
            if (!retModel.ReturnState)
                return retModel;
            ManagementObject syntheticNic = (ManagementObject)retModel.BackInfo;
            if (address == null)
            {
                syntheticNic["StaticMacAddress"] = false;
                syntheticNic["Address"] = "";
            }
            else
            {
                syntheticNic["StaticMacAddress"] = true;
                syntheticNic["Address"] = address;
            }
            // The service takes each setting as embedded CIM-DTD 2.0 text, so the edited object is
            // serialized before the call.
            string[] ModifyResources = new string[] { syntheticNic.GetText(TextFormat.CimDtd20) };

            return VMHelper.ModifyVirtualSystemResources(ModifyResources, targetComputer.Path.Path);

        }
    }
}

/*
 * Attaches a virtual hard disk file to a Hyper-V virtual machine by adding resource settings in
 * three layers: a SCSI controller when needed, a disk drive at a free address on that controller,
 * and a virtual hard disk entry that points at the file and names the drive as its Parent. Each
 * layer starts from the default settings returned by Utility, has fields such as ElementName,
 * Parent and Address set, is serialized as CIM DTD 2.0 text and is added through
 * VMHelper.AddVirtualSystemResources. MountDisk is the public entry; it calls CreateDiskDriver,
 * which may call CreateSCSIController. All queries share one static scope on the
 * root\virtualization\V2 namespace.
 */
using Core.VMService.VMComputerSystem.Enums;
using System;
using System.Linq;
using System.Management;

namespace Core.VMService.VMComputerSystem.DiskDriver
{
    public class DiskDriverHelper
    {
        static ManagementScope scope;
        /// <summary>
        /// The shared scope is built once for the type; the Utility helpers and searchers here all
        /// run against it.
        /// </summary>
        static DiskDriverHelper()
        {
            scope = new ManagementScope(@"root\virtualization\V2");
        }


        /// <summary>
        /// 为目标虚拟机添加SCSI控制器
        /// </summary>
        /// <param name="vmName"></param>
        /// <returns></returns>
        private static CommonLib.ReturnModel CreateSCSIController(string vmName)
        {
            CommonLib.ReturnModel ret = new CommonLib.ReturnModel(false, "添加SCSI控制器失败!");
            ret = Utility.GetTargetComputer(vmName, scope);

            if (!ret.ReturnState)
            {
                return ret;
            }
            var vm = (ManagementObject)ret.BackInfo;


            // Resource type 6 with the synthetic SCSI controller subtype selects the controller
            // template; the null otherResourceType is not used because only type 1 queries read
            // it.
            var rasdDefault = Utility.GetResourceAllocationsettingDataDefault(scope, 6, "Microsoft Synthetic SCSI Controller", null);
            rasdDefault["ElementName"] = "SCSI Controller";//虚拟机设置中显示的设备类型
            string[] rasds = new string[] { rasdDefault.GetText(System.Management.TextFormat.CimDtd20) };


            // The result from VMHelper is passed straight back, and CreateDiskDriver reads its
            // BackInfo as the new controller object.
            ret = VMHelper.AddVirtualSystemResources(rasds, vm.Path.Path);
            vm.Dispose();
            rasdDefault.Dispose();

            return ret;
        }



        /// <summary>
        /// 获取SCSI控制器的新磁盘地址
        /// </summary>
        /// <param name="SCSIInstanceID"></param>
        /// <returns></returns>
        private static int GetNewDiskAddress(string SCSIInstanceID)
        {
            int diskAddress = 0;

            // Each backslash in the InstanceID is doubled so it stays literal inside the WQL
            // string; the LIKE pattern with % on both sides matches any type 22 setting whose
            // Parent path contains this controller's ID.
            SCSIInstanceID = SCSIInstanceID.Replace(@"\", "\\\\");

            //查询虚拟机已经连接的磁盘
            string query = @"SELECT * FROM Msvm_ResourceAllocationSettingData WHERE ResourceType = 22 AND Parent LIKE '%" + SCSIInstanceID + "%'";

            var searcher = new ManagementObjectSearcher(scope, new ObjectQuery(query));
            var moc = searcher.Get();
            // Returns the lowest address no found drive uses: with drives at 0, 1 and 3 the loop
            // checks 0 and 1, finds 2 free and returns 2; with no drives the result is 0.
            if (moc.Count > 0)
            {
                for (int i = 0; i < int.MaxValue; i++)
                {
                    bool usedAdd = false;
                    foreach (var disk in moc)
                    {
                        if (disk["Address"].ToString() == i.ToString())
                        {
                            usedAdd = true;
                            break;
                        }
                    }
                    if (usedAdd == false)
                    {
                        searcher.Dispose();
                        moc.Dispose();
                        diskAddress = i;
                        break;
                    }
                }
            }
            return diskAddress;
        }

        /// <summary>
        /// 根据磁盘控制器路径，创建磁盘驱动器
        /// 理论值64 实测62
        /// </summary>
        /// <returns></returns>
        private static CommonLib.ReturnModel CreateDiskDriver(string vmName)
        {
            CommonLib.ReturnModel ret = new CommonLib.ReturnModel(false, "向虚拟机添加磁盘驱动器, 时发生异常!");
            ret = Utility.GetTargetComputer(vmName, scope);
            if (!ret.ReturnState)
            {
                return ret;
            }
            var vm = (ManagementObject)ret.BackInfo;
            string query = "";


            // Controller settings are matched by ResourceType 6 and an InstanceID containing the
            // VM's Name, which ties them to this machine.
            query = @"SELECT * FROM Msvm_ResourceAllocationSettingData WHERE ResourceType = 6 AND InstanceID LIKE '%" + vm["Name"] + @"%'";

            //从scsi控制器资源查询查询
            var searcher = new ManagementObjectSearcher(scope, new ObjectQuery(query));
            var moc = searcher.Get();

            ManagementObject scsiCon = null;
            //没有scsi控制器
            if (moc.Count <= 0)
            {
                //创建scsi控制器                
                ret = CreateSCSIController(vmName);
                if (!ret.ReturnState)
                {
                    return ret;
                }
                scsiCon = (ManagementObject)ret.BackInfo;
            }
            else
            {
                int diskAdds = 0;//磁盘驱动器数量
                // Only the first controller is examined: if it already holds 64 or more drives,
                // scsiCon stays null and a new controller is created below; otherwise that
                // controller is used.
                foreach (ManagementObject sc in moc)
                {
                    diskAdds = VMHelper.GetChildResourceCount("Microsoft Synthetic Disk Drive", (string)sc["InstanceID"]);

                    if (diskAdds >= 64)
                    {
                        break;
                    }
                    scsiCon = sc;
                    break;
                }

                if (scsiCon == null)
                {
                    ret = CreateSCSIController(vmName);
                    if (!ret.ReturnState)
                    {
                        return ret;
                    }
                    scsiCon = (ManagementObject)ret.BackInfo;
                }                
            }

            int diskAddress = GetNewDiskAddress((string)scsiCon["InstanceID"]);

            // When addresses 0 to 63 are all taken, GetNewDiskAddress yields 64 and the request
            // fails here with a message instead of adding a drive.
            if (diskAddress > 63)
            {
                ret.BackInfo = "目标虚拟机 所有SCSI控制器下的磁盘驱动器数量已达到最大值";  //硬件机器64 hv62
                ret.ReturnState = false;
                return ret;
            }

            // Type 22 is the synthetic disk drive template; Parent ties the new drive to the
            // chosen controller and Address puts it in the free slot.
            ManagementObject sasd = Utility.GetResourceAllocationsettingDataDefault(scope, 22, "Microsoft Synthetic Disk Drive", null);

            sasd["ElementName"] = @"Hard Drive";
            sasd["Parent"] = scsiCon.Path.Path;
            sasd["Address"] = diskAddress;



            string[] driveRasd = new string[] { sasd.GetText(System.Management.TextFormat.CimDtd20) };

            ret = VMHelper.AddVirtualSystemResources(driveRasd, vm.Path.Path);

            vm.Dispose();
            searcher.Dispose();
            moc.Dispose();
            scsiCon.Dispose();

            return ret;
        }



        /// <summary>
        /// 向虚拟机中连接虚拟磁盘
        /// </summary>
        /// <param name="vmName"></param>
        /// <param name="VHDFilePath"></param>
        /// <returns></returns>
        public static CommonLib.ReturnModel MountDisk(string vmName, string VHDFilePath)
        {
            CommonLib.ReturnModel ret = new CommonLib.ReturnModel(false, "向虚拟机追加磁盘时发生异常");

            // The path is checked on the file system of the process running this code, before any
            // WMI work is done.
            if (!System.IO.File.Exists(VHDFilePath))
            {
                ret.ReturnState = false;
                ret.BackInfo = "磁盘文件不存在";
                return ret;
            }


            ret = Utility.GetTargetComputer(vmName, scope);
            if (!ret.ReturnState)
            {
                return ret;
            }

            var vm = (ManagementObject)ret.BackInfo;

            ret = CreateDiskDriver(vmName);
            if (!ret.ReturnState)
            {
                return ret;
            }

            // The drive created above is read from BackInfo and becomes the Parent of the virtual
            // hard disk setting, linking the file to that drive.
            var vhdDrive = (ManagementObject)ret.BackInfo;

            ManagementObject vhdsasd = Utility.GetResourceAllocationsettingDataDefault(scope, 21, "Microsoft Virtual Hard Disk", null);

            vhdsasd["ElementName"] = "Virtual Hard Disk";//虚拟机设置中显示的设备类型
            vhdsasd["Parent"] = vhdDrive.Path.Path;
            // HostResource is an array property, so the single file path is wrapped in a
            // one-element array.
            vhdsasd["HostResource"] = new[] { VHDFilePath };
            string[] driveRasd = new string[] { vhdsasd.GetText(System.Management.TextFormat.CimDtd20) };

            ret = VMHelper.AddVirtualSystemResources(driveRasd, vm.Path.Path);

            // The VM, drive and template objects are released only on this path; the early returns
            // above leave them to the garbage collector.
            vm.Dispose();
            vhdDrive.Dispose();
            vhdsasd.Dispose();

            return ret;
        }

    }
}

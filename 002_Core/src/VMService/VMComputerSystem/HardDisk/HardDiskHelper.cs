/*
 * Wraps the Hyper-V WMI Msvm_ImageManagementService in the local root\virtualization namespace to
 * create, inspect, convert, compact, expand, merge, mount, unmount, reconnect and validate virtual
 * hard disk files. Each public method gets the service object through Utility.GetServiceObject
 * with the shared static scope, fills the parameter object for one named WMI method, invokes it
 * and turns the return code into a ReturnModel. ReturnState carries success, and BackInfo carries
 * either a VirtualHardDisk or a message string. In most methods a code of 4096 is settled by
 * Utility.JobCompleted, 0 is success and anything else is failure. GetVirtualHardDiskModel instead
 * parses the returned XML Info string through DisplayVHDProperties and DisplayPropertyValue.
 */
using System;
using System.Management;
using System.Runtime.Remoting;
using CommonLib;
using System.Xml;
using Core.VMService.VMComputerSystem.HardDisk.Model;
using Core.VMService.VMComputerSystem.HardDisk.Enums;
using System.Runtime.CompilerServices;

namespace Core.VMService.VMComputerSystem.HardDisk
{
    /// <summary>
    /// Stateless static helper: apart from the shared scope, nothing is kept between calls, so the
    /// methods can be called in any order.
    /// </summary>
    public class HardDiskHelper
    {
        /// <summary>
        /// Shared by every method and passed on to Utility.GetServiceObject and
        /// Utility.JobCompleted, so all disk operations and job polling run against the same local
        /// virtualization namespace.
        /// </summary>
        private static ManagementScope scope = new ManagementScope(@"\\localhost\root\virtualization", null);

        /// <summary>
        /// Creates a VHD.
        /// </summary>
        /// <param name="vhd">The VHD settings.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel CreateVirtualHardDisk(VirtualHardDisk vhd)
        {
            ReturnModel rm = new ReturnModel();
            // The service object is fetched fresh on each call and disposed at the end of the
            // method rather than cached.
            ManagementObject mo = Utility.GetServiceObject(scope, @"Msvm_ImageManagementService");
            // Starts with the dynamic method name, so a Type value outside the three switch cases
            // still invokes CreateDynamicVirtualHardDisk.
            string mi = "CreateDynamicVirtualHardDisk";
            switch (vhd.Type)
            {
                case HardDiskType.Differencing: mi = "CreateDifferencingVirtualHardDisk"; break;
                case HardDiskType.Fixed: mi = "CreateFixedVirtualHardDisk"; break;
                case HardDiskType.Dynamic: mi = "CreateDynamicVirtualHardDisk"; break;
            }
            // The parameter object must come from the same method name that is later passed to
            // InvokeMethod, or the property names set below would not match.
            ManagementBaseObject mp = mo.GetMethodParameters(mi);
            // Only the differencing variant takes a parent; its size comes from the parent, which
            // is why MaxInternalSize is set for Dynamic and Fixed only.
            if (vhd.Type == HardDiskType.Differencing)
            {
                mp["ParentPath"] = vhd.ParentPath;
            }
            mp["Path"] = vhd.Path;
            if (vhd.Type == HardDiskType.Dynamic || vhd.Type == HardDiskType.Fixed)
            {
                mp["MaxInternalSize"] = vhd.MaxInternalSize;
            }

            // The third argument is null, so the call uses default invoke options.
            ManagementBaseObject outParams = mo.InvokeMethod(mi, mp, null);

            // 4096 is the Hyper-V WMI code for a call that continues as a job; the final outcome
            // then comes from the ReturnState of Utility.JobCompleted. For example, ReturnValue
            // 4096 with a completed job gives ReturnState true and the vhd itself as BackInfo.
            if ((UInt32)outParams["ReturnValue"] == 4096u)
            {
                if (Utility.JobCompleted(outParams, scope).ReturnState)
                {
                    rm.ReturnState = true;
                    rm.BackInfo = vhd;
                }
                else
                {
                    rm.ReturnState = false;
                    // On failure BackInfo becomes a string that starts with the disk path, such as
                    // the path followed by a fixed creation-failed message, instead of the
                    // VirtualHardDisk object.
                    rm.BackInfo = vhd.Path + ",虚拟磁盘创建失败";
                }
            }
            else if ((UInt32)outParams["ReturnValue"] == 0u)
            {
                rm.ReturnState = true;
                rm.BackInfo = vhd;
            }
            else
            {
                rm.ReturnState = false;
                rm.BackInfo = vhd.Path + ",虚拟磁盘创建失败";
            }

            // Releases the WMI objects in reverse order of use once the result is recorded in rm.
            mp.Dispose();
            outParams.Dispose();
            mo.Dispose();

            return rm;
        }

        /// <summary>
        /// Gets the vhd model.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel GetVirtualHardDiskModel(string path)
        {
            // The model starts with only Path filled; the other fields come from the Info XML on
            // success.
            ReturnModel rm = new ReturnModel();
            VirtualHardDisk vhd = new VirtualHardDisk();
            vhd.Path = path;

            ManagementObject mo = Utility.GetServiceObject(scope, @"Msvm_ImageManagementService");
            ManagementBaseObject mp = mo.GetMethodParameters("GetVirtualHardDiskInfo");
            mp["Path"] = path;
            // GetVirtualHardDiskInfo is checked only for 0 or non-zero; unlike the other methods,
            // a 4096 code is not passed to JobCompleted here.
            ManagementBaseObject outParams = mo.InvokeMethod("GetVirtualHardDiskInfo", mp, null);
            // A null result is reported as its own failure message rather than being read, and
            // outParams is then skipped during disposal.
            if (outParams != null)
            {
                if ((UInt32)outParams["ReturnValue"] == 0)
                {
                    // Info holds an XML instance text that DisplayVHDProperties queries property
                    // by property and writes into the same vhd object.
                    string returnValue = (string)outParams["Info"]; ;
                    vhd = DisplayVHDProperties(returnValue, vhd);
                    rm.ReturnState = true;
                    rm.BackInfo = vhd;
                }
                else
                {
                    // The raw numeric return code is written both to the text log and to BackInfo,
                    // so callers see the WMI code itself.
                    string msg = string.Format("返回错误信息：{0}", (UInt32)outParams["ReturnValue"]);
                    Helper.WriteTxtLog(msg);
                    rm.ReturnState = false;
                    rm.BackInfo = msg;
                }
            }
            else
            {
                string msg = "在调用“GetVirtualHardDiskInfo”后没有返回任何信息";
                Helper.WriteTxtLog(msg);
                rm.ReturnState = false;
                rm.BackInfo = msg;
            }

            mp.Dispose();
            // Guarded because outParams may be null on this path, unlike mp and mo.
            if (outParams != null) outParams.Dispose();
            mo.Dispose();

            return rm;
        }

        /// <summary>
        /// Converts the type of the virtual hard disk.
        /// </summary>
        /// <param name="sourceVHD">The source VHD.</param>
        /// <param name="destinationVHD">The destination VHD.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel ConvertVirtualHardDisk(VirtualHardDisk sourceVHD, VirtualHardDisk destinationVHD)
        {
            ReturnModel rm = new ReturnModel();
            // Converting to the same type is refused before any WMI object is created, so this
            // early return has nothing to dispose. For example, Fixed to Fixed returns false with
            // a message saying the types must differ.
            if (sourceVHD.Type == destinationVHD.Type)
            {
                rm.ReturnState = false;
                rm.BackInfo = "转换类型不能一样";
                return rm;
            }

            ManagementObject mo = Utility.GetServiceObject(scope, @"Msvm_ImageManagementService");
            ManagementBaseObject mp = mo.GetMethodParameters("ConvertVirtualHardDisk");
            mp["SourcePath"] = sourceVHD.Path;
            mp["DestinationPath"] = destinationVHD.Path;
            // The target format comes only from destinationVHD.Type; the source type is used just
            // for the equality check above.
            mp["Type"] = destinationVHD.Type;

            ManagementBaseObject outParams = mo.InvokeMethod("ConvertVirtualHardDisk", mp, null);

            // Same three-way mapping as the create method, except that BackInfo is a fixed success
            // or failure string on every path.
            if ((UInt32)outParams["ReturnValue"] == 4096u)
            {
                if (Utility.JobCompleted(outParams, scope).ReturnState)
                {
                    rm.ReturnState = true;
                    rm.BackInfo = "虚拟磁盘转换成功";
                }
                else
                {
                    rm.ReturnState = false;
                    rm.BackInfo = "虚拟磁盘转换失败";
                }
            }
            else if ((UInt32)outParams["ReturnValue"] == 0u)
            {
                rm.ReturnState = true;
                rm.BackInfo = "虚拟磁盘转换成功";
            }
            else
            {
                rm.ReturnState = false;
                rm.BackInfo = "虚拟磁盘转换失败";
            }

            mp.Dispose();
            outParams.Dispose();
            mo.Dispose();

            return rm;
        }

        /// <summary>
        /// Compacts the virtual hard disk.
        /// </summary>
        /// <param name="vhdPath">The VHD path.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel CompactVirtualHardDisk(string vhdPath)
        {
            ReturnModel rm = new ReturnModel();
            ManagementObject mo = Utility.GetServiceObject(scope, @"Msvm_ImageManagementService");
            ManagementBaseObject mp = mo.GetMethodParameters("CompactVirtualHardDisk");
            // Only the file path is passed; compaction works on the file in place and returns no
            // new path.
            mp["Path"] = vhdPath;

            ManagementBaseObject outParams = mo.InvokeMethod("CompactVirtualHardDisk", mp, null);

            if ((UInt32)outParams["ReturnValue"] == 4096u)
            {
                if (Utility.JobCompleted(outParams, scope).ReturnState)
                {
                    rm.ReturnState = true;
                    rm.BackInfo = "压缩虚拟磁盘成功";
                }
                else
                {
                    rm.ReturnState = false;
                    rm.BackInfo = "压缩虚拟磁盘失败";
                }
            }
            else if ((UInt32)outParams["ReturnValue"] == 0u)
            {
                rm.ReturnState = true;
                rm.BackInfo = "压缩虚拟磁盘成功";
            }
            else
            {
                rm.ReturnState = false;
                rm.BackInfo = "压缩虚拟磁盘失败";
            }

            mp.Dispose();
            outParams.Dispose();
            mo.Dispose();

            return rm;
        }

        /// <summary>
        /// Expands the virtual hard disk.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="maxInternalSize">Maximum size of the internal.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel ExpandVirtualHardDisk(string path, UInt64 maxInternalSize)
        {
            ReturnModel rm = new ReturnModel();
            ManagementObject mo = Utility.GetServiceObject(scope, @"Msvm_ImageManagementService");
            ManagementBaseObject mp = mo.GetMethodParameters("ExpandVirtualHardDisk");
            mp["Path"] = path;
            // The new maximum size is passed through as the given UInt64 with no check here
            // against the current size.
            mp["MaxInternalSize"] = maxInternalSize;

            ManagementBaseObject outParams = mo.InvokeMethod("ExpandVirtualHardDisk", mp, null);

            if ((UInt32)outParams["ReturnValue"] == 4096u)
            {
                if (Utility.JobCompleted(outParams, scope).ReturnState)
                {
                    rm.ReturnState = true;
                    rm.BackInfo = "扩展虚拟磁盘成功";
                }
                else
                {
                    rm.ReturnState = false;
                    rm.BackInfo = "扩展虚拟磁盘失败";
                }
            }
            else if ((UInt32)outParams["ReturnValue"] == 0u)
            {
                rm.ReturnState = true;
                rm.BackInfo = "扩展虚拟磁盘成功";
            }
            else
            {
                rm.ReturnState = false;
                rm.BackInfo = "扩展虚拟磁盘失败";
            }

            mp.Dispose();
            outParams.Dispose();
            mo.Dispose();

            return rm;
        }

        /// <summary>
        /// Merges the virtual hard disk.
        /// </summary>
        /// <param name="sourcePath">The source path.</param>
        /// <param name="destinationPath">The destination path.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel MergeVirtualHardDisk(string sourcePath, string destinationPath)
        {
            ReturnModel rm = new ReturnModel();
            ManagementObject mo = Utility.GetServiceObject(scope, @"Msvm_ImageManagementService");
            ManagementBaseObject mp = mo.GetMethodParameters("MergeVirtualHardDisk");
            mp["SourcePath"] = sourcePath;
            // SourcePath is the disk that gets merged and DestinationPath is the disk it is merged
            // into; both are passed through unchanged.
            mp["DestinationPath"] = destinationPath;

            ManagementBaseObject outParams = mo.InvokeMethod("MergeVirtualHardDisk", mp, null);

            if ((UInt32)outParams["ReturnValue"] == 4096u)
            {
                if (Utility.JobCompleted(outParams, scope).ReturnState)
                {
                    rm.ReturnState = true;
                    rm.BackInfo = "合并虚拟磁盘成功";
                }
                else
                {
                    rm.ReturnState = false;
                    rm.BackInfo = "合并虚拟磁盘失败";
                }
            }
            else if ((UInt32)outParams["ReturnValue"] == 0u)
            {
                rm.ReturnState = true;
                rm.BackInfo = "合并虚拟磁盘成功";
            }
            else
            {
                rm.ReturnState = false;
                rm.BackInfo = "合并虚拟磁盘失败";
            }

            mp.Dispose();
            outParams.Dispose();
            mo.Dispose();

            return rm;
        }

        /// <summary>
        /// Mounts the specified path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel Mount(string path)
        {
            ReturnModel rm = new ReturnModel();
            ManagementObject mo = Utility.GetServiceObject(scope, @"Msvm_ImageManagementService");
            ManagementBaseObject mp = mo.GetMethodParameters("Mount");
            // Mounting uses only the disk path, and Unmount below takes the same path to reverse
            // it.
            mp["Path"] = path;

            ManagementBaseObject outParams = mo.InvokeMethod("Mount", mp, null);

            if ((UInt32)outParams["ReturnValue"] == 4096u)
            {
                if (Utility.JobCompleted(outParams, scope).ReturnState)
                {
                    rm.ReturnState = true;
                    rm.BackInfo = "安装虚拟磁盘成功";
                }
                else
                {
                    rm.ReturnState = false;
                    rm.BackInfo = "安装虚拟磁盘失败";
                }
            }
            else if ((UInt32)outParams["ReturnValue"] == 0u)
            {
                rm.ReturnState = true;
                rm.BackInfo = "安装虚拟磁盘成功";
            }
            else
            {
                rm.ReturnState = false;
                rm.BackInfo = "安装虚拟磁盘失败";
            }

            mp.Dispose();
            outParams.Dispose();
            mo.Dispose();

            return rm;
        }

        /// <summary>
        /// Unmounts the specified VHD path.
        /// </summary>
        /// <param name="vhdPath">The VHD path.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel Unmount(string vhdPath)
        {
            ReturnModel rm = new ReturnModel();
            ManagementObject mo = Utility.GetServiceObject(scope, @"Msvm_ImageManagementService");
            ManagementBaseObject mp = mo.GetMethodParameters("Unmount");
            mp["Path"] = vhdPath;

            ManagementBaseObject outParams = mo.InvokeMethod("Unmount", mp, null);

            if ((UInt32)outParams["ReturnValue"] == 4096u)
            {
                if (Utility.JobCompleted(outParams, scope).ReturnState)
                {
                    rm.ReturnState = true;
                    rm.BackInfo = "卸载虚拟磁盘成功";
                }
                else
                {
                    rm.ReturnState = false;
                    rm.BackInfo = "卸载虚拟磁盘失败";
                }
            }
            else if ((UInt32)outParams["ReturnValue"] == 0u)
            {
                rm.ReturnState = true;
                rm.BackInfo = "卸载虚拟磁盘成功";
            }
            else
            {
                rm.ReturnState = false;
                rm.BackInfo = "卸载虚拟磁盘失败";
            }

            mp.Dispose();
            outParams.Dispose();
            mo.Dispose();

            return rm;
        }

        /// <summary>
        /// Reconnects the parent virtual hard disk.
        /// </summary>
        /// <param name="childPath">The child path.</param>
        /// <param name="parentPath">The parent path.</param>
        /// <param name="force">if set to <c>true</c> [force].</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel ReconnectParentVirtualHardDisk(string childPath, string parentPath, bool force)
        {
            ReturnModel rm = new ReturnModel();
            ManagementObject mo = Utility.GetServiceObject(scope, @"Msvm_ImageManagementService");
            ManagementBaseObject mp = mo.GetMethodParameters("ReconnectParentVirtualHardDisk");
            mp["ParentPath"] = parentPath;
            mp["ChildPath"] = childPath;
            // Force is passed straight to the WMI method together with the child and parent paths;
            // the result is mapped the same way as the other operations.
            mp["Force"] = force;

            ManagementBaseObject outParams = mo.InvokeMethod("ReconnectParentVirtualHardDisk", mp, null);

            if ((UInt32)outParams["ReturnValue"] == 4096u)
            {
                if (Utility.JobCompleted(outParams, scope).ReturnState)
                {
                    rm.ReturnState = true;
                    rm.BackInfo = "重新连接虚拟磁盘成功";
                }
                else
                {
                    rm.ReturnState = false;
                    rm.BackInfo = "重新连接虚拟磁盘失败";
                }
            }
            else if ((UInt32)outParams["ReturnValue"] == 0u)
            {
                rm.ReturnState = true;
                rm.BackInfo = "重新连接虚拟磁盘成功";
            }
            else
            {
                rm.ReturnState = false;
                rm.BackInfo = "重新连接虚拟磁盘失败";
            }

            mp.Dispose();
            outParams.Dispose();
            mo.Dispose();

            return rm;
        }

        /// <summary>
        /// Validates the virtual hard disk.
        /// </summary>
        /// <param name="vhdPath">The VHD path.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel ValidateVirtualHardDisk(string vhdPath)
        {
            ReturnModel rm = new ReturnModel();
            ManagementObject mo = Utility.GetServiceObject(scope, @"Msvm_ImageManagementService");
            ManagementBaseObject mp = mo.GetMethodParameters("ValidateVirtualHardDisk");
            mp["Path"] = vhdPath;

            // Validation success is reported only through ReturnState and a fixed message; no
            // details from outParams are copied into rm.
            ManagementBaseObject outParams = mo.InvokeMethod("ValidateVirtualHardDisk", mp, null);

            if ((UInt32)outParams["ReturnValue"] == 4096u)
            {
                if (Utility.JobCompleted(outParams, scope).ReturnState)
                {
                    rm.ReturnState = true;
                    rm.BackInfo = "验证虚拟磁盘成功";
                }
                else
                {
                    rm.ReturnState = false;
                    rm.BackInfo = "验证虚拟磁盘失败";
                }
            }
            else if ((UInt32)outParams["ReturnValue"] == 0u)
            {
                rm.ReturnState = true;
                rm.BackInfo = "验证虚拟磁盘成功";
            }
            else
            {
                rm.ReturnState = false;
                rm.BackInfo = "验证虚拟磁盘失败";
            }

            mp.Dispose();
            outParams.Dispose();
            mo.Dispose();

            return rm;
        }

        /// <summary>
        /// Reads one named property's VALUE text from the WMI instance XML, falling back to a
        /// placeholder when the node is missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string DisplayPropertyValue(string propertyName, XmlDocument doc)
        {
            // Builds the XPath for one property. For example, "FileSize" gives
            // /INSTANCE/PROPERTY[@NAME='FileSize']/VALUE, which on an instance with a FileSize
            // value of 1024 returns "1024".
            string xPath = string.Format("/INSTANCE/PROPERTY[@NAME='{0}']/VALUE", propertyName);
            XmlNode node = doc.SelectSingleNode(xPath);
            if (node == null)
            {
                // A missing ParentPath node gives an empty string, so disks without a parent get
                // an empty ParentPath instead of the placeholder.
                if (propertyName == "ParentPath")
                {
                    return "";
                }
                else
                {
                    // Every other missing property returns the fixed placeholder text that callers
                    // then pass to their converters.
                    return "未知";
                }
            }
            else
            {
                return node.InnerText;
            }
        }

        /// <summary>
        /// Fills the given vhd in place from the Info XML and returns that same instance, so Path
        /// set by the caller is kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static VirtualHardDisk DisplayVHDProperties(string diskInfo, VirtualHardDisk vhd)
        {
            XmlDocument doc = new XmlDocument();
            // Parses the whole Info string before any property is read; all lookups below share
            // this document.
            doc.LoadXml(diskInfo);

            // Numeric fields go through CommonLib.ToObj.GetUInt64 with 0 as the second argument,
            // and the booleans go through Getbool with false.
            vhd.FileSize = CommonLib.ToObj.GetUInt64(DisplayPropertyValue("FileSize", doc), 0);
            vhd.MaxInternalSize = CommonLib.ToObj.GetUInt64(DisplayPropertyValue("MaxInternalSize", doc), 0);
            // The Type text is parsed by name or number into HardDiskType with Enum.Parse; unlike
            // the numeric fields, it has no default argument.
            vhd.Type = (HardDiskType)Enum.Parse(typeof(HardDiskType), DisplayPropertyValue("Type", doc));
            vhd.InUse = CommonLib.ToObj.Getbool(DisplayPropertyValue("InUse", doc), false);
            vhd.InSavedState = CommonLib.ToObj.Getbool(DisplayPropertyValue("InSavedState", doc), false);
            // Filled last and left empty for disks whose XML has no ParentPath value, as handled
            // in DisplayPropertyValue.
            vhd.ParentPath = DisplayPropertyValue("ParentPath", doc);
            return vhd;
        }
    }
}

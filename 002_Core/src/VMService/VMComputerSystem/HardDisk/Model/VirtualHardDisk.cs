/*
 * Holds the description of one virtual hard disk as a plain data object. Every property reads and
 * writes its backing field directly with no checks, so callers fill it in and read it back without
 * side effects.
 */
using System;
using Core.VMService.VMComputerSystem.HardDisk.Enums;

namespace Core.VMService.VMComputerSystem.HardDisk.Model
{
    public class VirtualHardDisk
    {
        private HardDiskType _type;
        private UInt64 _filesize;
        private UInt64 _maxinternalsize;
        private bool _insavedstate;
        private bool _inuse;
        private string _parentpath;
        private string _path;

        /// <summary>
        /// 硬盘类型
        /// </summary>
        public HardDiskType Type { get { return _type; } set { _type = value; } }

        /// <summary>
        /// 文件大小
        /// </summary>
        public UInt64 FileSize { get { return _filesize; } set { _filesize = value; } }
        /// <summary>
        /// 最大内部大小
        /// </summary>
        public UInt64 MaxInternalSize { get { return _maxinternalsize; } set { _maxinternalsize = value; } }

        public bool InSavedState { get { return _insavedstate; } set { _insavedstate = value; } }

        public bool InUse { get { return _inuse; } set { _inuse = value; } }

        public string ParentPath { get { return _parentpath; } set { _parentpath = value; } }

        public string Path { get { return _path; } set { _path = value; } }

        /// <summary>
        /// A new instance starts as a Dynamic disk with both paths set to empty strings rather than
        /// null. The sizes stay 0 and both flags stay false until they are set.
        /// </summary>
        public VirtualHardDisk()
        {
            _type = HardDiskType.Dynamic;
            _parentpath = "";
            _path = "";
        }
    }
}

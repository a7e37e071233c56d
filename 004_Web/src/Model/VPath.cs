/*
 * Holds one virtual directory row: the directory name, its bound local paths, its bound domain,
 * the owning host user id and an IIS version string, each tagged with its column name.
 */
using System;

namespace Model
{
    /// <summary>
    /// 虚拟路径
    /// </summary>
    [Serializable]
    public class VPath
    {
        private int _id;
        private string _pathname;
        private string _bindpath;
        private string _binddomain;
        private int _hostuserid;
        private string _iisver;
        /// <summary>
        /// All strings start empty, so they can be read or joined without null checks. HostUserId
        /// and id stay 0 until set.
        /// </summary>
        public VPath()
        {
          
            _pathname = "";
            _bindpath = "";
            _binddomain = "";
            _iisver = "";
        }
        /// <summary>
        /// IIS版本
        /// </summary>
        [DBUtility.DbProperty("IISVer")]
        public string IISVer
        {
            // IISVer is kept as free text; nothing here limits which values it may hold.
            get { return _iisver; }
            set { _iisver = value; }
        }

        [DBUtility.DbProperty("id", true)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 虚拟文件夹名
        /// </summary>
        [DBUtility.DbProperty("PathName")]
        public string PathName
        {
            get { return _pathname; }
            set { _pathname = value; }
        }
        /// <summary>
        /// 绑定本地路径.用逗号分隔
        /// </summary>
        [DBUtility.DbProperty("BindPath")]
        public string BindPath
        {
            // BindPath holds several paths in one string, and a reader must split it on commas
            // itself. An empty value split with string.Split gives one empty entry.
            get { return _bindpath; }
            set { _bindpath = value; }
        }
        /// <summary>
        /// 虚拟文件夹绑定域名
        /// </summary>
        [DBUtility.DbProperty("BindDomain")]
        public string BindDomain
        {
            get { return _binddomain; }
            set { _binddomain = value; }
        }
        /// <summary>
        /// 虚拟文件夹所属用户Id
        /// </summary>
        [DBUtility.DbProperty("HostUserId")]
        public int HostUserId
        {
            get { return _hostuserid; }
            set { _hostuserid = value; }
        }

    }
}

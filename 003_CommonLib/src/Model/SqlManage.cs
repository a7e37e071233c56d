namespace CommonLib.Model
{
    /// <summary>
    /// Plain settings record for one hosted SQL Server database; it holds no logic, so any size
    /// limit or credential rule must be enforced by the caller. Sizes are whole megabytes held in
    /// int, so a fractional usage figure must be rounded before it is stored.
    /// </summary>
    public class SqlManage
    {
        /// <summary>
        /// 端口
        /// </summary>
        public int Port { get; set; }
        /// <summary>
        /// 版本
        /// </summary>
        public string Edition { get; set; }

        /// <summary>
        /// MSSQL管理用户名
        /// windows验证
        /// </summary>
        public string ManageUser { get; set; }
        /// <summary>
        /// MSSQL管理用户密码
        /// windows验证
        /// </summary>
        public string ManagePwd { get; set; }
        /// <summary>
        /// 数据库名
        /// </summary>
        public string DBName { get; set; }
        /// <summary>
        /// SQLSERVER用户名
        /// </summary>
        public string SQLUser { get; set; }
        /// <summary>
        /// SQLSERVER密码
        /// </summary>
        public string SQLPwd { get; set; }
        /// <summary>
        /// MSSQL文件保存路径
        /// </summary>
        public string SQLFilePath { get; set; }

        /// <summary>
        /// 数据库允许最大容量(mb)
        /// </summary>
        public int db_MaxSize { get; set; }
        /// <summary>
        /// 日志允许最大容量(mb)
        /// </summary>
        public int lg_MaxSize { get; set; }

        /// <summary>
        /// 日志已用容量
        /// </summary>
        public int lg_Used { get; set; }
        /// <summary>
        /// 数据库已用容量
        /// </summary>
        public int db_Used { get; set; }
    }
}

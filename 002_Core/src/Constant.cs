namespace Core
{
    /// <summary>
    /// 常量
    /// </summary>
    public class Constant
    {
        /// <summary>
        /// 路径中代替反斜杠的连接符
        /// </summary>
        public const string Link = "/";
        /// <summary>
        /// 备份文件夹及备份文件名中的标记
        /// </summary>
        public const string BackUpFile = "_backup_";
        public const string Bak = ".bak";
        public const string MDF = ".mdf";
        public const string LDF = ".ldf";
        public const string Sucess = "success";
        public const string Error = "error";
    }
}

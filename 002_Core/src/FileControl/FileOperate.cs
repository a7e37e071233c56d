using System.IO;

namespace Core.FileControl
{
    /// <summary>
    /// 文件夹操作
    /// </summary>
    public class FileOperate
    {
        /// <summary>
        /// 移动文件夹
        /// </summary>
        public static void FloderMove(string orginFloder, string newFloder)
        {
            Directory.Move(orginFloder, newFloder);
        }
    }
}

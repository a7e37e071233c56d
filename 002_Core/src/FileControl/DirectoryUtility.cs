using System.IO;

namespace Core.FileControl
{
    /// <summary>
    /// 目录操作
    /// </summary>
    public class DirectoryUtility
    {
        /// <summary>
        /// 复制目录下的文件
        /// </summary>
        /// <param name="overwrite">是否覆盖已有文件</param>
        /// <param name="recursive">是否包含子目录</param>
        public static void CopyFiles(string sourcePath, string targetPath, bool overwrite, bool recursive)
        {
            Directory.CreateDirectory(targetPath);
            foreach (string file in Directory.GetFiles(sourcePath))
            {
                File.Copy(file, Path.Combine(targetPath, Path.GetFileName(file)), overwrite);
            }
            if (recursive)
            {
                foreach (string dir in Directory.GetDirectories(sourcePath))
                {
                    CopyFiles(dir, Path.Combine(targetPath, Path.GetFileName(dir)), overwrite, true);
                }
            }
        }

        /// <summary>
        /// 删除目录下的文件，目录本身保留
        /// </summary>
        public static void DeleteFiles(string path, bool recursive)
        {
            foreach (string file in Directory.GetFiles(path))
            {
                File.Delete(file);
            }
            if (recursive)
            {
                foreach (string dir in Directory.GetDirectories(path))
                {
                    Directory.Delete(dir, true);
                }
            }
        }
    }
}

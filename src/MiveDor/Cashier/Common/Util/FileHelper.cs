/*
 * Deletes a file when the path is non-empty and the file exists; exceptions from File.Delete
 * itself, such as a file in use, reach the caller.
 */
using System.IO;

namespace MiveDor.Cashier.Common.Util
{
    /// <summary>
    /// 文件操作
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// 删除文件，文件不存在时不处理
        /// </summary>
        public static void DeleteFile(string path)
        {
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}

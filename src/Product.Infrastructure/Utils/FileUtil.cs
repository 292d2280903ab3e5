/*
 * Checks whether a file is present and reads its size. A blank path is treated the same as a
 * missing file, so size lookup never builds a FileInfo for it.
 */
using System.IO;

namespace Product.Infrastructure.Utils
{
    /// <summary>
    /// 文件工具
    /// </summary>
    public static class FileUtil
    {
        /// <summary>
        /// 文件不存在（路径为空也视为不存在）
        /// </summary>
        public static bool NotExists(string filePath)
        {
            // The blank check runs first, so File.Exists never sees null or whitespace.
            return string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath);
        }

        /// <summary>
        /// 文件大小（字节），文件不存在时为0
        /// </summary>
        public static long GetFileSize(string filePath)
        {
            if (NotExists(filePath))
            {
                return 0;
            }
            return new FileInfo(filePath).Length;
        }
    }
}

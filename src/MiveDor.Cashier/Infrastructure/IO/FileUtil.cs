/*
 * Builds paths under the per-user local application data folder or the program folder. Wraps file
 * reads, writes, deletes and size checks so that a missing file yields null, zero or no action
 * instead of an exception. Both path builders share one Combine step that normalises slashes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace MiveDor.Cashier.Infrastructure.IO
{
    /// <summary>
    /// 文件与路径工具
    /// </summary>
    public static class FileUtil
    {
        /// <summary>
        /// 程序数据根目录：本地应用数据目录下的MiveDor
        /// </summary>
        public static string AppDataRoot =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MiveDor");

        /// <summary>
        /// 程序数据目录下的路径，如GetAppDataPath("data/db/pos.db")
        /// </summary>
        public static string GetAppDataPath(params string[] paths)
        {
            return Combine(AppDataRoot, paths);
        }

        /// <summary>
        /// 程序所在目录下的路径，如GetAppAbsolutePath("logs", "/printorder")
        /// </summary>
        public static string GetAppAbsolutePath(params string[] paths)
        {
            return Combine(AppDomain.CurrentDomain.BaseDirectory, paths);
        }

        /// <summary>
        /// Drops null or empty parts and turns both slash kinds into the platform separator. It
        /// then trims separators from each part's ends, because Path.Combine discards everything
        /// before a part that starts with a separator. Example: base, "logs", "/printorder" gives
        /// base\logs\printorder instead of \printorder.
        /// </summary>
        private static string Combine(string root, string[] paths)
        {
            var parts = new[] { root }
                .Concat((paths ?? new string[0])
                    .Where(p => !string.IsNullOrEmpty(p))
                    .Select(p => p.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar)
                        .Trim(Path.DirectorySeparatorChar)))
                .ToArray();
            return Path.Combine(parts);
        }

        /// <summary>
        /// 文件是否不存在
        /// </summary>
        public static bool NotExists(string path)
        {
            // Only files count: a null or empty path, or a directory path, is reported as not
            // existing.
            return string.IsNullOrEmpty(path) || !File.Exists(path);
        }

        /// <summary>
        /// 目录不存在时创建
        /// </summary>
        public static void EnsureDirectory(string dir)
        {
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }

        /// <summary>
        /// 写入文本（UTF-8），目录不存在时创建
        /// </summary>
        public static void SaveText(string path, string text)
        {
            // GetDirectoryName of a bare file name is empty, so no folder is created and the file
            // lands in the current directory.
            EnsureDirectory(Path.GetDirectoryName(path));
            // Encoding.UTF8 writes a byte-order mark; null text writes an empty file.
            File.WriteAllText(path, text ?? string.Empty, Encoding.UTF8);
        }

        /// <summary>
        /// 读取文本（UTF-8），文件不存在时返回null
        /// </summary>
        public static string ReadText(string path)
        {
            return NotExists(path) ? null : File.ReadAllText(path, Encoding.UTF8);
        }

        /// <summary>
        /// 读取文件内容，文件不存在时返回null
        /// </summary>
        public static byte[] ReadFileBytes(string path)
        {
            return NotExists(path) ? null : File.ReadAllBytes(path);
        }

        /// <summary>
        /// 删除文件，文件不存在时不处理
        /// </summary>
        public static void DeleteFile(string path)
        {
            if (!NotExists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// 文件大小（字节），文件不存在时为0
        /// </summary>
        public static long GetFileSize(string path)
        {
            // A missing file and an empty file both give 0.
            return NotExists(path) ? 0 : new FileInfo(path).Length;
        }

        /// <summary>
        /// 文件扩展名（小写，不含点），如"a.BMP"为"bmp"
        /// </summary>
        public static string GetFileExtension(string path)
        {
            // A path without an extension gives an empty string.
            return string.IsNullOrEmpty(path) ? string.Empty : Path.GetExtension(path).TrimStart('.').ToLowerInvariant();
        }

        /// <summary>
        /// 按当前时间生成文件名，如GenerateTimeBasedFileName(".txt", dir)为dir/20240102030405123.txt
        /// </summary>
        public static string GenerateTimeBasedFileName(string extension, string dir)
        {
            // Uses local time to the millisecond; extension is appended as given, so it must
            // include its dot.
            var name = DateTime.Now.ToString("yyyyMMddHHmmssfff") + extension;
            return string.IsNullOrEmpty(dir) ? name : Path.Combine(dir, name);
        }
    }
}

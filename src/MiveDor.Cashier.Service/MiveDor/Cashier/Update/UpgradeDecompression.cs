/*
 * Unpacks a downloaded upgrade archive into the application's base directory. With the UPDATE
 * target, it writes only entries whose path contains "MiveDor.Cashier.Update". ReaderFactory
 * detects the archive format from the stream and reads entries forward one at a time. Each kept
 * entry is written with its folder path and overwrites any existing file. The result is true only
 * when at least one entry was written, and false for a missing file, an archive with no matching
 * entries, or any error. A separate static helper zips every file under a folder.
 */
using NLog;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using SharpCompress.Archives.Rar;
using SharpCompress.Archives.Tar;
using SharpCompress.Archives.Zip;
using SharpCompress.Common;
using SharpCompress.Readers;
using SharpCompress.Writers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace MiveDor.Cashier.Update
{
    /// <summary>
    /// 解压下载的数据包
    /// </summary>
    public class UpgradeDecompression
    {
        /// <summary>
        /// 敏感词
        /// </summary>
        private const string TargetUpdate = "UPDATE";

        /// <summary>
        /// 日志静态对象
        /// </summary>
        static Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 解压更新包文件
        /// </summary>
        /// <param name="archieveFile">压缩文件完整路径</param>
        /// <returns></returns>
        public bool DecompressUpdate(string archieveFile)
        {
            // Extracts next to the running program, so the files it writes replace those already
            // in the application folder.
            return DecompressionAllFormatFile(TargetUpdate, archieveFile, AppDomain.CurrentDomain.BaseDirectory);
        }

        /// <summary>
        /// 解压指定格式文件
        /// </summary>
        /// <param name="archieveFile">压缩的文件</param>
        /// <param name="destinitionPath">解压路径</param>
        private bool DecompressionAllFormatFile(string target, string archieveFile, string destinitionPath)
        {
            // A missing archive is logged and returns false without throwing.
            if (!File.Exists(archieveFile))
            {
                _logger.Error($"升级文件[{archieveFile}]不存在");
                return false;
            }
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            var result = false;
            // 解压该文件
            try
            {
                int entryCount = 0;
                using (Stream stream = File.OpenRead(archieveFile))
                {
                    if (!Directory.Exists(destinitionPath))
                    {
                        Directory.CreateDirectory(destinitionPath);
                    }
                    // ExtractFullPath recreates each entry's folders under the destination, and
                    // Overwrite replaces files already there.
                    var options = new ExtractionOptions
                    {
                        ExtractFullPath = true,
                        Overwrite = true,
                    };
                    // A forward-only reader, so each entry must be handled in the order it comes.
                    var reader = ReaderFactory.Open(stream);
                    while (reader.MoveToNextEntry())
                    {
                        //升级的包
                        if (!reader.Entry.IsDirectory)
                        {
                            string key = reader.Entry.Key;
                            // The filter is on only for the UPDATE target. For example,
                            // "bin/MiveDor.Cashier.Update.exe" is written, while "readme.txt" is
                            // skipped and logged.
                            if (target == TargetUpdate && !IsUpdateFile(key))
                            {
                                _logger.Debug($"正在升级{target}程序，忽略非【升级程序】文件：{key}");
                                continue;
                            }
                            // Set before writing. If the write throws, the catch still returns
                            // false.
                            result = true;
                            reader.WriteEntryToDirectory(destinitionPath, options);
                            _logger.Info($"解压文件：{key}");
                            entryCount++;
                        }
                    }
                }

                // Folder entries and skipped files are not counted, so entryCount is the number of
                // files written.
                if (result)
                {
                    //更新成功
                    _logger.Info($"升级程序更新成功，升级包：{archieveFile}，提取文件数：{entryCount}，耗时：{stopwatch.ElapsedMilliseconds}ms");
                }
                else
                {
                    _logger.Info($"本次不包含升级程序更新");
                }
                return result;
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "解压升级包出错");
                return false;
            }
        }

        /// <summary>
        /// 是否是升级文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static bool IsUpdateFile(string fileName)
        {
            // A case-sensitive substring test anywhere in the entry key, folder names included.
            return fileName.Contains("MiveDor.Cashier.Update");
        }

        /// <summary>
        /// 压缩指定的文件或文件夹
        /// </summary>
        /// <param name="filePath">要操作的文件或文件夹路径</param>
        /// <param name="zipPath">压缩后的文件保存的路径</param>
        /// <param name="filterExtenList">过滤的扩展名</param>
        public static void CompressionFile(string filePath, string zipPath, List<string> filterExtenList = null)
        {
            try
            {
                // filePath is treated as a folder; its files are collected recursively.
                var directoryInfo = new DirectoryInfo(filePath);
                using (FileStream stream = File.Create(zipPath))
                {
                    // Deflate compression with UTF-8 entry names, so non-ASCII file names keep
                    // their characters.
                    var writerOptions = new WriterOptions(CompressionType.Deflate)
                    {
                        ArchiveEncoding = new ArchiveEncoding() { Default = Encoding.UTF8 }
                    };
                    using (var writer = WriterFactory.Open(stream, ArchiveType.Zip, writerOptions))
                    {
                        // Entry names are relative to the folder. For example, root C:\a and file
                        // C:\a\sub\x.dll give the entry "sub\x.dll".
                        foreach (var fileInfo in directoryInfo.GetFiles("*", SearchOption.AllDirectories))
                            writer.Write(Path.GetRelativePath(directoryInfo.FullName, fileInfo.FullName), fileInfo.FullName);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }



    }
}

/*
 * Base for decompressors, with a shared static routine for any archive format that SharpCompress's
 * ReaderFactory recognises. Entries are read in order. Each target path is resolved under the
 * destination folder, or rejected with an IOException if it would land outside it. Folders are
 * then created and files written, overwriting existing ones. Any exception, including that
 * rejection, stops extraction and comes back as false with the exception text, and entries already
 * written stay on disk.
 */
using SharpCompress.Common;
using SharpCompress.Readers;
using System;
using System.IO;

namespace MiveDor.Cashier.Service.LocalService
{
    /// <summary>
    /// 解压缩文件抽象类
    /// </summary>
    public abstract class BaseDecompressionFile
    {
        private static readonly ExtractionOptions ExtractionOptions = new ExtractionOptions()
        {
            Overwrite = true,
        };

        /// <summary>
        /// 解压缩
        /// </summary>
        /// <param name="sourcePath">源文件路径</param>
        /// <param name="destinitionPath">解压路径</param>
        /// <returns></returns>
        public abstract Tuple<bool, string> Decompression(string sourcePath, string destinitionPath);

        public static Tuple<bool, string> DecompressionAllFormatFile(string sourcePath, string destinitionPath)
        {
            try
            {
                using (Stream stream = File.OpenRead(sourcePath))
                {
                    if (!Directory.Exists(destinitionPath))
                    {
                        Directory.CreateDirectory(destinitionPath);
                    }

                    // The base path ends in exactly one separator, so the prefix test in
                    // GetEntryFullPath cannot accept a sibling folder such as "out2" for "out".
                    string baseFullPath = Path.GetFullPath(destinitionPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

                    IReader reader = ReaderFactory.Open(stream);
                    while (reader.MoveToNextEntry())
                    {
                        string destFullPath = GetEntryFullPath(baseFullPath, reader.Entry.Key);
                        if (reader.Entry.IsDirectory)
                        {
                            CreateDirectoryIfNotExists(destFullPath);
                        }
                        else
                        {
                            // The parent folder is created first because an archive may list a
                            // file before, or without, its folder entry.
                            CreateDirectoryIfNotExists(Path.GetDirectoryName(destFullPath));
                            reader.WriteEntryToFile(destFullPath, ExtractionOptions);
                        }
                    }
                }

                return Tuple.Create<bool, string>(true, "");
            }
            catch (Exception ex)
            {
                return Tuple.Create<bool, string>(false, ex.ToString());
            }
        }

        private static string GetEntryFullPath(string baseFullPath, string entryKey)
        {
            // GetFullPath resolves ".." segments, so an entry like "../x.txt" ends up outside the
            // base and fails the case-insensitive prefix test. The separator added to the
            // candidate lets an entry naming the base folder itself pass.
            string fullPath = Path.GetFullPath(Path.Combine(baseFullPath, entryKey));
            string comparePath = fullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!comparePath.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("解压文件路径超出目标文件夹: " + entryKey);
            }

            return fullPath;
        }

        private static void CreateDirectoryIfNotExists(string fileOrDir)
        {
            if (!Directory.Exists(fileOrDir))
            {
                Directory.CreateDirectory(fileOrDir);
            }
        }
    }
}

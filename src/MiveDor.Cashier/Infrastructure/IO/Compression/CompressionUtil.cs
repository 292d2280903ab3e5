/*
 * Compresses text to Base64 gzip, and extracts multi-format archives into a folder through
 * SharpCompress.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using SharpCompress.Archives;
using SharpCompress.Common;

namespace MiveDor.Cashier.Infrastructure.IO.Compression
{
    /// <summary>
    /// 压缩与解压
    /// </summary>
    public static class CompressionUtil
    {
        /// <summary>
        /// gzip压缩文本，结果为Base64字符串
        /// </summary>
        public static string GzipCompress(string text, Encoding encoding)
        {
            // Null text is treated as empty, giving a valid gzip of zero bytes.
            var bytes = encoding.GetBytes(text ?? string.Empty);
            using (var output = new MemoryStream())
            {
                // The gzip stream is disposed before ToArray so its trailer is written; reading
                // the buffer inside this block would return truncated data.
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        /// <summary>
        /// 解压压缩包（zip、rar、7z等）到目录，已有文件覆盖
        /// </summary>
        public static void Decompress(string archivePath, string folderPath)
        {
            // Creates the target folder, including parents; an existing folder is left as is.
            Directory.CreateDirectory(folderPath);
            using (var archive = ArchiveFactory.Open(archivePath))
            {
                foreach (var entry in archive.Entries)
                {
                    // Directory entries are skipped because ExtractFullPath recreates each file's
                    // folders from its entry path.
                    if (!entry.IsDirectory)
                    {
                        entry.WriteToDirectory(folderPath, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });
                    }
                }
            }
        }
    }
}

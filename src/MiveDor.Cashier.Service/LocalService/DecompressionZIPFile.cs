/*
 * Decompresses a single GZip-compressed file into one output file, with the whole content held in
 * memory. The original size is read from the last four bytes to size the buffer. Results come back
 * as a bool and message tuple, and every stream opened is closed in finally.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace MiveDor.Cashier.Service.LocalService
{
    public class DecompressionZIPFile : BaseDecompressionFile
    {
        /// <summary>
        /// 解压缩sourcePath源文件到destinitionPath路径，得到destinitionPath下的解压文件
        /// </summary>
        /// <param name="sourcePath">压缩文件路径</param>
        /// <param name="destinitionPath">解压后的文件存放路径</param>
        public override Tuple<bool, string> Decompression(string sourcePath, string destinitionPath)
        {
            if (!File.Exists(sourcePath))
            {
                return Tuple.Create<bool, string>(false, "源文件已损坏或不存在");
            }

            FileStream streamOrginal = null;
            FileStream streamDestination = null;
            GZipStream streamUnCompression = null;
            byte[] sizeData = null;

            try
            {
                streamOrginal = new FileStream(sourcePath, FileMode.Open);
                // leaveOpen is true, so closing the GZipStream does not dispose streamOrginal;
                // both are closed separately in finally.
                streamUnCompression = new GZipStream(streamOrginal, CompressionMode.Decompress, true);
                // 原数据大小为压缩数据存储前32位
                sizeData = new byte[4];

                // The GZip trailer stores the uncompressed length modulo 2^32 in its final four
                // bytes. The position is then reset to 0 so decompression starts at the header.
                int fileLen = (int)streamOrginal.Length - 4;
                streamOrginal.Position = fileLen;
                streamOrginal.Read(sizeData, 0, 4);
                streamOrginal.Position = 0;

                int size = BitConverter.ToInt32(sizeData, 0) + 100;
                byte[] buffer = new byte[size];
                int offset = 0;
                int lenTotal = 0;
                while (true)
                {
                    // Reads up to 100 bytes at a time. The extra 100 bytes in the buffer leave
                    // room for the last request; a 250-byte original gets a 350-byte buffer.
                    var len = streamUnCompression.Read(buffer, offset, 100);
                    if (len == 0)
                    {
                        break;
                    }

                    offset = offset + len;
                    lenTotal = lenTotal + len;
                }

                streamDestination = new FileStream(destinitionPath, FileMode.Create);
                streamDestination.Write(buffer, 0, lenTotal);
                streamDestination.Flush();

                return Tuple.Create<bool, string>(true, "");
            }
            catch (Exception ex)
            {
                return Tuple.Create<bool, string>(false, ex.ToString());
            }
            finally
            {
                // 释放资源
                if (streamOrginal != null)
                {
                    streamOrginal.Close();
                }

                if (streamUnCompression != null)
                {
                    streamUnCompression.Close();
                }

                if (streamDestination != null)
                {
                    streamDestination.Close();
                }
            }
        }
    }
}

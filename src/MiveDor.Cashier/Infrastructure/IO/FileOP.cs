/*
 * Writes lines to a text file in GBK encoding.
 */
using System.Collections.Generic;
using System.IO;
using MiveDor.Cashier.Infrastructure.Text;

namespace MiveDor.Cashier.Infrastructure.IO
{
    /// <summary>
    /// 文本文件读写
    /// </summary>
    public static class FileOP
    {
        /// <summary>
        /// 按GBK编码写文本文件，每项一行，已有文件被覆盖
        /// </summary>
        public static void WriteLineGBK(string fileName, List<string> lines)
        {
            // Creates the file or replaces its content; each list item becomes one line ending
            // with a newline.
            File.WriteAllLines(fileName, lines, CharsetUtil.GBK);
        }
    }
}

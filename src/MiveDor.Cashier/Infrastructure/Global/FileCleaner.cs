/*
 * Deletes files in the top level of a folder whose creation time falls before a day-aligned
 * cutoff, and reports how many files matched.
 */
using System;
using System.IO;


namespace MiveDor.Cashier.Infrastructure.Global
{
    public static class FileCleaner
    {

        /// <summary>
        /// 清除目录下的文件
        /// </summary>
        /// <param name="folderPath">文件目录</param>
        /// <param name="keepDays">保留天数 超过几天的文件会被清除，传入0时则清除当前时间之前的所有文件</param>
        /// <returns>被清除的文件数</returns>
        public static int CleanTopFiles(string folderPath, int keepDays)
        {
            // A negative keepDays deletes nothing and returns 0.
            if (keepDays < 0)
            {
                return 0;
            }

            var dir = new DirectoryInfo(folderPath);
            if (!dir.Exists)
            {
                return 0;
            }

            //计算时间临界点
            DateTime expiredDate = DateTime.Now.Date.AddDays(-keepDays);
            //遍历文件
            int n = 0;
            // The cutoff is local midnight today minus keepDays. With keepDays 2, only files
            // created before midnight two days ago qualify; with 0, files created before today's
            // midnight qualify. Subfolders are not searched.
            foreach (FileInfo file in dir.GetFiles("*", SearchOption.TopDirectoryOnly))
            {
                if (file.CreationTime < expiredDate)
                {
                    try
                    {
                        file.Delete();
                    }
                    catch { }

                    // The count rises for every file past the cutoff, including one whose Delete
                    // threw and was swallowed.
                    n++;
                }
            }
            return n;
        }
    }
}

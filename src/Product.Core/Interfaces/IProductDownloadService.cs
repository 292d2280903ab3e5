/*
 * Contract for product data downloads. It builds a download URL from a type, a file name and
 * versions, reads the current version per table, clears all data, initialises, and downloads a URL
 * to a file path.
 */
using System.Threading.Tasks;
using Product.Infrastructure.Enums;

namespace Product.Core.Interfaces
{
    public interface IProductDownloadService
    {
        string GetDownUrl(DownLoadType downLoadType, string fileName, string currVersion = "", string latestVersion = "");

        /// <summary>
        /// 根据类型获取不同的版本信息
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        long GetCurrentVersion(string tableName);

        void DeleteAllData();
        Task InitAsync();
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="filePath"></param>
        Task<bool> Download(string url, string filePath);
    }
}

/*
 * Downloads product images into an Images folder under the application base directory, creating
 * that folder when the service is constructed. A single image is stored under a local name built
 * from an MD5 hash of its URL followed by the URL's own file name. The bulk method instead takes a
 * source-to-destination map and starts one FileDownloader task per entry. All transfers are
 * delegated to FileDownloader.
 */
using NLog;
using Product.Core.Interfaces;
using Product.Data;
using Product.Data.Helper;
using Product.Infrastructure.Extensions;
using Product.Infrastructure.Security;
using Product.Model;
using Product.Model.Product;
using Product.Model.Response;
using Product.Service.Http;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Common.Share;

namespace Product.Service
{
    public class ProductDownloadImageService : IProductDownloadImageService
    {
        private readonly FileDownloader _fileDownloader;
        private readonly DBHelper _db;
        private readonly ILogger _logger;
        private readonly HttpRequest _httpRequest;
        /// <summary>
        /// Resolved against the application base directory, not the working directory.
        /// </summary>
        private readonly string DownLoadPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images");


        public ProductDownloadImageService(ILogger logger, DBHelper db, FileDownloader fileDownloader, HttpRequest httpRequest)
        {
            _db = db;
            _logger = logger;
            _fileDownloader = fileDownloader;
            _httpRequest = httpRequest;

            //创建商品图片保存路径
            if (!Directory.Exists(DownLoadPath))
            {
                Directory.CreateDirectory(DownLoadPath);
            }
        }

        /// <summary>
        /// 下载商品图片到本地
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="originUrl"></param>
        /// <returns></returns>
        public async Task<string> ConvertorImage(string productId, string originUrl)
        {
             // The local file name comes only from the URL, so downloading the same URL again
             // targets the same file.
             await _fileDownloader.DownloadFileAsync(originUrl, GetLocalPath(originUrl));
            return null;

        }

        /// <summary>
        /// 网路图片下载
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        public void DownloadImage(Dictionary<string, string> dic)
        {
            List<Task<string>> taskList = new List<Task<string>>(); 
            foreach (var item in dic)
            {
                // Each key is a source URL and each value is its destination path, in the same
                // argument order that ConvertorImage uses.
                taskList.Add(_fileDownloader.DownloadFileAsync(item.Key, item.Value));
            }
        }

   

        private string GetLocalPath(string url)
        {
            // The last path segment, without query or fragment, is prefixed with a hash of the whole
            // URL so that different URLs map to different local files.
            string fileName = HashUrl(url) + "_" + Path.GetFileName(url.Split('?', '#')[0]);
            var localPath = Path.Combine(DownLoadPath, fileName);
            // Recreates the folder if it was removed after the constructor ran.
            if (!Directory.Exists(Path.GetDirectoryName(localPath)))
                Directory.CreateDirectory(Path.GetDirectoryName(localPath));

            return localPath;
        }

        private static string HashUrl(string url)
        {
            using (var md5 = MD5.Create())
            {
                // BitConverter produces upper-case hex pairs separated by dashes. Removing the
                // dashes leaves 32 upper-case hex characters.
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(url))).Replace("-", "");
            }
        }
    }

}

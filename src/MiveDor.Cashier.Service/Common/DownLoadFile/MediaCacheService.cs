/*
 * Maps a remote media URL to a local file under the application folder and returns either that
 * file or the remote URL. The file is named by the MD5 of the URL plus its extension. The public
 * entry points differ only in the two switches they pass to GetCacheOrRemoteCore: download in the
 * background or wait, and hand back the local path even before the file exists. An existing local
 * file short-circuits every call. Files go to cache\media unless a folder such as oem is given.
 */
using System.IO;
using NLog;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.Security;

namespace MiveDor.Cashier.Service.Common.DownLoadFile
{
    public class MediaCacheService : Singleton<MediaCacheService>
    {
        public const string CachePath = @"cache\media";
        public const string OemCachePath = @"oem";

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// On a cache miss, this returns the remote URL and starts a background download, so later
        /// calls can find the local file.
        /// </summary>
        public string GetCacheOrRemote(string remoteUrl, string path="")
        {
            return GetCacheOrRemoteCore(remoteUrl, forceCache: false, async: true, path);
        }

        /// <summary>
        /// On a miss, this downloads synchronously and then returns the local path.
        /// </summary>
        public string GetCacheWaiting(string remoteUrl, string path = "")
        {
            return GetCacheOrRemoteCore(remoteUrl, forceCache: true, async: false, path);
        }

        public string GetCacheOrRemoteOem(string remoteUrl) => GetCacheOrRemote(remoteUrl, OemCachePath);

        /// <summary>
        /// 获取文件下载后的绝对路径，如果本地不存在，下载并保存
        /// </summary>
        /// <param name="remoteUrl"></param>
        /// <returns></returns>
        public string GetCacheUrl(string remoteUrl, string path="")
        {
            return GetCacheOrRemoteCore(remoteUrl, forceCache: false, async: false, path);
        }

        /// <summary>
        /// Returns the local path at once, even if the background download has not produced the
        /// file yet.
        /// </summary>
        public string GetCache(string remoteUrl)
        {
            return GetCacheOrRemoteCore(remoteUrl, forceCache: true, async: true, "");
        }

        /// <summary>
        /// 获取文件本地缓存，如果本地还没缓存，根据forceCache判断是否需要使用远程的地址
        /// </summary>
        /// <param name="remoteUrl"></param>
        /// <param name="forceCache">强制使用缓存，如果远程下载未完成，返回空</param>
        /// <returns></returns>
        private string GetCacheOrRemoteCore(string remoteUrl, bool forceCache, bool async, string path="")
        {
            if (remoteUrl.IsNullOrEmpty())
            {
                return "";
            }

            var localUrl = MapCacheUri(remoteUrl, path);

            if (File.Exists(localUrl))
            {
                if (_logger.IsTraceEnabled)
                {
                    _logger.Trace(remoteUrl + "已存在缓存文件" + localUrl + "，使用缓存访问");
                }

                return localUrl;
            }

            // The extension check is passed on to HttpRequestUtil as the image flag.
            var isImage = IsImage(localUrl);

            if (async)
            {
                HttpRequestUtil.DownloadFileAsync(remoteUrl, localUrl, isImage);

                if (forceCache)
                {
                    return localUrl;
                }

                return remoteUrl;
            }

            HttpRequestUtil.DownloadFile(remoteUrl, localUrl, isImage);

            return localUrl;
        }

        private bool IsImage(string fileName)
        {
            string ext = Path.GetExtension(fileName).TrimStart('.').ToLower();

            return ext == "jpg" || ext == "jpeg" || ext == "webp" || ext == "bmp" || ext == "png";
        }

        private string MapCacheUri(string remoteUrl, string path="")
        {
            if (remoteUrl.IsNullOrEmpty())
            {
                return "";
            }

            // Hashing the URL gives a flat file name, and the same URL and folder always map to
            // the same file.
            var localPath = Md5Util.Md5(remoteUrl, false);

            // 获取文件扩展名，避免因为localPath转换了路径大小写后扩展名丢失
            var ext = Path.GetExtension(UrlHelper.GetFileName(remoteUrl));

            if (ext.IsNotNullAndEmpty())
            {
                localPath += ext;
            }

            var pathCache = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, CachePath);

            // A non-empty path replaces cache\media, relative to the application base directory.
            if (!string.IsNullOrEmpty(path))
            {
                pathCache = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, path);
            }

            // 如果缓存文件夹尚未创建，先创建缓存文件夹
            if (!Directory.Exists(pathCache))
            {
                Directory.CreateDirectory(pathCache);
            }

            return Path.Combine(pathCache, localPath);
        }
    }
}

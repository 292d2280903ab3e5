/*
 * Maps a remote media URL to a local cache file. Each entry point chooses between downloading in
 * the background or waiting for the download, and between returning the local path or the remote
 * URL. All public methods go through GetCacheOrRemoteCore, which uses MapCacheUri to name the file
 * and HttpRequestUtil to fetch it. A cache file that already exists is returned at once in every
 * mode, and an empty URL gives an empty string. The single shared instance comes from Singleton's
 * Instance.
 */
using System;
using System.IO;
using System.Net.Http;
using NLog;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.Security;

namespace MiveDor.Cashier.Infrastructure.Cache
{
    /// <summary>
    /// 多媒体缓存
    /// </summary>
    public class MediaCacheService : Singleton<MediaCacheService>
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 多媒体缓存，相对路径
        /// </summary>
        public const string CachePath = @"cache\media";

        /// <summary>
        /// OEM特有的缓存
        /// </summary>
        public const string OemCachePath = "oem";

        /// <summary>
        /// 获取调用参数Uri对应的缓存Uri，如果没有则使用远程Uri访问
        /// </summary>
        /// <param name="remoteUrl"></param>
        /// <returns></returns>
        public string GetCacheOrRemote(string remoteUrl, string path = "")
        {
            // Downloads in the background and returns the remote URL for now; once the download
            // has written the file, later calls return the cached copy.
            return GetCacheOrRemoteCore(remoteUrl, false, true, path);
        }

        public string GetCacheWaiting(string remoteUrl, string path = "")
        {
            // Waits for the download and returns the cache path; forceCache has no effect here
            // because async is false.
            return GetCacheOrRemoteCore(remoteUrl, true, false, path);
        }

        public string GetCacheOrRemoteOem(string remoteUrl)
        {
            // The oem folder sits directly under the application base directory, not under
            // cache\media.
            return GetCacheOrRemote(remoteUrl, OemCachePath);
        }

        /// <summary>
        /// 获取调用参数Uri对应的缓存Uri，如果没有则异步下载远程Uri文件，并返回缓存Uri
        /// 为安全考虑使用相对路径
        /// </summary>
        /// <param name="remoteUrl"></param>
        /// <returns></returns>
        public string GetCache(string remoteUrl)
        {
            // Returns the cache path right away, even though the background download may not have
            // created the file yet.
            return GetCacheOrRemoteCore(remoteUrl, true, true);
        }

        /// <summary>
        /// 获取缓存地址
        /// </summary>
        /// <param name="remoteUrl"></param>
        /// <param name="forceCache">异步下载时，如果为true则返回缓存地址；如果为false则立即返回原始的远程地址</param>
        /// <returns></returns>
        private string GetCacheOrRemoteCore(string remoteUrl, bool forceCache, bool async, string path = "")
        {
            if (remoteUrl.IsNullOrEmpty())
            {
                return "";
            }

            var cacheFile = MapCacheUri(remoteUrl, path);
            if (File.Exists(cacheFile))
            {
                if (_logger.IsTraceEnabled)
                {
                    _logger.Trace(remoteUrl + "已存在缓存文件" + cacheFile + "，使用缓存访问");
                }
                return cacheFile;
            }

            // The image flag comes from the cache file's extension, which MapCacheUri copies from
            // the remote URL.
            var isImage = IsImage(cacheFile);

            if (async)
            {
                HttpRequestUtil.DownloadFileAsync(remoteUrl, cacheFile, isImage);
                if (forceCache)
                {
                    return cacheFile;
                }
                else
                    return remoteUrl;
            }

            HttpRequestUtil.DownloadFile(remoteUrl, cacheFile, isImage);
            return cacheFile;
        }

        private bool IsImage(string fileName)
        {
            var extName = Path.GetExtension(fileName).TrimStart('.').ToLower();
            return extName == "jpg" || extName == "jpeg" || extName == "webp" || extName == "bmp" || extName == "png";
        }

        private string MapCacheUri(string remoteUrl, string path = "")
        {
            if (remoteUrl.IsNullOrEmpty())
            {
                return "";
            }

            var name = Md5Util.Md5(remoteUrl, false);
            // The file name is the MD5 of the full URL plus the extension of the URL's file name,
            // so URLs that differ only in their query still map to separate files.
            var extName = Path.GetExtension(UrlHelper.GetFileName(remoteUrl));

            //md5缓存的时候不带扩展名了，如果远程返回的是文本，工具中读不出来
            if (extName.IsNotNullAndEmpty())
            {
                name += extName;
            }

            var cachePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CachePath);

            if (!string.IsNullOrEmpty(path))
            {
                // A non-empty path replaces cache\media entirely and is resolved against the base
                // directory.
                cachePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
            }


            // The folder is created here, so even a lookup that finds no file leaves the directory
            // in place.
            if (!Directory.Exists(cachePath))
            {
                Directory.CreateDirectory(cachePath);
            }
            return Path.Combine(cachePath, name);
        }
    }
}

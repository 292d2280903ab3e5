/*
 * Starts an asynchronous download of a file to a local path after deleting any file already there,
 * and reports progress and completion only through the optional handlers. The method returns as
 * soon as the download has started, so callers learn of success or failure from the completion
 * handler.
 */
using MiveDor.Cashier.Common.Util;
using System;
using System.ComponentModel;
using System.Net;

namespace MiveDor.Cashier.Service.Http
{
    /// <summary>
    /// 文件下载Helper
    /// </summary>
    public class FileDownloadHelper
    {
        /// <summary>
        /// 文件下载到本地
        /// </summary>
        /// <param name="fileUrl">文件url</param>
        /// <param name="filePath">本地路径（原有的话先删除再下载）</param>
        /// <param name="downProgressEvent">文件下载进度事件</param>
        /// <param name="downCompletedEvent">文件下载完成事件</param>
        public static void FileDownloadToLocal(string fileUrl, string filePath,DownloadProgressChangedEventHandler downProgressEvent = null, AsyncCompletedEventHandler downCompletedEvent = null)
        {
            if (string.IsNullOrEmpty(fileUrl) || string.IsNullOrEmpty(filePath))
            {
                // An empty URL or path is ignored silently, and no handler is raised.
                return;
            }
            //删除原有文件
            FileHelper.DeleteFile(filePath);
            //异步下载
            WebClient webClient = new WebClient();
            //下载进度
            if (downProgressEvent != null)
            {
                webClient.DownloadProgressChanged += downProgressEvent;
            }
            //下载完成
            if (downCompletedEvent != null)
            {
                webClient.DownloadFileCompleted += downCompletedEvent;
            }
            // Handlers are attached before the download starts so that no early event is missed. A
            // malformed URL throws here from the Uri constructor.
            webClient.DownloadFileAsync(new Uri(fileUrl), filePath);
        }
    }
}

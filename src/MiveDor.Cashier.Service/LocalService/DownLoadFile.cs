/*
 * Abstract download base with helpers to create and delete a working folder, plus an HTTP
 * implementation that streams a URL to a local file. HttpDownLoadFile returns false at once when
 * the global online flag is off and lets UrlHelper adjust the request. It then copies the response
 * 1 KB at a time, reporting the running percentage through DownProgress after each chunk. Outcomes
 * come back as a bool and message tuple, not as exceptions.
 */
using MiveDor.Cashier.Common.Share;
using System;
using System.IO;
using System.Net;

namespace MiveDor.Cashier.Service.LocalService
{
    /// <summary>
    /// 下载文件抽象类
    /// </summary>
    public abstract class BaseDownloadFile
    {
        public abstract Tuple<bool, string> DownLoadFile(string url, string path);

        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="directory">文件夹路径</param>
        public void CreatTempFolder(string directory)
        {
            // 如果文件夹不存在就创建
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        /// <summary>
        /// 删除文件夹
        /// </summary>
        /// <param name="directory">文件夹路径</param>
        public void DeleteTempFolder(string directory)
        {
            if (Directory.Exists(directory))
            {
                // Deletes recursively, including every file and subfolder inside.
                Directory.Delete(directory, true);
            }
        }
    }

    /// <summary>
    /// HTTP下载类
    /// </summary>
    public class HttpDownLoadFile : BaseDownloadFile
    {
        #region 字段

        /// <summary>
        /// Optional callback that receives text such as "42.50%".
        /// </summary>
        public Action<string> DownProgress;
        #endregion

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url">下载链接</param>
        /// <param name="saveFileName">保存全路径带文件名带后缀</param>
        public override Tuple<bool, string> DownLoadFile(string url, string saveFileName)
        {
            if (!MiveDor.Cashier.Common.Global.GlobalData.Instance.IsOnline)
            {
                // When offline, no request is made and the result is false with an empty message.
                return Tuple.Create<bool, string>(false, "");
            }

            Stream stream = null;
            Stream httpStream = null;
            try
            {
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;

                String urlPaload = url;
                // SetRequestUrl receives the request by ref and can replace it; its return value
                // overwrites url.
                url = UrlHelper.SetRequestUrl(ref request, url);

                // The timeout is in milliseconds, i.e. 60 seconds.
                request.Timeout = 60000;

                // 实例化FileStream对象，文件以创建的模式打开
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                httpStream = response.GetResponseStream();
                stream = new FileStream(saveFileName, FileMode.Create);

                // Progress is the bytes read so far over the response's ContentLength, so 512 of
                // 2048 bytes reports "25.00%".
                long totalDownloadedByte = response.ContentLength;
                // 存储远程流的数据
                byte[] by = new byte[1024];
                // 读取远程流
                int osize = httpStream.Read(by, 0, by.Length);
                long idownloadtemp = osize;
                while (osize > 0)
                {
                    // 将读取到的远程流写入到本地文件中
                    stream.Write(by, 0, osize);
                    //完成百分比
                    double progress = Math.Round((double)idownloadtemp / totalDownloadedByte * 100, 2);
                    DownProgress?.Invoke(string.Format(@"{0:f2}%", progress));

                    // 再次读取
                    osize = httpStream.Read(by, 0, by.Length);
                    idownloadtemp = idownloadtemp + osize;
                }

                stream.Close();
                httpStream.Close();

                return Tuple.Create<bool, string>(true, "");
            }
            catch (WebException ex)
            {
                if (stream != null)
                {
                    stream.Close();
                    httpStream.Close();
                    httpStream = null;
                    stream = null;
                }

                return Tuple.Create<bool, string>(false, ex.ToString());
            }
            catch (Exception ex)
            {
                if (stream != null)
                {
                    stream.Close();
                    httpStream.Close();
                    httpStream = null;
                    stream = null;
                }

                return Tuple.Create<bool, string>(false, ex.ToString());
            }
        }
    }
}

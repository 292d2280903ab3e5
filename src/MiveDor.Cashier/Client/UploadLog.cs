/*
 * Collects recent log files from three directories, copies them into a temporary folder, zips them
 * into an archive named after the POS number or app version, uploads it through OssHelper and
 * reports the link or a failure through the given notice interface. Upload checks the directories
 * and gathers file paths on the caller's thread, then hands copying, zipping and uploading to a
 * background task. The _Busy flag turns away a new request until an early exit or that task's
 * finally block clears it.
 */
using MiveDor.Cashier.Common.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Infrastructure.IO;

using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Config;

using MiveDor.Cashier.Infrastructure.Logging;

namespace MiveDor.Cashier.Client
{
    public class UploadLog : LogBase
    {
        /// <summary>
        /// Print plug-in log directory under the working directory; only files written in the last
        /// three days are taken.
        /// </summary>
        private string _Plugnslaydir = Path.Combine(Directory.GetCurrentDirectory(), "plnp29sfd3v"); // Plug & Play 数据存储目录

        /// <summary>
        /// NLog directory; every .log file in it and its subfolders is taken, with no age filter.
        /// </summary>
        private string _appDataPath = FileUtil.GetAppDataPath("NLog");

        /// <summary>
        /// Chromium logs under the roaming data root; only files written after the start of
        /// yesterday are taken.
        /// </summary>
        private readonly string _chromiumDir = Path.Combine(PathUtil.ApplicationDataRoaming(), "chrom133v2"); // chromium日志存储目录

        public UploadLog()
        {
        }

        private bool _Busy;

        public void Upload(IWaringNotice waringNotice)
        {
            if (_Busy)
            {
                _logger.Warn("日志上报，当前已存在一个任务，请稍后...");
                return;
            }
            else
            {
                _logger.Warn("日志上报，当前为空闲...");
            }

            _Busy = true;

            // Returns when both the plug-in and NLog directories are missing, even if the chromium
            // directory exists.
            if (!Directory.Exists(_Plugnslaydir) && (!Directory.Exists(_appDataPath)))
            {
                _logger.Info("错误日志目录为空，NlogDir:{0}-PlugData:{1}", this._Plugnslaydir, this._appDataPath);
                _Busy = false;
                return;
            }

            // NLog日志
            var nlogFiles = Directory.Exists(_appDataPath) ? Directory.GetFiles(_appDataPath, "*.log", SearchOption.AllDirectories) : new string[0];

            //获取近三天的打印插件日志
            var plugFiles = Directory.Exists(_Plugnslaydir) ? Directory.GetFiles(_Plugnslaydir, "*.log", SearchOption.AllDirectories).Where(x => File.GetLastWriteTime(x) > DateTime.Now.AddDays(-3)).ToArray() : new string[0];

            // 获取近一天的chromium日志
            var chromiumFiles = Directory.Exists(_chromiumDir) ? Directory.GetFiles(_chromiumDir, "*.log", SearchOption.AllDirectories).Where(x => File.GetLastWriteTime(x) > DateTime.Today.AddDays(-1)).ToArray() : new string[0];

            // Order is plug-in, NLog, chromium; copies go into one flat folder with overwrite, so
            // when names clash the later file in this order wins.
            var files = plugFiles.Concat(nlogFiles).Concat(chromiumFiles).ToArray();

            if (!files.Any())
            {
                _logger.Info("日志上报，文件为空,daydir:{0},plugdir:{1}", this._Plugnslaydir, this._appDataPath);
                _Busy = false;
                return;
            }

            // Not awaited: Upload returns at once, and failures inside are only logged, never
            // thrown to the caller.
            Task.Run(async () =>
            {
                var tempPath = Path.Combine(Path.GetTempPath(), "sfwe23er");
                try
                {
                    // Clears leftovers from an earlier run so only this run's copies get zipped.
                    DelDirectory(tempPath);

                    if (!Directory.Exists(tempPath))
                    {
                        Directory.CreateDirectory(tempPath);
                    }

                    // 复制文件
                    foreach (string sourceFilePath in files)
                    {

                        // 获取文件名 + 后缀
                        string fileName = Path.GetFileName(sourceFilePath);

                        // 构建目标文件路径
                        string targetFilePath = Path.Combine(tempPath, fileName);

                        // 复制文件
                        try
                        {
                            // A file that cannot be copied, for example one held open by its
                            // writer, is skipped silently.
                            File.Copy(sourceFilePath, targetFilePath, true);
                        }
                        catch
                        {

                        }
                    }

                    // Re-reads the temp folder, so the archive holds only files that copied
                    // successfully.
                    var filePaths = Directory.GetFiles(tempPath, "*.log", SearchOption.AllDirectories);

                    var posNo = string.Empty;

                    // Example: posNo "P001" gives P001.zip; with no user and version 1.2.3 it
                    // gives V1.2.3.zip.
                    if (!string.IsNullOrEmpty(Global.UserInfo?.user_info?.posNo))
                    {
                        posNo += Global.UserInfo.user_info.posNo;
                    }
                    else
                    {
                        posNo += "V" + PosInfo.AppVersion;
                    }


                    string zipFilePath = Path.Combine(Directory.GetCurrentDirectory(), $"{posNo}.zip");

                    ZipLogFile(filePaths, zipFilePath);

                    if (File.Exists(zipFilePath))
                    {
                        var zipUrl = await OssHelper.UploadLogToOssAsync(zipFilePath).ConfigureAwait(false);

                        // A null or blank result from the upload counts as failure.
                        if (!string.IsNullOrWhiteSpace(zipUrl))
                        {
                            await waringNotice.NoticeMSgAsync($"<错误日志>下载链接: {UrlHelper.CreateUrl("https://shop.example/uat/member.htm#/download?url=", zipUrl)}", true).ConfigureAwait(false);
                        }
                        else
                        {
                            await waringNotice.NoticeMSgAsync("获取错误日志URL失败", true).ConfigureAwait(false);
                        }
                    }
                    else
                    {
                        _logger.Error("日志压缩失败,文件不存在:{0}", zipFilePath);
                        // Skips the temp-folder cleanup; the finally block still clears _Busy.
                        return;
                    }

                    // The zip in the working directory stays and is overwritten by the next run.
                    DelDirectory(tempPath);

                }
                catch (Exception ex)
                {
                    _logger.Error(ex, $"日志上报失败:{ex.Message}");
                }
                finally
                {
                    this._Busy = false;
                }


            });
        }

        /// <summary>
        /// Errors are logged, not thrown, so a failed delete never aborts the upload.
        /// </summary>
        private void DelDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                try
                {
                    Directory.Delete(path, true);
                    _logger.Info("删除指定目录成功:{0}", path);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "删除指定目录失败,{0}", path);
                }
            }
        }

        private void ZipLogFile(string[] sourceFilePaths, string outputFilePath)
        {
            using var zipFileStream = new FileStream(outputFilePath, FileMode.Create);
            // Declared after the file stream, so it is disposed first and finishes writing the
            // archive before the stream closes.
            using var zipArchive = new ZipArchive(zipFileStream, ZipArchiveMode.Create, true);
            foreach (var filePath in sourceFilePaths)
            {
                var entryName = Path.GetFileName(filePath);
                // Disposed at the end of each loop pass; in Create mode only one entry may be open
                // at a time.
                using var writer = zipArchive.CreateEntry(entryName, CompressionLevel.Optimal).Open();
                // FileShare.ReadWrite allows reading files another process still has open for
                // writing.
                using var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                fileStream.CopyTo(writer);
            }

            _logger.Info("zip日志成功:{0}", outputFilePath);
        }
    }
}

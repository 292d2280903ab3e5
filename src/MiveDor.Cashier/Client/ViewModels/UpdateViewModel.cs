/*
 * Drives the upgrade window: it downloads the update archive on a background task and, on success,
 * unpacks it and starts a separate updater process. Upgrade creates the upgrade folder and starts
 * the download, passing GetTotalSize and DownLoadProcess as callbacks. Those callbacks run off the
 * UI thread, so they update bound properties through the dispatcher. DownLoadProcess branches on a
 * three-state flag: null means progress, true means finished, false means failed. Closing the
 * window sets _cancelled, which blocks the completion step and is returned from every callback.
 */
using Prism.Commands;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Http.DownLoad;
using MiveDor.Cashier.Model.CheckUpdate;
using MiveDor.Cashier.Update;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class UpdateViewModel : MiveDorViewModelBase
    {
        /// <summary>
        /// Set to true by ValidateClosing and never reset, so once the window has closed, this
        /// instance stays cancelled.
        /// </summary>
        private bool _cancelled;
        private string _updateProcess;
        private double _downLoadProgress;
        private UpdateInfoModel _updateInfoModel;
        private bool _forceUpload;
        private string _versionNum;
        private string _updateContent;
        /// <summary>
        /// Name of the downloaded archive. Upgrade saves it under the absolute upgrade folder,
        /// while DownLoadProcess reads it through the relative path upgrade\cash.zip.
        /// </summary>
        public readonly string app_name = "cash.zip";
        private bool _isDownLoad;

        public string updateProcess
        {
            get => _updateProcess;
            set
            {
                if (string.Equals(_updateProcess, value, StringComparison.Ordinal))
                {
                    return;
                }

              _updateProcess = value;
              OnPropertyChanged();
            }
        }

        public double DownLoadProgress
        {
            get => _downLoadProgress;
            set
            {
                if (_downLoadProgress == value)
                {
                    return;
                }

                _downLoadProgress = value;
                OnPropertyChanged();
            }
        }

        public UpdateInfoModel UpdateInfoModel
        {
            get => _updateInfoModel;
            set
            {
                if (Equals(_updateInfoModel, value))
                {
                    return;
                }

                _updateInfoModel = value;
                OnPropertyChanged();
            }
        }

        public bool ForceUpload
        {
            get => _forceUpload;
            set
            {
                if (_forceUpload == value)
                {
                    return;
                }

                _forceUpload = value;
                OnPropertyChanged();
            }
        }

        public string VersionNum
        {
            get => _versionNum;
            set
            {
                if (string.Equals(_versionNum, value, StringComparison.Ordinal))
                {
                    return;
                }

                _versionNum = value;
                OnPropertyChanged();
            }
        }

        public string UpdateContent
        {
            get => _updateContent;
            set
            {
                if (string.Equals(_updateContent, value, StringComparison.Ordinal))
                {
                    return;
                }

                _updateContent = value;
                OnPropertyChanged();
            }
        }

        public bool IsDownLoad
        {
            get => _isDownLoad;
            set
            {
                if (_isDownLoad == value)
                {
                    return;
                }

                _isDownLoad = value;
                OnPropertyChanged();
            }
        }

        private int _totalSize;

        /// <summary>
        /// Total download size in whole megabytes, as set by GetTotalSize.
        /// </summary>
        public int TotalSize
        {
            get => _totalSize;
            set
            {
                if (_totalSize == value)
                {
                    return;
                }

                _totalSize = value;
                OnPropertyChanged();
            }
        }

        private int _currentDownSize;

        public int CurrentDownSize
        {
            get => _currentDownSize;
            set
            {
                if (_currentDownSize == value)
                {
                    return;
                }

                _currentDownSize = value;
                OnPropertyChanged();
            }
        }

        public UpdateViewModel() : base()
        {
            IsDownLoad = false;
        }

        #region commands

        public ICommand OkCommand => new DelegateCommand(Upgrade);

        public ICommand CloseCmd => new DelegateCommand(Close);

        #endregion


        /// <summary>
        /// UpdateInfoModel must be set before this runs, because its url is read inside the
        /// background task.
        /// </summary>
        private void Upgrade()
        {
            var httpDownFile = new HttpDownFile
            {
                ProcessCallBack = DownLoadProcess,
                GetTotalSizeCallBack = GetTotalSize
            };
            var upgradePath = AppDomain.CurrentDomain.BaseDirectory + "upgrade";

            if (!Directory.Exists(upgradePath))
            {
                Directory.CreateDirectory(upgradePath);
            }

            // Runs the download on a task so the UI thread stays free; the callbacks set above
            // then report back from that task.
            Task.Factory.StartNew(() =>
            {
                httpDownFile.DownLoadFile(UpdateInfoModel.url, upgradePath + "\\" + app_name);
            });
        }

        /// <summary>
        /// Turns bytes into megabytes by integer division, which truncates: 52,428,800 bytes gives
        /// 50, and 3,000,000 gives 2. IsDownLoad becomes true only once the size is known.
        /// </summary>
        private void GetTotalSize(long obj)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                TotalSize = (obj / 1024 / 1024).ToInt();
                IsDownLoad = true;
            });
        }

        /// <summary>
        /// For progress, arg2 must be a boxed double holding a percentage from 0 to 100, because
        /// the unboxing casts below require exactly that type.
        /// </summary>
        private bool DownLoadProcess(bool? state, object arg2)
        {
            if (state == null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    DownLoadProgress = (double)arg2;
                    updateProcess = $"{arg2}%";
                    // Estimates the bytes received from the percentage: at 40 with TotalSize 50,
                    // this gives (int)(0.4 × 50) = 20.
                    CurrentDownSize = (int)(((double)arg2 / 100.0) * TotalSize);
                });
            }
            else if (state == true)
            {
                #region 下载成功并解压文件

                // Skips extracting the archive and starting the updater if the window was closed
                // during the download.
                if (!_cancelled)
                {
                    _logger.Info("准备更新升级程序");

                    var decompression = new UpgradeDecompression();
                    var updatePath = $"upgrade\\{app_name}";
                    var decompressResunlt = decompression.DecompressUpdate(updatePath);
                    if (decompressResunlt)
                    {
                        _logger.Info("升级程序更新成功");
                    }

                    // Ends any updater process that is already running before a new one starts.
                    // StartTime is read before Kill so that it can still be logged.
                    foreach (Process item in Process.GetProcessesByName("MiveDor.Cashier.Update"))
                    {
                        var startTime = item.StartTime;
                        item.Kill();
                        _logger.Info($"发现升级程序[pid={item.Id}]正在运行，启动时间：{startTime.ToDateTimeString()}, 已结束该进程。");
                    }
                    string path = "MiveDor.Cashier.Update.exe";
                    // Passes the relative archive path and this process's name as the updater's
                    // two arguments.
                    string strCommand = $"{updatePath} {Process.GetCurrentProcess().ProcessName}";
                    Process proc = Process.Start(path, strCommand);
                    _logger.Info($"升级程序已启动，PID={proc.Id}");
                }
                #endregion
            }
            else if (state == false)
            {
                _logger.Warn("下载升级 文件异常：{0}", arg2);
                // A failed download closes the window with false.
                CloseWindow(false);
            }

            // Returns the cancel flag to the downloader on every call, whatever the state.
            return _cancelled;
        }

        /// <summary>
        /// Always allows the window to close, and records the close so that the download callbacks
        /// see it.
        /// </summary>
        public override bool ValidateClosing()
        {
            _cancelled = true;
            return true;
        }

        private void Close()
        {
            // Closes the window through the cancelled path. That path is separate from the success
            // and failure results of the download.
            CloseWindowCancelled();
        }
    }
}

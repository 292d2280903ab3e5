/*
 * One instance serves both the select page and the upload status page. InitData loads the store's
 * scales as checkable items that start out checked. Upload snapshots the checked scales and the
 * FullSync flag, then runs SyncProductsInteractive on a background task. Progress callbacks are
 * marshalled onto the UI dispatcher to update ProgressValue and UploadState. IsUploading blocks a
 * second upload until the task ends.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Prism.Mvvm;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Common.Event;
using MiveDor.Cashier.Service.Peripheral.BarcodeScales;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 条码秤商品下发页的视图模型（选择下发商品、下发状态两个页面共用）：选择要下发的条码秤，
    /// 把商品下发到所选条码秤并显示下发进度
    /// </summary>
    public class BarCodeBalanceViewModel : MiveDorViewModelBase
    {
        private readonly BarcodeScaleService _barcodeScaleService = new BarcodeScaleService();

        public BarCodeBalanceViewModel() : base(null)
        {
        }

        private ObservableCollection<BarCodeBalanceItem> _scales = new ObservableCollection<BarCodeBalanceItem>();

        /// <summary>
        /// 门店的条码秤
        /// </summary>
        public ObservableCollection<BarCodeBalanceItem> Scales
        {
            get { return _scales; }
            set { SetProperty(ref _scales, value); }
        }

        private bool _fullSync;

        /// <summary>
        /// 全量下发；否则只下发有变化的商品
        /// </summary>
        public bool FullSync
        {
            get { return _fullSync; }
            set { SetProperty(ref _fullSync, value); }
        }

        private bool _isUploading;

        /// <summary>
        /// 正在下发
        /// </summary>
        public bool IsUploading
        {
            get { return _isUploading; }
            set { SetProperty(ref _isUploading, value); }
        }

        private int _progressValue;

        /// <summary>
        /// 下发进度（0-100）
        /// </summary>
        public int ProgressValue
        {
            get { return _progressValue; }
            set { SetProperty(ref _progressValue, value); }
        }

        private string _uploadState;

        /// <summary>
        /// 当前下发的任务或结果
        /// </summary>
        public string UploadState
        {
            get { return _uploadState; }
            set { SetProperty(ref _uploadState, value); }
        }

        /// <summary>
        /// 勾选的条码秤
        /// </summary>
        public List<BarCodeBalanceModel> SelectedScales => Scales.Where(o => o.IsChecked).Select(o => o.Scale).ToList();

        /// <summary>
        /// 选择页加载时读取门店的条码秤，默认全部勾选
        /// </summary>
        public override void InitData()
        {
            // Replaces the whole collection, so any earlier unchecking is lost and every scale
            // starts checked again.
            Scales = new ObservableCollection<BarCodeBalanceItem>(_barcodeScaleService.GetBarcodeScaleGroups().Select(o => new BarCodeBalanceItem(o)));
        }

        /// <summary>
        /// 把商品下发到勾选的条码秤；进度由下发状态页显示。返回是否开始下发
        /// </summary>
        public bool Upload()
        {
            // IsUploading is only changed on the UI thread, so a second Upload while a sync runs
            // gets a toast and false.
            if (IsUploading)
            {
                ShowToast("正在下发，请稍后");
                return false;
            }

            // The checked scales and FullSync are copied before Task.Run, so changing them on
            // screen does not affect an upload already running.
            var scales = SelectedScales;
            if (scales.Count == 0)
            {
                ShowToast("请选择条码秤");
                return false;
            }

            IsUploading = true;
            ProgressValue = 0;
            UploadState = "";
            var fullSync = FullSync;
            Task.Run(() =>
            {
                try
                {
                    BarcodeScaleSyncManager.Instance.SyncProductsInteractive(scales, fullSync, OnProgressing);
                }
                finally
                {
                    // Runs in finally, so the flag clears whether the sync completes or throws,
                    // and Upload becomes usable again.
                    Application.Current.Dispatcher.Invoke(() => IsUploading = false);
                }
            });
            return true;
        }

        private void OnProgressing(ProgressingEventArgs args)
        {
            // Invoke blocks the worker thread until the UI values are applied, which keeps
            // progress updates in order.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ProgressValue = args.ProgressValue;
                // An empty State keeps the previous text, so callbacks that only report a
                // percentage do not blank the message.
                if (!string.IsNullOrEmpty(args.State))
                {
                    UploadState = args.State;
                }
            });
        }
    }

    /// <summary>
    /// 可勾选的一台条码秤，下级为它的地址
    /// </summary>
    public class BarCodeBalanceItem : BindableBase
    {
        public BarCodeBalanceItem(BarCodeBalanceModel scale)
        {
            Scale = scale;
        }

        public BarCodeBalanceModel Scale { get; }

        /// <summary>
        /// When listAddress is null, an empty list is returned, built anew on every read.
        /// </summary>
        public List<BalanceAddress> Addresses => Scale.listAddress ?? new List<BalanceAddress>();

        private bool _isChecked = true;

        public bool IsChecked
        {
            get { return _isChecked; }
            set { SetProperty(ref _isChecked, value); }
        }
    }
}

/*
 * Loads inventory statistics when the dialog opens, shows four counts and lets the user choose one
 * category before confirming. OnDialogOpened fills the count properties from IProductStockService
 * and preselects OverMonth. PerformStackPanelClick changes ConditionType and _totalCount together.
 * Confirm closes with OK and passes both values as parameters, while Cancel closes with no
 * parameters. Each command property creates a new DelegateCommand every time it is read, so
 * raising PropertyChanged for a command makes its bindings fetch a fresh instance.
 */
using System;
using System.Globalization;
using HandyControl.Controls;
using HandyControl.Themes;
using Product.Core.Interfaces;
using Product.Infrastructure.Enums;
using Product.Infrastructure.Extensions;
using Product.Model;
using Product.Model.Response;
using Prism.Commands;
using Prism.Regions;
using Prism.Services.Dialogs;
using MiveDor.Cashier.Common.Toast;

namespace Product.Stock.ViewModels.StockCheck
{
    public class ConditionAddViewModel : ProductBaseViewModel, IDialogAware
    {
        public event Action<IDialogResult> RequestClose;

        public int OverMonthCount
        {
            get => _overMonthCount;
            set
            {
                if (_overMonthCount == value) return;
                _overMonthCount = value;
                // Each count setter also raises StackPanelClick, so that binding reads a new
                // command object whenever a count changes.
                OnPropertyChanged(nameof(StackPanelClick));
                OnPropertyChanged(nameof(OverMonthCount));
            }
        }

        public int OverQuarterCount
        {
            get => _overQuarterCount;
            set
            {
                if (_overQuarterCount == value) return;
                _overQuarterCount = value;
                OnPropertyChanged(nameof(StackPanelClick));

                OnPropertyChanged(nameof(OverQuarterCount));
            }
        }

        public int OverYearCount
        {
            get => _overYearCount;
            set
            {
                if (_overYearCount == value) return;
                _overYearCount = value;
                OnPropertyChanged(nameof(StackPanelClick));

                OnPropertyChanged(nameof(OverYearCount));
            }
        }

        public int NegativeCount
        {
            get => _negativeCount;
            set
            {
                if (_negativeCount == value) return;
                _negativeCount = value;
                OnPropertyChanged(nameof(StackPanelClick));

                OnPropertyChanged(nameof(NegativeCount));
            }
        }

        public string Title { get; }

        public ConditionType ConditionType
        {
            get => _conditionType;
            set
            {
                if (_conditionType == value) return;
                _conditionType = value;
                // Raising ConfirmCommand here makes the confirm button bind to a new command
                // whenever the chosen type changes.
                OnPropertyChanged(nameof(ConfirmCommand));
                OnPropertyChanged(nameof(ConditionType));
            }
        }

        public DelegateCommand CancelCommand => new DelegateCommand(Cancel);

        public DelegateCommand ConfirmCommand => new DelegateCommand(Confirm);

        public DelegateCommand<string> StackPanelClick => new DelegateCommand<string>(PerformStackPanelClick);

        private int _overMonthCount;

        private int _overQuarterCount;

        private int _overYearCount;

        private int _negativeCount;

        /// <summary>
        /// Set by PerformStackPanelClick, and to the OverMonth count when the dialog opens with
        /// ConditionType defaulting to OverMonth.
        /// </summary>
        private int _totalCount;

        private ConditionType _conditionType;

        private readonly IProductStockService _productStockService;

        public ConditionAddViewModel(IProductStockService productStockService)
        {
            _productStockService = productStockService;
        }

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
        }

        /// <summary>
        /// Runs as async void when the dialog opens, and the finally block closes the loading
        /// window whether or not the request throws. On a failed response or missing data, a toast
        /// is shown and the counts and selection keep their previous values, which are zero on the
        /// first open.
        /// </summary>
        public async void OnDialogOpened(IDialogParameters parameters)
        {
            LoadingWindowHelper.ShowLoading("");
            ProductInventoryStatisticsResponse result;
            try
            {
                result = await _productStockService.GetInventorystatistics();
            }
            finally
            {
                LoadingWindowHelper.CloseLoading();
            }

            if (!result.Success)
            {
                Toast.Show(result.Message);
                return;
            }

            if (result.ActualData == null)
            {
                Toast.Show("数据异常");
                return;
            }

            // The counts are assigned only after both checks pass. ConditionType and _totalCount
            // are set side by side here because the ConditionType setter does not update the
            // count.
            OverMonthCount = result.ActualData.OverMonth.ToInt(0, NumberStyles.Integer);
            OverQuarterCount = result.ActualData.OverQuarter.ToInt(0, NumberStyles.Integer);
            OverYearCount = result.ActualData.OverYear.ToInt(0, NumberStyles.Integer);
            NegativeCount = result.ActualData.NegativeInventory.ToInt(0, NumberStyles.Integer);
            ConditionType = ConditionType.OverMonth;
            _totalCount = OverMonthCount;
        }

        private void Cancel()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }

        /// <summary>
        /// Sends the chosen type and its count under the keys "ConditionType" and "TotalCount". For
        /// example, after clicking "3" with OverYearCount at 12, the caller receives Overtime and
        /// 12.
        /// </summary>
        private void Confirm()
        {
            DialogParameters parameters = new DialogParameters();
            parameters.Add("ConditionType", ConditionType);
            parameters.Add("TotalCount", _totalCount);
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, parameters));
        }

        /// <summary>
        /// Maps the click parameters "1" through "4" to a condition type and the count shown for
        /// it, and any other string changes nothing. The count is copied at click time, so a later
        /// change to that count property does not update _totalCount.
        /// </summary>
        private void PerformStackPanelClick(string str)
        {
            switch (str)
            {
                case "1":
                    ConditionType = ConditionType.OverMonth;
                    _totalCount = OverMonthCount;
                    break;
                case "2":
                    ConditionType = ConditionType.OverBulkQuarter;
                    _totalCount = OverQuarterCount;
                    break;
                case "3":
                    ConditionType = ConditionType.Overtime;
                    _totalCount = OverYearCount;
                    break;
                case "4":
                    ConditionType = ConditionType.Negative;
                    _totalCount = NegativeCount;
                    break;
            }
        }
    }
}

/*
 * Backs a Prism confirmation dialog shown before a stock operation is committed. OnDialogOpened
 * reads four values from the dialog parameters: the operation kind, the chosen type item, a count
 * and a total-price string. From these it fills the bindable text properties, picking the title,
 * print-option label and type caption by operation kind. Both commands close the dialog through
 * RequestClose: ReturnCommand with Cancel, and ConfireCommand with OK plus the current IsPrint
 * choice, so the caller learns whether to print.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Prism.Commands;
using Prism.Services.Dialogs;
using Product.Infrastructure.Enums;
using Product.Model;

namespace Product.Stock.ViewModels.Bullet
{
    public class BatchInfoViewModel : IDialogAware, INotifyPropertyChanged
    {
        private string _title;
        public string Title
        {
            get => _title;
            set
            {
                // Ordinal comparison means only an exact change of text raises PropertyChanged;
                // assigning the same string again is silent, and every text setter below follows
                // this pattern.
                if (string.Equals(_title, value, StringComparison.Ordinal)) return;
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }
        private string _batchTypeName;
        public string BatchTypeName
        {
            get => _batchTypeName;
            set
            {
                if (string.Equals(_batchTypeName, value, StringComparison.Ordinal)) return;
                _batchTypeName = value;
                OnPropertyChanged(nameof(BatchTypeName));
            }
        }
        private string _batchType;
        public string BatchType
        {
            get => _batchType;
            set
            {
                if (string.Equals(_batchType, value, StringComparison.Ordinal)) return;
                _batchType = value;
                OnPropertyChanged(nameof(BatchType));
            }
        }

        private string _printName;
        public string PrintName
        {
            get => _printName;
            set
            {
                if (string.Equals(_printName, value, StringComparison.Ordinal)) return;
                _printName = value;
                OnPropertyChanged(nameof(PrintName));
            }
        }

        private string _productType;
        public string ProductType
        {
            get => _productType;
            set
            {
                if (string.Equals(_productType, value, StringComparison.Ordinal)) return;
                _productType = value;
                OnPropertyChanged(nameof(ProductType));
            }
        }

        private string _totalCount;
        public string TotalCount
        {
            get => _totalCount;
            set
            {
                if (string.Equals(_totalCount, value, StringComparison.Ordinal)) return;
                _totalCount = value;
                OnPropertyChanged(nameof(TotalCount));
            }
        }

        /// <summary>
        /// Caption for the total-value row; OnDialogOpened resets it to the default label on each
        /// open, and only the PandianStore case replaces it.
        /// </summary>
        private string _tip3;
        public string Tip3
        {
            get => _tip3;
            set
            {
                if (string.Equals(_tip3, value, StringComparison.Ordinal)) return;
                _tip3 = value;
                OnPropertyChanged(nameof(Tip3));
            }
        }

        /// <summary>
        /// Raised by both commands; with no subscriber the null-conditional invoke does nothing and
        /// the dialog stays open.
        /// </summary>
        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// Print choice bound to the view; ConfireMethod copies it into the OK result under the key
        /// "IsPrint".
        /// </summary>
        private bool _isPrint;
        public bool IsPrint
        {
            get => _isPrint;
            set
            {
                if (_isPrint == value)
                {
                    return;
                }
                _isPrint = value;
                OnPropertyChanged(nameof(IsPrint));
            }
        }
        private DelegateCommand _returnCommand;
        public DelegateCommand ReturnCommand
        {
            get => _returnCommand;
            set
            {
                if (Equals(_returnCommand, value))
                    return;
                _returnCommand = value;
                OnPropertyChanged(nameof(ReturnCommand));
            }
        }

        private DelegateCommand _confireCommand;
        public DelegateCommand ConfireCommand
        {
            get => _confireCommand;
            set
            {
                if (Equals(_confireCommand, value))
                    return;
                _confireCommand = value;
                OnPropertyChanged(nameof(ConfireCommand));
            }
        }

        /// <summary>
        /// Commands are created once here and never replaced, so their setters raise change notice
        /// only on this first assignment.
        /// </summary>
        public BatchInfoViewModel()
        {
            ReturnCommand = new DelegateCommand(ReturnMethod);
            ConfireCommand = new DelegateCommand(ConfireMethod);
        }

        private void ReturnMethod()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }

        /// <summary>
        /// A fresh DialogParameters is built on each confirm, so the result carries IsPrint as it
        /// is at the moment of clicking, e.g. true when the print option is ticked.
        /// </summary>
        private void ConfireMethod()
        {
            DialogParameters parameters = new DialogParameters();
            parameters.Add("IsPrint", IsPrint);
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, parameters));
        }
        /// <summary>
        /// Always true, so closing is never blocked.
        /// </summary>
        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
        }

        /// <summary>
        /// Reads four parameters by key, and these keys must match the ones the opener passes.
        /// </summary>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            var storePpType = parameters.GetValue<FenverelStoreOpType>("StoreOpType");
            var type = parameters.GetValue<ComboxItemModel>("Type");
            var batch = parameters.GetValue<int>("InInventory");
            var totalprice = parameters.GetValue<string>("TotalPrice");
            // The default caption is set before the switch, so only the PandianStore case needs to
            // override it.
            Tip3 = "进货价合计";
            // Each listed kind sets all three labels; a kind not listed leaves Title, PrintName
            // and BatchTypeName as they were, which is null on a fresh instance.
            switch (storePpType)
            {
                case FenverelStoreOpType.InStore:
                    Title = "确认入库";
                    PrintName = "打印入库单";
                    BatchTypeName = "入库类型";
                    break;
                case FenverelStoreOpType.OutStore:
                    Title = "确认出库";
                    PrintName = "打印出库单";
                    BatchTypeName = "出库类型";
                    break;
                case FenverelStoreOpType.PandianStore:
                    Title = "确认盘点";
                    PrintName = "打印盘点单";
                    BatchTypeName = "盘点原因";
                    Tip3 = "盈亏额";
                    break;
                case FenverelStoreOpType.AbandonStore:
                    Title = "确认废弃";
                    PrintName = "打印废弃单";
                    BatchTypeName = "废弃原因";
                    break;
            }
            // Null when no Type item was passed.
            BatchType = type?.Name;
            // ProductType shows the InInventory count as text, e.g. 12 becomes "12".
            ProductType = batch.ToString();
            // TotalPrice is passed through unchanged, so its formatting comes from the caller.
            TotalCount = totalprice;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName would fill in the calling member's name when the argument is omitted,
        /// but every setter here passes nameof explicitly.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

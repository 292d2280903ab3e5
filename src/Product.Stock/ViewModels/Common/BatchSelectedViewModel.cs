/*
 * Lets the user pick one inventory batch for a product spec in a Prism dialog. OnDialogOpened or
 * OnNavigatedTo reads SpecId and the existing Batch (and, for the dialog, Num), then calls Query.
 * Query rebuilds Items from a fixed placeholder row flagged IsFirstInOut plus the server's
 * batches, formats them for display and flags those holding too little stock. The three
 * SortDirection properties and sortFiled decide the server-side sort, and SortMethod reruns Query
 * on each header click. The selection is carried across queries by batchNo, and ConfirmCommand
 * returns it with the spec id.
 */
using Prism.Commands;
using Prism.Regions;
using Prism.Services.Dialogs;
using Product.Controls.Controls;
using Product.Core.Interfaces.Stock;
using Product.Data;
using Product.Model.Stock;
using Product.Stock.Views;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.PagingBase;
using MiveDor.Cashier.Common.Toast;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Product.Stock.ViewModels.Common
{
    public class BatchSelectedViewModel : PaginationBase, IDialogAware
    {
        private readonly IProductStockList _productStockList;

        /// <summary>
        /// Snapshot of the selection taken at the start of each Query, so the chosen batch can be
        /// found again after Items is replaced.
        /// </summary>
        private QueryBatchList_InventoryBatch oriItem;

        private long specId;
        /// <summary>
        /// Quantity the caller needs, used as the stock threshold in Query. Only OnDialogOpened
        /// sets it; OnNavigatedTo leaves it unchanged.
        /// </summary>
        private decimal num;
        private decimal total;
        private ObservableCollection<QueryBatchList_InventoryBatch> _items;
        private QueryBatchList_InventoryBatch _selectedItem;
        private SortDirection _createDate;
        private SortDirection _residualNum;
        private SortDirection _productProductionTime;

        public ObservableCollection<QueryBatchList_InventoryBatch> Items
        {
            get { return _items; }
            set { SetProperty(ref _items, value); }
        }

        public QueryBatchList_InventoryBatch SelectedItem
        {
            get { return _selectedItem; }
            set { SetProperty(ref _selectedItem, value); }
        }

        public SortDirection CreateDate
        {
            get { return _createDate; }
            set { SetProperty(ref _createDate, value); }
        }

        public SortDirection ResidualNum
        {
            get { return _residualNum; }
            set { SetProperty(ref _residualNum, value); }
        }

        public event Action<IDialogResult> RequestClose;

        public SortDirection ProductProductionTime
        {
            get { return _productProductionTime; }
            set { SetProperty(ref _productProductionTime, value); }
        }

        public ICommand CloseCmd { get; private set; }

        public ICommand ConfirmCommand { get; private set; }

        public ICommand SortCommand { get; private set; }

        public ICommand SelectedChangedCommond { get; private set; }

        public string Title { get; set; }


        public BatchSelectedViewModel(IProductStockList productStockList)
        {
            _productStockList = productStockList;
            InitCommand();
        }

        private void InitCommand()
        {
            ConfirmCommand = new DelegateCommand(ConfirmMethod);
            CloseCmd = new DelegateCommand(CloseMethod);
            SortCommand = new DelegateCommand<string>(SortMethod);
            SelectedChangedCommond = new DelegateCommand<QueryBatchList_InventoryBatch>(SelectedItemChanged);
        }

        /// <summary>
        /// Column key sent to the server; empty means no explicit sort. SortMethod sets it, and
        /// every open clears it.
        /// </summary>
        string sortFiled = "";

        /// <summary>
        /// 获取当期是否升序
        /// </summary>
        /// <returns></returns>
        private bool GetSortby()
        {
            // An empty key falls through to the production-time branch. After SortMethod empties
            // the key, every column is None, so the result is false.
            if (sortFiled== "createDate")
            {
                return CreateDate == SortDirection.Asc;
            }
            else if (sortFiled == "residualNum")
            {
                return ResidualNum == SortDirection.Asc;
            }else 
            return ProductProductionTime == SortDirection.Asc;
        }

        /// <summary>
        /// 排序
        /// </summary>
        /// <param name="colName"></param>
        private void SortMethod(string colName)
        {
            // This method reads the clicked column's direction but does not change it. The other
            // columns are reset to None so that only one column sorts, and a column at None clears
            // the sort field.
            sortFiled = colName;
            // Any column name other than the two checked here is treated as the production-time
            // column.
            if (colName== "createDate")
            {
                ResidualNum = SortDirection.None;
                ProductProductionTime = SortDirection.None;
                if (CreateDate== SortDirection.None)
                {
                    sortFiled = "";
                }
            }
            else if (colName== "residualNum")
            {
                CreateDate = SortDirection.None;
                ProductProductionTime = SortDirection.None;
                if (ResidualNum == SortDirection.None)
                {
                    sortFiled = "";
                }
            }
            else
            {
                CreateDate = SortDirection.None;
                ResidualNum = SortDirection.None;
                if (ProductProductionTime == SortDirection.None)
                {
                    sortFiled = "";
                }
            }
            // Each click runs a new query from page 1.
            Query();
        }
        private void ConfirmMethod()
        {
            var result = new DialogParameters();
            // SelectedItem can be the placeholder row or null. The keys "Batch" and "SpecId" match
            // those read when the dialog opens.
            result.Add("Batch", SelectedItem);
            result.Add("SpecId", specId);
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, result));
        }

        private void CloseMethod()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }

        /// <summary>
        /// 点击批次号改变选中状态
        /// </summary>
        /// <param name="item"></param>
        private void SelectedItemChanged(QueryBatchList_InventoryBatch item)
        {
            if (item == null)
            {
                return;
            }
            // Checks exactly the rows whose batchNo equals the clicked one and unchecks all the
            // others.
            foreach (var v in Items)
            {
                v.IsChecked = v.batchNo == item.batchNo;
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            sortFiled = "";
            specId = navigationContext.Parameters.GetValue<long>("SpecId");
            var oldBatch = navigationContext.Parameters.GetValue<QueryBatchList_InventoryBatch>("Batch");
            if (oldBatch != null)
            {
                oriItem = oldBatch;
                // Writing the field skips change notification; Query copies it into oriItem before
                // rebuilding Items.
                _selectedItem = oldBatch;
            }
            Query();
        }

        /// <summary>
        /// Only page 1 is requested, so at most this many batches are listed.
        /// </summary>
        private const int P_Size=500;

        /// <summary>
        /// 查询批次列表
        /// </summary>
        private async void Query()
        {
            // Taking the current selection, not the opening one, keeps the user's pick across
            // re-sorts.
            oriItem = _selectedItem;
            // A new collection replaces the old one each time, and the placeholder row at index 0
            // appears even when the request fails.
            Items = new ObservableCollection<QueryBatchList_InventoryBatch>();
            Items.Insert(0, new QueryBatchList_InventoryBatch() { batchNo = "先进先出", 
                createDate="--",residualNum=-1,residualNumStr="--",productProductionTime="--",
                productExpireDays="--",expireDaystr="--", IsFirstInOut=true});
            var para = new QueryBatchListPara();
            para.pageNum = 1;
            para.pageSize = P_Size;
            para.specId = specId;
            para.sortFiled = sortFiled;
            para.sortRule = GetSortby();
            LoadingWindowHelper.ShowLoading("");
            var res = await _productStockList.QueryBatchList(para);
            LoadingWindowHelper.CloseLoading();
            if (res != null && res.Success)
            {
                foreach (var pr in res.ResponseData.records)
                {
                    // A value longer than 10 characters keeps only its first 10; for example, a
                    // 19-character timestamp keeps its first 10. A null value, or one of 10
                    // characters or fewer, shows "--".
                    if (pr.productProductionTime != null && pr.productProductionTime.Length > 10)
                    {
                        pr.productProductionTime = pr.productProductionTime.Substring(0, 10);
                    }
                    else
                    {
                        pr.productProductionTime = "--";
                    }
                    // Batch numbers over 8 characters are masked to the first 3, "***" and the
                    // last 5; for example, "ABCDEFGHIJKL" becomes "ABC***HIJKL".
                    if (pr.batchNo.Length > 8)
                    {
                        pr.BatchNoSimple = pr.batchNo.Substring(0, 3) +"***"+ pr.batchNo.Substring(pr.batchNo.Length - 5, 5);
                    }
                    else
                    {
                        pr.BatchNoSimple = pr.batchNo;
                    }
                    // With the inventory cache present and Negative false, a batch whose
                    // residualNum is below num cannot be checked (for example, num 5 and
                    // residualNum 3). Otherwise every batch can be checked.
                    if (Global.InventoryCache!=null&&!Global.InventoryCache.Negative)
                    {
                        pr.CanNotChecked = pr.residualNum < num;
                    }
                    else
                    {
                        pr.CanNotChecked = false;
                    }
                    // Parsing uses the current culture; values that do not parse are shown
                    // unchanged.
                    if (DateTime.TryParse(pr.createDate, out DateTime dateTime))
                    {
                        pr.createDate= dateTime.ToString("yyyy-MM-dd HH:mm");
                    }
                    Items.Add(pr);
                }
                //使用缓存的批次值
                if (oriItem != null)
                {
                    // Matching by batchNo makes SelectedItem the instance inside the new Items; if
                    // no row has that batchNo, SelectedItem becomes null.
                    var oldItem = Items.ToList().Where(x => x.batchNo == oriItem.batchNo).FirstOrDefault();
                    SelectedItem = oldItem;
                }
            }
            else
            {
                // A null response leaves only the placeholder row; a failed one shows its Message
                // in a toast.
                if (res != null)
                {
                    Toast.Show(res.Message);
                }
            }
        }

        #region Prism 对话框方法

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
            // Brings the main window back to the front once the dialog closes.
            Global.MainWindow.Activate();
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            sortFiled = "";
            specId = parameters.GetValue<long>("SpecId");
            num = parameters.GetValue<decimal>("Num");
            total=parameters.GetValue<decimal>("Total");
            var oldBatch = parameters.GetValue<QueryBatchList_InventoryBatch>("Batch");
            if (oldBatch != null)
            {
                _selectedItem = oldBatch;
            }
            Query();
        }
        #endregion
    }
}

using System.Collections.ObjectModel;
using System.ComponentModel;
using PropertyChanged;

namespace Product.Stock.Model;

/// <summary>
/// One stock-in or stock-out receipt with its lines, for the record detail screen and the ticket.
/// </summary>
public class InStockDetailModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// "入库" or "出库"; IsInStock tells which ticket is printed.
    /// </summary>
    public string OperType { get; set; } = "入库";

    public bool IsInStock { get; set; } = true;

    public bool IsShowDetailInfoListData { get; set; } = false;

    public bool IsShowInCheckOrResion { get; set; }

    public string Id { get; set; }

    public string ReceiptNo { get; set; }

    public string BusinessNo { get; set; }

    public string BusinessNoText { get; set; }

    public string BusinessType { get; set; }

    public string BusinessTypeConvert { get; set; }

    public string OperateType { get; set; }

    public string CreateUser { get; set; }

    public string CreateTime { get; set; }

    public string Remark { get; set; }

    public string SupplierName { get; set; }

    public string SupplierNameItems { get; set; }

    public string ProductCategoryNum { get; set; } = "0";

    public string Total { get; set; } = "0";

    public string TotalPrice { get; set; } = "0";

    public ObservableCollection<InvReceiptDetailInfo> ReceiptList { get; set; } = new ObservableCollection<InvReceiptDetailInfo>();
}

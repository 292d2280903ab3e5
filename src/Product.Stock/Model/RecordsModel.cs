/*
 * Holds search and display state for a records screen: search box placeholder text, operation
 * type, check number, date range, a business type, the loaded records, an optional detail view and
 * in/out stock totals. The constructor fills the placeholder, a one-month range ending today and
 * an empty record list, while OperatorTypeList, DetailInfo and InOutStockTotalInfo stay null until
 * assigned.
 */
using System; 
using System.Collections.ObjectModel;
using System.ComponentModel;
using PropertyChanged;
using Product.Infrastructure.Enums;
using Product.Model;
using Product.Model.Stock;

namespace Product.Stock.Model;

public class RecordsModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    public string SeachTextPlaceholder { get; set; }

    public string OperType { get; set; }

    public string CheckNo { get; set; }

    public string StartTimes { get; set; }

    public string EndTimes { get; set; }

    /// <summary>
    /// Unless set, this holds the enum's default zero value.
    /// </summary>
    public BusinessTypeEnum CurrentType { get; set; }

    /// <summary>
    /// 操作类型.
    /// </summary>
    public ObservableCollection<ComboxItemModel> OperatorTypeList { get; set; } = null;

    /// <summary>
    /// 数据记录列表.
    /// </summary>
    public ObservableCollection<InvCheckRecord> RecordsList { get; set; } 

    public bool IsShowRecordsListData { get; set; } = false; 

    /// <summary>
    /// 查看详情信息.
    /// </summary>
    public InvCheckDetailModel DetailInfo { get; set; }

    public bool IsShowDetailInfoListData { get; set; } = false; 

    /// <summary>
    /// 出入库统计.
    /// </summary>
    public InOutStockTotalInfo InOutStockTotalInfo { get; set; }

    public RecordsModel()
    {
        SeachTextPlaceholder = "盘点单号";
        DateTime day = DateTime.Now;
        day = day.AddMonths(-1);
        StartTimes = day.ToString("yyyy-MM-dd");
        day = DateTime.Now;
        EndTimes = day.ToString("yyyy-MM-dd");
        RecordsList = new ObservableCollection<InvCheckRecord>();
    }

}

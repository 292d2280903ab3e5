/*
 * Holds search and display state for a list of InvCheckRecord entries: a check number, a date
 * range, the loaded records, an optional detail view and flags for which list is shown. The
 * constructor seeds the range and an empty record list, while OperatorTypeList and DetailInfo stay
 * null until assigned.
 */
using System; 
using System.Collections.ObjectModel;
using System.ComponentModel;
using PropertyChanged;
using Product.Model;

namespace Product.Stock.Model;

public class InvCheckRecordModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    public string CheckNo { get; set; }

    public string StartTimes { get; set; }
    
    public string EndTimes { get; set; }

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

    public long? SelectListId { get; set; }

    public InvCheckRecordModel()
    {
        // Default range runs from one month back to today, both kept as yyyy-MM-dd strings;
        // AddMonths clamps to the last day of a shorter month.
        DateTime day = DateTime.Now;
        day = day.AddMonths(-1);
        StartTimes = day.ToString("yyyy-MM-dd");
        day = DateTime.Now;
        EndTimes = day.ToString("yyyy-MM-dd");
        RecordsList = new ObservableCollection<InvCheckRecord>();
    }

}

/*
 * Holds the header of one waste record, such as its number, reason, time and totals, along with
 * its line items as InvWasteDetailInfo entries for display.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using PropertyChanged;

namespace Product.Stock.Model;

public class InvWasteDetailModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    public bool IsShowDetailInfoListData { get; set; } = false; 

    public long? Id { get; set; }

    public string CreateUser { get; set; }
    
    public string WasteNo { get; set; }

    public string WasteReason { get; set; }

    public string WasteSpecies { get; set; }

    public string WasteTime { get; set; }

    public string WasteTypeConvert { get; set; }

    public decimal Total { get; set; }

    public decimal TotalPrice { get; set; }


    /// <summary>
    /// Starts as an empty collection, so readers get a non-null list unless null is assigned.
    /// </summary>
    private ObservableCollection<InvWasteDetailInfo> wasteList = new ObservableCollection<InvWasteDetailInfo>();

    public ObservableCollection<InvWasteDetailInfo> WasteList
    {
        get => wasteList;
        set
        {
            // ObservableCollection does not override Equals, so this compares references, and
            // reassigning the same instance is a no-op.
            if (Equals(wasteList, value))
            {
                return;
            }

            wasteList = value;
        }
    }
}

/*
 * Models the detail view of a stock check: a header with the check number, operator, reason and
 * totals, and an observable list of per-product lines. Both classes get property-change
 * notification from the weaver. Rows added to or removed from the list show in a bound view. Each
 * product line derives its display image from its cover address whenever that address is set.
 */
using Product.Model;
using PropertyChanged;
using System.Collections.ObjectModel;

namespace Product.Stock.Model
{
    [AddINotifyPropertyChangedInterface]
    public class InvCheckDetailModel
    {
        public bool IsShowDetailInfoListData { get; set; }
        public long? Id { get; set; }
        public string OperateTime { get; set; }
        public string CreateUser { get; set; }
        public string CheckNo { get; set; }
        public string CheckTypeConvert { get; set; }
        public string Reason { get; set; }
        public string Total { get; set; }
        public string TotalPrice { get; set; }
        public bool IsShowTotalNum { get; set; }
        /// <summary>
        /// Starts as an empty collection so rows can be added without a null check. Replacing the
        /// whole collection still notifies through the woven setter.
        /// </summary>
        public ObservableCollection<InvCheckProductDetailInfo> CheckList { get; set; } = new ObservableCollection<InvCheckProductDetailInfo>();
    }

    [AddINotifyPropertyChangedInterface]
    public class InvCheckProductDetailInfo
    {
        /// <summary>
        /// Prices, quantities and amounts are kept as strings, so nothing here computes with them.
        /// </summary>
        public string AvgPurchasePrice { get; set; }
        public string AvgPurchasePriceAfter { get; set; }
        public string CheckAfterQuantity { get; set; }
        public string CheckQuantity { get; set; }
        public string CheckUpAmount { get; set; }
        public string CheckUpNum { get; set; }
        private string coverImageAddress;
        /// <summary>
        /// Setting the cover address also recomputes GoodsBitmapImage through the resource helper,
        /// keeping the two in step. A value assigned to GoodsBitmapImage directly is replaced on
        /// the next cover assignment.
        /// </summary>
        public string CoverImageAddress
        {
            get { return coverImageAddress; }
            set
            {
                coverImageAddress = value;
                GoodsBitmapImage = MiveDor.Cashier.Common.Util.ResourceUtil.BuildOssmapImageUrl(coverImageAddress);
            }
        }
        public string GoodsBitmapImage { get; set; }
        public long? Id { get; set; }
        public string ProductBarCode { get; set; }
        public string ProductName { get; set; }
        public string UnitName { get; set; }
    }

}

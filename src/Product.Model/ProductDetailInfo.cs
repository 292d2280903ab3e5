/*
 * Holds the full detail record of one product as a bindable model. The PropertyChanged weaver
 * makes every auto-property raise change notifications, so views can bind directly without
 * hand-written setters. Prices, rates, inventory and weight are kept as strings, so parsing and
 * formatting are left to whoever reads or fills them.
 */
using PropertyChanged;

namespace Product.Model
{
    /// <summary>
    /// The Fody PropertyChanged weaver adds INotifyPropertyChanged at build time and injects a
    /// notification into each auto-property setter below.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ProductDetailInfo
    {
        public long Id { get; set; }
        public string PName { get; set; }
        public string CoverImageAddress { get; set; }
        public string LabelName { get; set; }
        public int PType { get; set; }
        public int WeightWay { get; set; }
        /// <summary>
        /// Sale, purchase and VIP prices are strings, not decimals, so no numeric check happens on
        /// assignment.
        /// </summary>
        public string SalePrice { get; set; }
        public bool TimePriceFlag { get; set; }
        public string PurPrice { get; set; }
        public string VipPrice { get; set; }
        public string ProfitRate { get; set; }
        public string Inventory { get; set; }
        public string PcName { get; set; }
        public string PcId { get; set; }
        public string PbName { get; set; }
        public string PuName { get; set; }
        /// <summary>
        /// SpecId is a numeric id, while the PcId and SupplierId ids above are stored as strings.
        /// </summary>
        public long SpecId { get; set; }
        public string GoodsSpec { get; set; }
        public string BarCode { get; set; }
        public string PNumber { get; set; }
        public bool BatchFlag { get; set; }
        public string SteelyardCode { get; set; }
        public string BarcodeLabel { get; set; }
        public string MnemonicCode { get; set; }
        public bool Expire { get; set; }
        public int ExpireDays { get; set; }
        public string ProductArea { get; set; }
        public string PurchaseArea { get; set; }
        public string GoodsWeight { get; set; }
        public string SupplierId { get; set; }
        public string SupplierName { get; set; }
        public int PStatus { get; set; }
        public long PuId { get; set; }
        public string OverSellFlag { get; set; }
        public string SlaveProductType { get; set; }
        public int SpStatus { get; set; }
        public string AvgPurchasePrice { get; set; }
        public string LastPurchasePrice { get; set; }
        public string InvQuantity { get; set; }
    }
}

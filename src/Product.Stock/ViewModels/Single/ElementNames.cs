using System.ComponentModel;

namespace Product.Stock.ViewModels.Single
{
    /// <summary>
    /// One shared PropertyChangedEventArgs per property that WarehouseCheckViewModel and WarehouseOutViewModel
    /// notify by hand, so raising a change allocates nothing.
    /// </summary>
    internal static class ElementNames
    {
        public static readonly PropertyChangedEventArgs BatchSelectedClickCmd = new PropertyChangedEventArgs(nameof(BatchSelectedClickCmd));
        public static readonly PropertyChangedEventArgs PurPrice = new PropertyChangedEventArgs(nameof(PurPrice));
        public static readonly PropertyChangedEventArgs TotalMoney = new PropertyChangedEventArgs(nameof(TotalMoney));
        public static readonly PropertyChangedEventArgs WarehouseInCmd = new PropertyChangedEventArgs(nameof(WarehouseInCmd));
        public static readonly PropertyChangedEventArgs WarehouseOutCmd = new PropertyChangedEventArgs(nameof(WarehouseOutCmd));
    }
}

/*
 * Static read-only PropertyChangedEventArgs instances. Each is created once at type
 * initialization, with PropertyName taken from nameof of its own field. A view model raises its
 * event with one of these instead of a string, so each field must be spelled exactly like the
 * property it announces. Renaming only one of the two leaves bindings without updates.
 */
using System.ComponentModel;

namespace Product.Stock.ViewModels.Single
{
    /// <summary>
    /// One shared PropertyChangedEventArgs per property that StockSingleBaseViewModel and WarehouseCancelViewModel
    /// notify by hand, so raising a change allocates nothing.
    /// </summary>
    internal static class ConstantsClass
    {
        /// <summary>
        /// nameof resolves to this field itself, giving "BatchSelectedClickCmd". Every field below
        /// follows the same pattern.
        /// </summary>
        public static readonly PropertyChangedEventArgs BatchSelectedClickCmd = new PropertyChangedEventArgs(nameof(BatchSelectedClickCmd));
        public static readonly PropertyChangedEventArgs CopyBarCodeCommand = new PropertyChangedEventArgs(nameof(CopyBarCodeCommand));
        /// <summary>
        /// Spelled DefultImgVisibility, so the notified property must use that same spelling for
        /// its binding to refresh.
        /// </summary>
        public static readonly PropertyChangedEventArgs DefultImgVisibility = new PropertyChangedEventArgs(nameof(DefultImgVisibility));
        public static readonly PropertyChangedEventArgs GetWeighCommand = new PropertyChangedEventArgs(nameof(GetWeighCommand));
        public static readonly PropertyChangedEventArgs ImageUrl = new PropertyChangedEventArgs(nameof(ImageUrl));
        public static readonly PropertyChangedEventArgs InTypeList = new PropertyChangedEventArgs(nameof(InTypeList));
        public static readonly PropertyChangedEventArgs InvNum = new PropertyChangedEventArgs(nameof(InvNum));
        public static readonly PropertyChangedEventArgs IsDecimal = new PropertyChangedEventArgs(nameof(IsDecimal));
        public static readonly PropertyChangedEventArgs IsWeigh = new PropertyChangedEventArgs(nameof(IsWeigh));
        public static readonly PropertyChangedEventArgs PurPrice = new PropertyChangedEventArgs(nameof(PurPrice));
        public static readonly PropertyChangedEventArgs StockInfo = new PropertyChangedEventArgs(nameof(StockInfo));
        public static readonly PropertyChangedEventArgs TotalMoney = new PropertyChangedEventArgs(nameof(TotalMoney));
        public static readonly PropertyChangedEventArgs WarehouseInCmd = new PropertyChangedEventArgs(nameof(WarehouseInCmd));
    }
}

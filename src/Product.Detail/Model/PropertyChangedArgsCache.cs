/*
 * Holds one PropertyChangedEventArgs per property name, built once when the class is first used
 * and reused for every change notification.
 */
using System.ComponentModel;

namespace Product.Detail.Model
{
    /// <summary>
    /// One shared PropertyChangedEventArgs per property of ProductPriceHistModel, so raising a
    /// change allocates nothing.
    /// </summary>
    internal static class PropertyChangedArgsCache
    {
        /// <summary>
        /// nameof yields the field's own name, so each field must be named exactly like the
        /// property it reports; renaming a model property without renaming its field here leaves
        /// bindings listening for a name that is never raised.
        /// </summary>
        public static readonly PropertyChangedEventArgs ProductPriceHistoryList = new PropertyChangedEventArgs(nameof(ProductPriceHistoryList));
        public static readonly PropertyChangedEventArgs PriceChangeTypeList = new PropertyChangedEventArgs(nameof(PriceChangeTypeList));
        public static readonly PropertyChangedEventArgs OperatorList = new PropertyChangedEventArgs(nameof(OperatorList));
        public static readonly PropertyChangedEventArgs OperatorTimeList = new PropertyChangedEventArgs(nameof(OperatorTimeList));
        public static readonly PropertyChangedEventArgs ProductId = new PropertyChangedEventArgs(nameof(ProductId));
        public static readonly PropertyChangedEventArgs StartDateTime = new PropertyChangedEventArgs(nameof(StartDateTime));
        public static readonly PropertyChangedEventArgs EndDateTime = new PropertyChangedEventArgs(nameof(EndDateTime));
        public static readonly PropertyChangedEventArgs IsShowDateTime = new PropertyChangedEventArgs(nameof(IsShowDateTime));
        public static readonly PropertyChangedEventArgs IsShowMessage = new PropertyChangedEventArgs(nameof(IsShowMessage));
    }
}

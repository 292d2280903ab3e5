/*
 * Holds one cached PropertyChangedEventArgs per property name. Each is built with nameof on its
 * own field, so its PropertyName equals the field name. The instances are static readonly, and
 * PropertyChangedEventArgs exposes only a read-only name, so one instance can be raised any number
 * of times from anywhere without carrying state between raises. Command and value properties are
 * mixed in one alphabetical list.
 */
using System.ComponentModel;

namespace Product.Main.ViewModel
{
    /// <summary>
    /// One shared PropertyChangedEventArgs per property that ProductListViewModel notifies by
    /// hand, so raising a change allocates nothing.
    /// </summary>
    internal static class PropertyKey
    {
        /// <summary>
        /// nameof yields the field's own name, so APICommand.PropertyName is "APICommand". Renaming
        /// a field changes the name raised, and bindings to the old name stop updating.
        /// </summary>
        public static readonly PropertyChangedEventArgs APICommand = new PropertyChangedEventArgs(nameof(APICommand));
        public static readonly PropertyChangedEventArgs CancelAllCommand = new PropertyChangedEventArgs(nameof(CancelAllCommand));
        public static readonly PropertyChangedEventArgs CheckRollCommand = new PropertyChangedEventArgs(nameof(CheckRollCommand));
        public static readonly PropertyChangedEventArgs ClearTextCommand = new PropertyChangedEventArgs(nameof(ClearTextCommand));
        public static readonly PropertyChangedEventArgs CreateBatchNewProductCommand = new PropertyChangedEventArgs(nameof(CreateBatchNewProductCommand));
        public static readonly PropertyChangedEventArgs CreateNewProductCommand = new PropertyChangedEventArgs(nameof(CreateNewProductCommand));
        public static readonly PropertyChangedEventArgs DeleteCommand = new PropertyChangedEventArgs(nameof(DeleteCommand));
        public static readonly PropertyChangedEventArgs DownCommand = new PropertyChangedEventArgs(nameof(DownCommand));
        public static readonly PropertyChangedEventArgs EnterClickCommand = new PropertyChangedEventArgs(nameof(EnterClickCommand));
        /// <summary>
        /// Value properties such as HasAddProduct sit among the command keys. Raising a command key
        /// makes bindings reread that command property.
        /// </summary>
        public static readonly PropertyChangedEventArgs HasAddProduct = new PropertyChangedEventArgs(nameof(HasAddProduct));
        public static readonly PropertyChangedEventArgs IsCheckCommand = new PropertyChangedEventArgs(nameof(IsCheckCommand));
        public static readonly PropertyChangedEventArgs NoProduct = new PropertyChangedEventArgs(nameof(NoProduct));
        public static readonly PropertyChangedEventArgs PrintLabelCommand = new PropertyChangedEventArgs(nameof(PrintLabelCommand));
        /// <summary>
        /// Like every key, ProductCount must match a real property name exactly, or the event
        /// reaches no binding.
        /// </summary>
        public static readonly PropertyChangedEventArgs ProductCount = new PropertyChangedEventArgs(nameof(ProductCount));
        public static readonly PropertyChangedEventArgs ProductDetailCommand = new PropertyChangedEventArgs(nameof(ProductDetailCommand));
        public static readonly PropertyChangedEventArgs ProductRelationshipCommand = new PropertyChangedEventArgs(nameof(ProductRelationshipCommand));
        public static readonly PropertyChangedEventArgs PurPrice = new PropertyChangedEventArgs(nameof(PurPrice));
        public static readonly PropertyChangedEventArgs ResetComboxSelectionCommand = new PropertyChangedEventArgs(nameof(ResetComboxSelectionCommand));
        public static readonly PropertyChangedEventArgs SalePrice = new PropertyChangedEventArgs(nameof(SalePrice));
        /// <summary>
        /// SeachText is spelled exactly like the property it notifies. Correcting the spelling here
        /// alone would stop its change events from reaching bindings.
        /// </summary>
        public static readonly PropertyChangedEventArgs SeachText = new PropertyChangedEventArgs(nameof(SeachText));
        public static readonly PropertyChangedEventArgs SelectedSource = new PropertyChangedEventArgs(nameof(SelectedSource));
        public static readonly PropertyChangedEventArgs Shelves = new PropertyChangedEventArgs(nameof(Shelves));
        public static readonly PropertyChangedEventArgs SinglePrintCommand = new PropertyChangedEventArgs(nameof(SinglePrintCommand));
        public static readonly PropertyChangedEventArgs SortCommand = new PropertyChangedEventArgs(nameof(SortCommand));
        public static readonly PropertyChangedEventArgs UpdateSalePriceCommand = new PropertyChangedEventArgs(nameof(UpdateSalePriceCommand));
        public static readonly PropertyChangedEventArgs UpdateVipPriceCommand = new PropertyChangedEventArgs(nameof(UpdateVipPriceCommand));
        public static readonly PropertyChangedEventArgs ViewSingleDetailCommand = new PropertyChangedEventArgs(nameof(ViewSingleDetailCommand));
        /// <summary>
        /// New keys should keep the nameof pattern, so the raised name and the field name cannot
        /// drift apart.
        /// </summary>
        public static readonly PropertyChangedEventArgs VipPrice = new PropertyChangedEventArgs(nameof(VipPrice));
    }
}

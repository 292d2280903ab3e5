/*
 * Caches one PropertyChangedEventArgs per property name in static readonly fields, so code raising
 * PropertyChanged can pass a shared instance instead of allocating a new one for each
 * notification. Each field's PropertyName comes from nameof of the field itself, so the field used
 * and the name announced cannot drift apart. The instances are built once by the static
 * initializers and never replaced. Sharing them works because PropertyChangedEventArgs only
 * exposes PropertyName for reading, so a handler sees the same text it would get from a freshly
 * built instance.
 */
using System.ComponentModel;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 属性变更通知参数：按属性名共用一个实例，避免每次通知都新建参数
    /// </summary>
    public static class ProductDisplayFiled
    {
        /// <summary>
        /// Amount and AmountChanged are separate entries. Raising AmountChanged notifies listeners
        /// of a property with exactly that name, not of Amount.
        /// </summary>
        public static readonly PropertyChangedEventArgs Amount = new PropertyChangedEventArgs(nameof(Amount));
        public static readonly PropertyChangedEventArgs AmountChanged = new PropertyChangedEventArgs(nameof(AmountChanged));
        public static readonly PropertyChangedEventArgs CancelCommand = new PropertyChangedEventArgs(nameof(CancelCommand));
        public static readonly PropertyChangedEventArgs CategoryPath = new PropertyChangedEventArgs(nameof(CategoryPath));
        /// <summary>
        /// Command and CommandParameter each announce only their own name. When both values change,
        /// each must be raised separately.
        /// </summary>
        public static readonly PropertyChangedEventArgs Command = new PropertyChangedEventArgs(nameof(Command));
        public static readonly PropertyChangedEventArgs CommandParameter = new PropertyChangedEventArgs(nameof(CommandParameter));
        public static readonly PropertyChangedEventArgs Content = new PropertyChangedEventArgs(nameof(Content));
        public static readonly PropertyChangedEventArgs DeleteItemCmd = new PropertyChangedEventArgs(nameof(DeleteItemCmd));
        public static readonly PropertyChangedEventArgs DisplayName = new PropertyChangedEventArgs(nameof(DisplayName));
        /// <summary>
        /// PropertyName is "Id" with a capital I, unlike ModelPropertyNames.id, which is "id".
        /// Choose the one whose case matches the property actually raised.
        /// </summary>
        public static readonly PropertyChangedEventArgs Id = new PropertyChangedEventArgs(nameof(Id));
        public static readonly PropertyChangedEventArgs IsChecked = new PropertyChangedEventArgs(nameof(IsChecked));
        public static readonly PropertyChangedEventArgs IsMember = new PropertyChangedEventArgs(nameof(IsMember));
        public static readonly PropertyChangedEventArgs IsSelect = new PropertyChangedEventArgs(nameof(IsSelect));
        public static readonly PropertyChangedEventArgs IsVisible = new PropertyChangedEventArgs(nameof(IsVisible));
        public static readonly PropertyChangedEventArgs LostFocusChanged = new PropertyChangedEventArgs(nameof(LostFocusChanged));
        public static readonly PropertyChangedEventArgs MemberBalance = new PropertyChangedEventArgs(nameof(MemberBalance));
        public static readonly PropertyChangedEventArgs MemberDetailCmd = new PropertyChangedEventArgs(nameof(MemberDetailCmd));
        public static readonly PropertyChangedEventArgs MemberInfo = new PropertyChangedEventArgs(nameof(MemberInfo));
        public static readonly PropertyChangedEventArgs NodeValue = new PropertyChangedEventArgs(nameof(NodeValue));
        public static readonly PropertyChangedEventArgs PaymentMethod = new PropertyChangedEventArgs(nameof(PaymentMethod));
        public static readonly PropertyChangedEventArgs PaymentOption = new PropertyChangedEventArgs(nameof(PaymentOption));
        public static readonly PropertyChangedEventArgs PayType = new PropertyChangedEventArgs(nameof(PayType));
        public static readonly PropertyChangedEventArgs Pmsign = new PropertyChangedEventArgs(nameof(Pmsign));
        public static readonly PropertyChangedEventArgs PosPayMode = new PropertyChangedEventArgs(nameof(PosPayMode));
        public static readonly PropertyChangedEventArgs RightName = new PropertyChangedEventArgs(nameof(RightName));
        public static readonly PropertyChangedEventArgs RightPrice = new PropertyChangedEventArgs(nameof(RightPrice));
        public static readonly PropertyChangedEventArgs ShortcutKey = new PropertyChangedEventArgs(nameof(ShortcutKey));
        public static readonly PropertyChangedEventArgs ShowChildNode = new PropertyChangedEventArgs(nameof(ShowChildNode));
        public static readonly PropertyChangedEventArgs Tag = new PropertyChangedEventArgs(nameof(Tag));
        /// <summary>
        /// Title yields "Title", while ModelPropertyNames.title yields "title". Handlers that
        /// compare PropertyName see these as different names.
        /// </summary>
        public static readonly PropertyChangedEventArgs Title = new PropertyChangedEventArgs(nameof(Title));
    }
}

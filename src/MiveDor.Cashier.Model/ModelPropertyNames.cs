/*
 * Holds one string constant per property name, each set by nameof to the exact text of its own
 * identifier, so a property-changed notification can name a property without a hand-typed literal.
 * The class is static and holds no state; callers only read the constants. Because the value is
 * the identifier itself, renaming a constant also changes the name it announces. Because the
 * members are const, their text is compiled into every caller, so callers must be rebuilt after a
 * change.
 */
namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 模型属性名，属性变更通知使用
    /// </summary>
    public static class ModelPropertyNames
    {
        /// <summary>
        /// The list is kept in case-insensitive alphabetical order, which makes a new name easy to
        /// place. A duplicate identifier would not compile.
        /// </summary>
        public const string BarCode = nameof(BarCode);
        /// <summary>
        /// C# names are case-sensitive, so lowercase members such as baseKey sit beside capitalized
        /// ones such as BarCode. Each yields a string in its own exact case, and the case must
        /// match the property being announced.
        /// </summary>
        public const string baseKey = nameof(baseKey);
        public const string baseName = nameof(baseName);
        public const string baseValue = nameof(baseValue);
        public const string beginTime = nameof(beginTime);
        public const string createDate = nameof(createDate);
        public const string createUser = nameof(createUser);
        public const string days = nameof(days);
        public const string enabled = nameof(enabled);
        public const string endTime = nameof(endTime);
        public const string id = nameof(id);
        public const string images = nameof(images);
        public const string Index = nameof(Index);
        public const string IsEnableSencondView = nameof(IsEnableSencondView);
        /// <summary>
        /// Spelled exactly like the isPlusMember property of QueryMemberModel, so it can announce a
        /// change to that property.
        /// </summary>
        public const string isPlusMember = nameof(isPlusMember);
        public const string IsShowWeight = nameof(IsShowWeight);
        public const string levelName = nameof(levelName);
        public const string markId = nameof(markId);
        public const string markType = nameof(markType);
        public const string mediaType = nameof(mediaType);
        public const string memberName = nameof(memberName);
        public const string memo = nameof(memo);
        public const string modifyDate = nameof(modifyDate);
        public const string modifyUser = nameof(modifyUser);
        public const string parentId = nameof(parentId);
        public const string phone = nameof(phone);
        public const string pointAmount = nameof(pointAmount);
        public const string ProductName = nameof(ProductName);
        public const string rawFileName = nameof(rawFileName);
        public const string RecivableAmount = nameof(RecivableAmount);
        public const string SalePrice = nameof(SalePrice);
        public const string showNumber = nameof(showNumber);
        public const string ShufflingTime = nameof(ShufflingTime);
        public const string SpecId = nameof(SpecId);
        public const string SpecName = nameof(SpecName);
        public const string sysType = nameof(sysType);
        public const string tenantId = nameof(tenantId);
        public const string title = nameof(title);
        /// <summary>
        /// Matches QueryMemberModel.totalBalanceAmount letter for letter.
        /// </summary>
        public const string totalBalanceAmount = nameof(totalBalanceAmount);
        public const string totalBalancePoint = nameof(totalBalancePoint);
        public const string totalDiscountAmount = nameof(totalDiscountAmount);
        public const string totalOriAmount = nameof(totalOriAmount);
        public const string totalQuantity = nameof(totalQuantity);
        public const string totalRecivableAmount = nameof(totalRecivableAmount);
        public const string UnitName = nameof(UnitName);
        public const string video = nameof(video);
    }
}

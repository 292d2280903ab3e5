using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Model.Enums
{
    public enum AiVendor
    {
        /// <summary>
        /// Order, not the declaration position, controls the display sequence; the Name value is
        /// the displayed name.
        /// </summary>
        [EnumMeta(Name = "由由", Order = 0)]
        Evdaren,

        [EnumMeta(Name = "食方", Order = 1)]
        SFAI
    }
}

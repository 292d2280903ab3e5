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
        SFAI,

        /// <summary>
        /// Fallback the AI setting screen parses to when the selected key is unknown. It has no
        /// EnumMeta, so it is not offered in the vendor list, and no service manager exists for it.
        /// </summary>
        GyAi,

        // Names the service code (022) uses that match no member above; next free values.
        Baidu = 3,
        UnDefined = 4,
    }
}

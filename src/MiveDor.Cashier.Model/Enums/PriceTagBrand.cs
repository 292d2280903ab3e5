using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 电子价签品牌生产商
    /// </summary>
    public enum PriceTagBrand
    {
        /// <summary>
        /// Order equals the numeric value for every brand, so display order and value order agree.
        /// </summary>
        [EnumMeta(Name = "None", Order = 0)]
        None = 0,

        [EnumMeta(Name = "小飞", Order = 1)]
        Fly = 1,

        [EnumMeta(Name = "汉朔", Order = 2)]
        Handshow = 2,

        [EnumMeta(Name = "易捷通", Order = 3)]
        Egetong = 3,

        /// <summary>
        /// The brand that goes through the signed (UID + Seed) batch API, i.e. Fly; no EnumMeta,
        /// so the brand list is unchanged.
        /// </summary>
        Evdaren = Fly,

        // Other names the service code (022) uses for the members above.
        Uerp = Fly,
    }
}

/*
 * Tags each scale model number with its implementing type through ServiceProviderAttribute. The
 * numbers are explicit and skip 3, so casting a stored 3 gives a value with no named member.
 */
using MiveDor.Cashier.Infrastructure.Attr;

namespace MiveDor.Cashier.Device.Weight.Enums
{
    public enum ScaleModelType
    {
        [ServiceProviderAttribute(typeof(ZhongQiAioScale))]
        ZhongQi = 0,


        [ServiceProviderAttribute(typeof(PricingScales.DaHua.DaHuaAcsPricingScale))]
        ACS = 1,

        [ServiceProviderAttribute(typeof(PricingScales.AclasOs2xScale))]
        OS2X = 2,

        [ServiceProviderAttribute(typeof(RongDNew_PC))]
        RongDNew_PC = 4,

        [ServiceProviderAttribute(typeof(QiHuaScale))]
        QiHua = 5,

        /// <summary>
        /// From here on, the providers are named through Scale.PricingScales instead of
        /// PricingScales.
        /// </summary>
        [ServiceProviderAttribute(typeof(Scale.PricingScales.BLS_RSA1560WNScale))]
        BRS = 6,


        [ServiceProviderAttribute(typeof(Scale.PricingScales.WinTecACSScale))]
        ZKYT = 7,

        [ServiceProviderAttribute(typeof(Scale.PricingScales.ToLiDuoArivaSScale))]
        TLDR = 8,


        [ServiceProviderAttribute(typeof(Scale.PricingScales.TuoLiDACSVIVAScale))]
        TLDV = 9,

        [ServiceProviderAttribute(typeof(Scale.PricingScales.TuoLiDFreshStarScale))]
        FRST = 10,
    }
}

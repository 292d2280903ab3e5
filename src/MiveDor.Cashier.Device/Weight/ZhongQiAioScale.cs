/*
 * Builds the ZhongQi all-in-one scale by giving AioScale a YaoHuaPricingScale as its weighing
 * part.
 */
using MiveDor.Cashier.Device.Weight.AioScales;

namespace MiveDor.Cashier.Device.Weight
{
    /// <summary>
    /// 中崎一体秤
    /// <para>秤体由中崎电子秤驱动(ZQEB)访问，即YaoHuaPricingScale</para>
    /// </summary>
    public class ZhongQiAioScale : AioScale
    {
        public ZhongQiAioScale() : base(new YaoHuaPricingScale())
        {
        }
    }
}

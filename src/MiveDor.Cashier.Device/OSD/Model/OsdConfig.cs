/*
 * Holds the overlay settings: the address inherited from IpAndPort, an enabled flag, the line
 * count, the brand and the text start coordinates.
 */
namespace MiveDor.Cashier.Device.OSD.Model
{
    /// <summary>
    /// 叠加器配置
    /// </summary>
    public class OsdConfig : IpAndPort
    {
        /// <summary>
        /// 是否开启
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// 设置显示行数(0~16)
        /// </summary>
        public int MaxLines { get; set; }

        /// <summary>
        /// 叠加器品牌
        /// </summary>
        public OsdBrand Brand { get; set; }

        public int StartX { get; set; }

        public int StartY { get; set; }

        /// <summary>
        /// 默认配置
        /// </summary>
        public static OsdConfig Default
        {
            get
            {
                // Each read builds a new object, so changing one default does not affect another.
                // Ip is left unset, so CheckIpAndPort rejects it until an address is filled in.
                return new OsdConfig
                {
                    Brand = OsdBrand.DiJie,
                    MaxLines = 16,
                    IsEnabled = false,
                    Port = 6605
                };
            }
        }
    }
}

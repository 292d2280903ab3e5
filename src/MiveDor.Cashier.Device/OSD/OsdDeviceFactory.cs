/*
 * Maps an overlay brand to a device implementation. Only OsdBrand.DiJie is handled, and any other
 * brand throws NotImplementedException with the brand's description in the message.
 */
using MiveDor.Cashier.Device.OSD.Brands;
using MiveDor.Cashier.Device.OSD.Model;
using System;

namespace MiveDor.Cashier.Device.OSD
{
    /// <summary>
    /// 叠加器设备工厂
    /// </summary>
    public static class OsdDeviceFactory
    {
        /// <summary>
        /// 根据叠加器品牌获取叠加器设备
        /// </summary>
        /// <param name="brand">叠加器品牌</param>
        public static IOsdDevice CreateOsdDevice(OsdBrand brand)
        {
            switch (brand)
            {
                case OsdBrand.DiJie:
                    // Each call creates a new device, and each one starts its own background
                    // sender thread.
                    return new DiJieOsdDevice();
                default:
                    throw new System.NotImplementedException("叠加器品牌[" + brand.GetDescription() + "]未实现");
            }
        }
    }
}

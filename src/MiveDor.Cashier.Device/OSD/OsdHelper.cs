/*
 * Validates the address shared by the connect, clear and show parameters: a non-null object, a
 * non-empty IP in valid form, and a positive port, with the first failing Assert stopping the
 * check.
 */
using MiveDor.Cashier.Device.OSD.Model;
using MiveDor.Cashier.Infrastructure.Validation;

namespace MiveDor.Cashier.Device.OSD
{
    /// <summary>
    /// 叠加器帮助类
    /// </summary>
    public static class OsdHelper
    {
        /// <summary>
        /// 检查IP和端口
        /// </summary>
        public static void CheckIpAndPort(IpAndPort param)
        {
            Assert.NotNull(param, "IP与端口参数不能为空");
            Assert.NotNullAndEmpty(param.Ip, "ip地址不能为空");
            Assert.IsIp(param.Ip, "IP地址错误");
            Assert.GreaterThanZero(param.Port, "端口必须大于0");
        }
    }
}

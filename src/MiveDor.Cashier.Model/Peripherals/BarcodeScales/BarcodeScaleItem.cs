using System;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.Enums.Peripherals;

namespace MiveDor.Cashier.Model.Peripherals.BarcodeScales
{
    /// <summary>
    /// 条码秤
    /// </summary>
    public class BarcodeScaleItem
    {

        /// <summary>
        /// 秤Id
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 秤型号
        /// </summary>
        public BarCodeScaleModel ScaleModel { get; set; }
        /// <summary>
        /// IP地址
        /// </summary>
        public string IpAddress { get; set; }
        /// <summary>
        /// 端口
        /// </summary>
        public string Port { get; set; }
        /// <summary>
        /// 启用热键
        /// </summary>
        public bool EnableHotKey { get; set; } = true;

        /// <summary>
        /// 获取超友好的标识
        /// 如：条码秤[耀华13 192.168.199.188]
        /// </summary>
        /// <returns></returns>
        public string GetFriendlyTag()
        {
            // The colon is added only when Port has text. With no port the tag ends at the
            // address. With Port 5001 the address is followed by ":5001".
            string portStr = Port.IsNotNullAndEmpty() ? ":" + Port : "";
            return $"条码秤[{ScaleModel.GetDescription()} {IpAddress}{portStr}]";
        }
    }
}

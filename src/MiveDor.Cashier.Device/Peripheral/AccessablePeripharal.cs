using MiveDor.Cashier.Device.Transport;
using MiveDor.Cashier.Device.Transport.Peripheral;

namespace MiveDor.Cashier.Device.Peripheral
{
    /// <summary>
    /// 可访问的外设
    /// </summary>
    public abstract class AccessablePeripharal
    {
        /// <summary>
        /// 外设类型
        /// </summary>
        public abstract PeripheralType PeripheralType { get; }

        /// <summary>
        /// 数据传输对象
        /// </summary>
        public IDataTransport Transport { get; set; }
    }
}

using MiveDor.Cashier.Device.Transport;
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Infrastructure.Validation;

namespace MiveDor.Cashier.Device.Weight
{
    /// <summary>
    /// 通过传输层(串口等)收发数据的计价秤：取重时读出传输层缓存的全部数据，由子类按秤的协议解析
    /// </summary>
    public abstract class TransportPricingScale : PricingScale
    {
        /// <summary>
        /// 打开端口
        /// 并重写操作保证线程安全
        /// </summary>
        protected override bool OpenCustom(PortParam portParam)
        {
            return OpenSafe(() =>
            {
                ValidationUtil.RequireNotNull(portParam, "请指定计价秤端口参数");
                // The transport is created once and kept, so a reopen uses the same one.
                if (Transport == null)
                {
                    Transport = DataTransportFactory.GetTransport(portParam.PortType);
                }
                if (!Transport.Open(PeripheralType, portParam))
                {
                    return false;
                }
                OnOpenSuccess();
                return true;
            });
        }

        /// <summary>
        /// 关闭端口
        /// </summary>
        protected override void CloseCustom()
        {
            CloseSafe(() => Transport?.Close());
        }

        /// <summary>
        /// Everything received since the last read is handed to ResolveWeightData, which takes the
        /// newest complete frame from it.
        /// </summary>
        protected override WeightData GetWeightInternal()
        {
            OnWeightGetting();
            byte[] bytes = Transport.ReadAll();
            return ResolveWeightData(bytes);
        }

        /// <summary>
        /// 端口打开后(如向秤发送初始化命令)
        /// </summary>
        protected virtual void OnOpenSuccess()
        {
        }

        /// <summary>
        /// 读取重量前(如向秤发送取重命令)；主动上报重量的秤无需处理
        /// </summary>
        protected virtual void OnWeightGetting()
        {
        }

        /// <summary>
        /// 从收到的数据中解析重量
        /// </summary>
        /// <param name="bytes">收到的数据</param>
        /// <returns>重量数据，无法解析时返回WeightData.Error</returns>
        public abstract WeightData ResolveWeightData(byte[] bytes);
    }
}

using MiveDor.Cashier.Device.Peripheral;

namespace MiveDor.Cashier.Device.Weight
{
    /// <summary>
    /// 计价秤：可打开的端口加上秤的操作(清零、去皮、取重、开钱箱)
    /// </summary>
    public interface IPricingScale : IOpenable, IPricingScaleFunction
    {
    }
}

namespace MiveDor.Cashier.Service.Interface
{
    /// <summary>
    /// 电子发票服务
    /// </summary>
    public interface IElectronicInvoiceService : IService
    {
    }
}

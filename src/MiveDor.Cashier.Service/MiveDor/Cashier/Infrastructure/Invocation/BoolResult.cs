namespace MiveDor.Cashier.Infrastructure.Invocation
{
    /// <summary>
    /// 只表示成功与否（附带失败原因）的调用结果，新建时为失败
    /// </summary>
    public class BoolResult : InvokeResult
    {
    }
}

using System;

namespace MiveDor.Cashier.Interfaces
{
    /// <summary>
    /// 在界面线程上执行操作
    /// </summary>
    public interface IDispatcherService
    {
        /// <summary>
        /// 异步投递到界面线程
        /// </summary>
        void BeginInvoke(Action action);

        /// <summary>
        /// 在界面线程上同步执行
        /// </summary>
        void Invoke(Action action);
    }
}

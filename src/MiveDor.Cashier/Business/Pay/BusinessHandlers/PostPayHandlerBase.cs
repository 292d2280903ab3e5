/*
 * Template base for post-payment handlers: the public OnSuccess and OnFailed, which PostPayManager
 * calls, forward to the abstract core steps each subclass implements. The base adds nothing around
 * them, so exceptions reach the caller.
 */
using NLog;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Service.Pay;

namespace MiveDor.Cashier.Business.Pay.BusinessHandlers
{
    /// <summary>
    /// 领域订单相关的处理器
    /// 理论上发生在以下场景：
    /// 1.流水被异步验证成功
    /// 1.主动验证成功（流水）
    /// </summary>
    public abstract class PostPayHandlerBase : IPostPayHandler
    {
        protected abstract void OnSuccessCore(PostPayEventArgs args);
        protected abstract void OnFailedCore(PostPayEventArgs args);
        private readonly ErrorOrderService errorOrderService = new ErrorOrderService();

        public void OnSuccess(PostPayEventArgs args)
        {
            OnSuccessCore(args);
        }

        public void OnFailed(PostPayEventArgs args)
        {
            OnFailedCore(args);
        }
    }
}

using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.IO;
using MiveDor.Cashier.Model.Common;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Service.Hub.Ai.Model;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.Hub.Ai
{
    /// <summary>
    /// Implementations are also service managers and URL installers, so lifecycle and install calls
    /// come from those contracts.
    /// </summary>
    public interface IAiServiceManager : IServiceManager, IUrlInstall
    {
        /// <summary>
        /// 已激活
        /// </summary>
        bool IsActivated { get; }
        /// <summary>
        /// 已准备好
        /// </summary>
        bool IsReady { get; }

        /// <summary>
        /// 激活
        /// </summary>
        /// <param name="activateParam"></param>
        /// <returns></returns>
        FlatApiResult Activate(AiActivateParam activateParam);

        /// <summary>
        /// 获取状态
        /// </summary>
        /// <returns></returns>
        AiServcieState GetState();

        /// <summary>
        /// 推送产品
        /// </summary>
        /// <param name="products"></param>
        void SyncProducts(IEnumerable<AiProduct> products);

        /// <summary>
        /// 匹配
        /// </summary>
        /// <param name="matchParam"></param>
        /// <returns></returns>
        AiMatchResult Match(AiMatchParam matchParam);

        /// <summary>
        /// 标记样本
        /// </summary>
        /// <param name="markParam"></param>
        /// <returns></returns>
        FlatApiResult Mark(AiMarkParam markParam);
    }
}

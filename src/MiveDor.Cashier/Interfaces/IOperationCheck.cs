using System;
using System.Threading.Tasks;
using MiveDor.Cashier.Model.RequestParam.Pay;

namespace MiveDor.Cashier.Interfaces
{
    /// <summary>
    /// 操作前的激活、鉴权与离线检查
    /// </summary>
    public interface IOperationCheck
    {
        /// <summary>
        /// 激活与鉴权检查
        /// </summary>
        Task ActivetionCheck(int opType = 0);

        /// <summary>
        /// 鉴权开启检查
        /// </summary>
        Task AccessCheck(int opType, Action<object> breakCallBack = null, object obj = null);

        /// <summary>
        /// 授权扫品验证
        /// </summary>
        Task<MobilePayAuthResult> CheckPayAuth(string type);

        /// <summary>
        /// 离线模式功能限制
        /// </summary>
        void OfflineFuncCheck();

        /// <summary>
        /// 页面操作前的检查
        /// </summary>
        void OperationCheck<T>(T viewModel);
    }
}

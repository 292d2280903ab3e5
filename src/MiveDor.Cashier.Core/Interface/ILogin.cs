using MiveDor.Cashier.Model.Login;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Core.Interface
{
    /// <summary>
    /// The factory returns implementations of this. CanStartLogin reports whether AttemptLoginAsync
    /// may begin.
    /// </summary>
    public interface ILogin
    {
        /// <summary>
        /// 是否可以开始登录
        /// </summary>
        /// <returns></returns>
        bool CanStartLogin();

        /// <summary>
        /// 尝试登录
        /// </summary>
        /// <returns></returns>
        Task<LoginResult> AttemptLoginAsync();
    }
}

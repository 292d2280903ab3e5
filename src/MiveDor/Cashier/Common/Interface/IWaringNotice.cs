/*
 * Async contract for showing a global message; isAll defaults to true.
 */
using System.Threading.Tasks;

namespace MiveDor.Cashier.Common.Interface
{
    /// <summary>
    /// 全局提示接口
    /// </summary>
    public interface IWaringNotice
    {
        Task NoticeMSgAsync(string msg, bool isAll = true);
    }
}

/*
 * Acts on update information supplied for this program.
 */
using MiveDor.Cashier.Model.CheckUpdate;

namespace MiveDor.Cashier.Interfaces
{
    /// <summary>
    /// 程序更新检查
    /// </summary>
    public interface IPosUpdateCheck
    {
        void CheckUpdate(UpdateInfoModel res);
    }
}

/*
 * Defines a single activation kind, ByAgentId, with value zero.
 */
namespace MiveDor.Cashier.Service.ServerApi.Model
{
    public enum OemActivateType
    {
        /// <summary>
        /// 根据应用Id
        /// </summary>
        ByAgentId,
    }
}

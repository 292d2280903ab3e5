/*
 * Lets a page veto its own closing.
 */
namespace MiveDor.Cashier.Interfaces
{
    /// <summary>
    /// 页面关闭前的校验，返回false时不关闭
    /// </summary>
    public interface IPreValidateExit
    {
        bool ValidateExit();
    }
}

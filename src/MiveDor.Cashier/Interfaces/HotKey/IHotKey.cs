/*
 * Defines a page's hot-key registration and release.
 */
namespace MiveDor.Cashier.Interfaces.HotKey
{
    /// <summary>
    /// 页面快捷键的注册与注销
    /// </summary>
    public interface IHotKey
    {
        void RegisterHotHey();

        void UnRegisterHotHey();
    }
}

/*
 * Shortcut to the shared LangManager instance: returns the text for a key, or the key itself.
 */
namespace MiveDor.Cashier.Common.Services
{
    /// <summary>
    /// 按键取文本，同LangManager
    /// </summary>
    public static class LangHelper
    {
        public static string GetStringLang(string key)
        {
            return LangManager.GetInstance().GetLangByKey(key);
        }
    }
}

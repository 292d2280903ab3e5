using System.Windows.Input;

namespace TKeyboard.Share.Helper
{
    /// <summary>
    /// 大写锁定
    /// </summary>
    public static class CapsLockHelper
    {
        private const ushort VK_CAPITAL = 0x14;

        /// <summary>
        /// 关闭大写锁定(已关闭时不做任何事)
        /// </summary>
        public static void TurnOffCapsLock()
        {
            if (Keyboard.IsKeyToggled(Key.CapsLock))
            {
                KeyBoardHelper.SendVirtualKey(VK_CAPITAL);
            }
        }
    }
}

using MiveDor.Cashier.Model.Enums;
using System.Runtime.InteropServices;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// This wraps user32 keybd_event. The simulated keys go to whichever window has system keyboard
    /// focus, not to a particular control.
    /// </summary>
    public class KeyBoard_Event
    {
        //键盘事件
        [DllImport("user32.dll", EntryPoint = "keybd_event", SetLastError = true)]
        public static extern void keybd_event(
        byte bVk,    //虚拟键值
        byte bScan, // 一般为0
        int dwFlags,  //这里是整数类型 0 为按下，2为释放
        int dwExtraInfo  //这里是整数类型 一般情况下设成为 0
        );

        /// <summary>
        /// 键盘按下
        /// </summary>
        public const int KeyDown = 0x0000;
        /// <summary>
        /// 键盘弹起
        /// </summary>
        public const int KeyUp = 0x0002;
        /// <summary>
        /// 键盘按键-回车
        /// </summary>
        public const string KeyEnter = "-3";
        /// <summary>
        /// 键盘按键-删除
        /// </summary>
        public const string KeyDelete = "-1";
        /// <summary>
        /// 键盘按键-清空
        /// </summary>
        public const string KeyClear = "-2";

        #region 判断键盘状态
        /// <summary>
        /// 键盘状态
        /// </summary>
        /// <param name="nVirtKey"></param>
        /// <returns></returns>
        [DllImport("user32.dll", EntryPoint = "GetKeyState")]
        static extern short GetKeyState(VirtualKeyStates nVirtKey);
        /// <summary>
        /// 判断键盘是否按下或开关状态为开
        /// </summary>
        /// <param name="testKey">键位</param>
        /// <returns>布尔值</returns>
        public static bool IsKeyPressed(VirtualKeyStates testKey)
        {
            bool keyPressed = false;
            // GetKeyState returns a negative value while the key is down, and sets the low bit
            // when the key is toggled on.
            short result = KeyBoard_Event.GetKeyState(testKey);
            // The whole value is matched: 0 means up and off, 1 means up and on. Any other value
            // counts as pressed, so for Caps Lock, holding the key down also counts as on.
            switch (result)
            {
                case 0:
                    // 指定的键没有被按下，并且它的开关状态为关（0）
                    // "Key Up - Toggle Off"
                    keyPressed = false;
                    break;
                case 1:
                    // 指定的键没有被按下，但是它的开关状态为开（1）
                    //  "Key Up - Toggle On"
                    keyPressed = true;
                    break;
                default:
                    // 指定的键被按下（无论它的开关状态是开还是关，都返回负数）
                    // "Key Down" 
                    keyPressed = true;
                    break;
            }
            return keyPressed;
        }
        #endregion
    }
}

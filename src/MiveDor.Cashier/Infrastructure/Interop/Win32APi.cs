/*
 * Declares P/Invoke entry points into user32, kernel32 and gdi32, plus a few Win32 message
 * constants. The entry points cover window titles, hotkeys, global atoms, GDI objects, keyboard
 * state, synthesized key events, and window activation and focus. Each of the three status
 * properties takes a fresh 256-byte snapshot with GetKeyboardState and tests one virtual-key byte,
 * so it reflects the keyboard state as seen by the calling thread.
 */
using System;
using System.Runtime.InteropServices;

namespace MiveDor.Cashier.Infrastructure.Interop {
    /// <summary>
    /// APi函数声明
    /// </summary>
    public class Win32APi {
        /// <summary>
        /// Message sent when an inactive window is clicked; answering it with MA_NOACTIVATE keeps
        /// the window from being activated.
        /// </summary>
        public const  int WM_MOUSEACTIVATE = 0x0021;
        public const  int MA_NOACTIVATE = 3;
        
        /// <summary>
        /// WM_HOTKEY, posted to the window given to RegisterHotKey when that hotkey is pressed.
        /// </summary>
        public  const int WmHotkey = 0x0312;
        
        //用于更改指定窗口标题栏的文本
        [DllImport("User32.Dll", EntryPoint = "SetWindowText")]
        public static extern void SetWindowText(int h, string s);
        
        #region Local

        /// <summary>
        /// Bit flags combined with | for RegisterHotKey's modifier argument; Alt, Ctrl, Shift and
        /// WindowsKey match the Win32 MOD_ values.
        /// </summary>
        [Flags]
        public enum KeyModifiers  {
            None = 0,
            Alt = 0x0001,
            Ctrl = 0x0002,
            Shift = 0x0004,
            WindowsKey = 0x0008,
            Enter = 0x0009
        }

        /// <summary>
        /// 注册快捷键
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool RegisterHotKey(IntPtr hWnd, int id, KeyModifiers fsModifiers, int vk);

        /// <summary>
        /// 注销快捷键
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        /// <summary>
        /// 添加原子
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        public static extern short GlobalAddAtom(string lpString);
        /// <summary>
        /// 释放原子
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        public static extern short GlobalDeleteAtom(short nAtom);

        /// <summary>
        /// Returns one capability of a device context, selected by Index.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, int Index);

        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// 获取键盘数组
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetKeyboardState(byte[] pbKeyState);

        /// <summary>
        /// 大小写是否锁定
        /// </summary>
        public static bool CapsLockStatus {
            get {
                // GetKeyboardState fills one byte per virtual-key code; the high bit marks a key
                // held down and the low bit a toggled key.
                byte[] retval = new byte[256];
                GetKeyboardState(retval);
                // 0x14 is VK_CAPITAL; comparing with 1 holds when Caps Lock is toggled on and the
                // key is not being held at that moment.
                return (retval[0x14] == 1);
            }
        }

        /// <summary>
        /// 0x10 is VK_SHIFT; the test is true when bit 7 (the down state) is set, i.e. the key is
        /// held down.
        /// </summary>
        public static bool ShiftStatus {
            get {
                byte[] retval = new byte[256];
                GetKeyboardState(retval);
                return ((retval[0x10] & 0x80) != 0);
            }
        }

        /// <summary>
        /// 0x11 is VK_CONTROL; the same down-state (bit 7) test applies.
        /// </summary>
        public static bool ContrlStatus {
            get {
                byte[] retval = new byte[256];
                GetKeyboardState(retval);
                return ((retval[0x11] & 0x80) != 0);
            }
        }

        /// <summary>
        /// Synthesizes a press or release of virtual key bVk, chosen through dwFlags.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern void keybd_event(
            byte bVk,
            byte bScan,
            int dwFlags,
            int dwExtraInfo
        );

        #endregion

        [DllImport("user32.dll")]
        public static extern IntPtr GetActiveWindow();

        /// <summary>
        ///  Sets the foreground window. 前置窗体
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr ptr);

        /// <summary>
        /// 设置输入光标
        /// </summary>
        [DllImport("user32")]
        public static extern IntPtr SetFocus(IntPtr hWnd);
    }
}

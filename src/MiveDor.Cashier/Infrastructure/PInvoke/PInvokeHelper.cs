/*
 * Declares user32 keyboard and window functions and combines three of them to find the input
 * language of the window the user is currently working in.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace MiveDor.Cashier.Infrastructure.PInvoke
{
  /// <summary>
  /// Windows API 的声明
  /// </summary>
  public class PInvokeHelper
  {
    [DllImport("User32.dll")]
    public static extern void keybd_event(byte bVK, byte bScan, int dwFlags, int dwExtraInfo);

    [DllImport("user32.dll")]
    public static extern int GetKeyboardState(Byte[] pbKeyState);

    [DllImport("user32.dll")]
    public static extern IntPtr GetKeyboardLayout(uint idThread);

    [DllImport("user32.dll")]
    public static extern uint GetWindowThreadProcessId(IntPtr hWnd, IntPtr ProcessId);

    [DllImport("user32.dll")]
    static extern IntPtr GetForegroundWindow();

    // 获取当前输入语言
    public static CultureInfo GetCurrentInputLanguage()
    {
      // Uses the thread that owns the foreground window, so the layout is the one of the
      // application being typed into, not of this process.
      uint threadid = GetWindowThreadProcessId(GetForegroundWindow(), IntPtr.Zero);
      // The low word of the keyboard layout handle is the language identifier; e.g. a US English
      // layout 0x04090409 masks to 0x0409, which gives en-US.
      int KeyboardLayout = GetKeyboardLayout(threadid).ToInt32() & 0xFFFF;
      return new CultureInfo(KeyboardLayout);
    }
  }
}

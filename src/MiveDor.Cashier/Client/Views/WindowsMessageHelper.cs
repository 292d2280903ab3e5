/*
 * Hooks a WPF window's Win32 message procedure and rewrites the WM_GETMINMAXINFO reply so that
 * maximizing fills the work area of the monitor the window is on, not the full screen.
 * MainView_SourceInitialized must be attached to the window's SourceInitialized event, because the
 * window handle and its HwndSource exist only from then on. Each WM_GETMINMAXINFO is routed to
 * WmGetMinMaxInfo, which copies the native MINMAXINFO out of lParam, edits the max position and
 * size, and writes it back.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace MiveDor.Cashier.Client.Views;

/// <summary>
/// 主窗口消息处理：最大化时窗口大小限制在所在屏幕的工作区内
/// </summary>
public class WindowsMessageHelper
{
    private const int WM_GETMINMAXINFO = 0x0024;

    private readonly Window _window;

    public WindowsMessageHelper(Window window)
    {
        _window = window;
    }

    public void MainView_SourceInitialized(object sender, EventArgs e)
    {
        var handle = new WindowInteropHelper(_window).Handle;
        // If no HwndSource is found for the handle, the null-conditional skips the hook and
        // maximizing keeps the default behavior.
        HwndSource.FromHwnd(handle)?.AddHook(WindowProc);
    }

    private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
        if (msg == WM_GETMINMAXINFO)
        {
            WmGetMinMaxInfo(hwnd, lParam);
        }
        // handled is left false, so the default window procedure still processes the message, now
        // seeing the edited MINMAXINFO.
        return IntPtr.Zero;
    }

    private static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
    {
        var mmi = Marshal.PtrToStructure<MINMAXINFO>(lParam);
        var screen = System.Windows.Forms.Screen.FromHandle(hwnd);
        var workArea = screen.WorkingArea;
        var monitorArea = screen.Bounds;
        // The max position is relative to the monitor's own origin. For example, a 40-pixel
        // taskbar on the top edge gives workArea.Top - Bounds.Top = 40, so the maximized window
        // starts at y = 40.
        mmi.ptMaxPosition.x = Math.Abs(workArea.Left - monitorArea.Left);
        mmi.ptMaxPosition.y = Math.Abs(workArea.Top - monitorArea.Top);
        mmi.ptMaxSize.x = Math.Abs(workArea.Right - workArea.Left);
        mmi.ptMaxSize.y = Math.Abs(workArea.Bottom - workArea.Top);
        // PtrToStructure returned a copy, so without this write-back the edits would never reach
        // Windows.
        Marshal.StructureToPtr(mmi, lParam, true);
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct POINT
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// The field order must match the native MINMAXINFO layout exactly, since this struct is
    /// marshaled straight from and to the message's lParam.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct MINMAXINFO
    {
        public POINT ptReserved;
        public POINT ptMaxSize;
        public POINT ptMaxPosition;
        public POINT ptMinTrackSize;
        public POINT ptMaxTrackSize;
    }
}

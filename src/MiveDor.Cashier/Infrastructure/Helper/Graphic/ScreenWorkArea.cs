/*
 * Reads screen metrics through GDI and the registry. Each property gets the screen device context
 * with GetDC, queries GetDeviceCaps and releases the context again, so values are fetched fresh on
 * every access and nothing is cached. ScaleX and ScaleY divide the physical desktop resolution by
 * the reported resolution to get the display scaling ratio. GetScreenSize walks the WMI monitor
 * list and reads each monitor's EDID block from the registry to get its physical size.
 */
using MiveDor.Cashier.Infrastructure.Logging;
using System;
using System.Management;
using System.Runtime.InteropServices;
using System.Drawing;
using Microsoft.Win32;

namespace MiveDor.Cashier.Infrastructure.Helper.Graphic;

public class ScreenWorkArea : LogBase
{
    /// <summary>
    /// These are GetDeviceCaps index values from the Windows SDK. HORZRES/VERTRES give the reported
    /// pixel size, LOGPIXELS gives the logical DPI, and DESKTOPHORZRES/DESKTOPVERTRES give the
    /// physical desktop size.
    /// </summary>
    const int HORZRES = 8;
    const int VERTRES = 10;
    const int LOGPIXELSX = 88;
    const int LOGPIXELSY = 90;
    const int DESKTOPVERTRES = 117;
    const int DESKTOPHORZRES = 118;
    public static int PixelsPerXLogicalInch;
    public static int PixelsPerYLogicalInch;
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetDC")]
    static extern IntPtr GetDC(IntPtr ptr);
    [System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
    static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "ReleaseDC")]
    static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDc);
    //获得屏幕工作区域大小  
    public static System.Drawing.Size WorkingArea
    {
        get
        {
            // GetDC(IntPtr.Zero) returns the DC for the whole screen. Each GetDC here is paired
            // with ReleaseDC on the same handle so the DC is returned.
            IntPtr deskDC = GetDC(IntPtr.Zero);
            System.Drawing.Size desktopWorkingArea = new System.Drawing.Size();
            desktopWorkingArea.Width = GetDeviceCaps(deskDC, HORZRES);
            desktopWorkingArea.Height = GetDeviceCaps(deskDC, VERTRES);
            ReleaseDC(IntPtr.Zero, deskDC);
            return desktopWorkingArea;
        }
    }
    //获得屏幕分辨率  
    public static int DpiX
    {
        get
        {
            IntPtr deskDC = GetDC(IntPtr.Zero);
            int PixelsPerXLogicalInch = GetDeviceCaps(deskDC, LOGPIXELSX);
            ReleaseDC(IntPtr.Zero, deskDC);
            return PixelsPerXLogicalInch;
        }
    }
    //获得屏幕分辨率  
    public static int DpiY
    {
        get
        {
            IntPtr deskDC = GetDC(IntPtr.Zero);
            int PixelsPerYLogicalInch = GetDeviceCaps(deskDC, LOGPIXELSY);
            ReleaseDC(IntPtr.Zero, deskDC);
            return PixelsPerYLogicalInch;
        }
    }
    // 获取物理桌面尺寸  
    public static System.Drawing.Size DESKTOP(IntPtr intPtr)
    {
        // The DC comes from the given window handle and has to be released with that same handle,
        // so intPtr is passed to ReleaseDC as well.
        IntPtr deskDC = GetDC(intPtr);
        System.Drawing.Size desktopWorkingArea = new System.Drawing.Size();
        desktopWorkingArea.Width = GetDeviceCaps(deskDC, DESKTOPHORZRES);
        desktopWorkingArea.Height = GetDeviceCaps(deskDC, DESKTOPVERTRES);
        ReleaseDC(intPtr, deskDC);
        return desktopWorkingArea;
    }
    //计算缩放比例  
    public static float ScaleX
    {
        get
        {
            IntPtr hdc = GetDC(IntPtr.Zero);
            var x = GetDeviceCaps(hdc, DESKTOPHORZRES);
            var xx = GetDeviceCaps(hdc, HORZRES);
            // Example: a 1920-pixel physical desktop that HORZRES reports as 1536 gives 1.25,
            // meaning 125% scaling; equal values give 1.0.
            float ScreenScalingFactor = (float)GetDeviceCaps(hdc, DESKTOPHORZRES) / GetDeviceCaps(hdc, HORZRES);
            ReleaseDC(IntPtr.Zero, hdc);
            return ScreenScalingFactor; //返回缩放比例计算值   
        }
    }
    public static float ScaleY
    {
        get
        {
            IntPtr hdc = GetDC(IntPtr.Zero);
            float ScreenScalingFactor = (float)GetDeviceCaps(hdc, DESKTOPVERTRES) / GetDeviceCaps(hdc, VERTRES);
            ReleaseDC(IntPtr.Zero, hdc);
            return ScreenScalingFactor; //返回缩放比例计算值   
        }
    }
    //////////////获取物理屏幕大小
    /// <summary>
    /// 获取屏幕尺寸
    /// </summary>
    /// <returns>返回元组，第一个值为宽，第二个为高</returns>
    public static Tuple<int, int> GetScreenSize()
    {
        try
        {
            // 查询WMI获取显示器信息  
            ManagementClass mc = new ManagementClass("Win32_DesktopMonitor");
            // Holds the EDID of the last monitor whose registry key opened. A later monitor with
            // no EDID value sets it back to null.
            byte[] a = null;
            foreach (ManagementObject mo in mc.GetInstances())
            {

                String Id = mo.Properties["DeviceID"].Value.ToString();
                //以下这行是从注册表HKLM\System\CurrentControlSet\Enum\DISPLAY查找device的EDID值  
                var path = @"SYSTEM\CurrentControlSet\Enum\" + Id + @"\Device Parameters";
                using (RegistryKey rsg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path))
                {
                    if (rsg == null)
                    {
                        _logger.Info($"无法找到注册表路径: {path}");
                        continue;
                    }
                    a = (byte[])rsg.GetValue("EDID");
                    if (a == null)
                    {
                        _logger.Info($"无法找到EDID值在注册表路径: {path}");
                        continue;
                    }
                    // In an EDID block, bytes 21 and 22 are the maximum horizontal and vertical
                    // image size in centimetres.
                    _logger.Info($"此显示器的宽为{a[21]}，高为{a[22]}");
                }
            }
            // With several monitors, only the last one's size is returned; (0,0) means no EDID was
            // read.
            return a != null ? Tuple.Create((int)a[21], (int)a[22]) : Tuple.Create(0, 0);
        }
        catch (Exception ex)
        {
            // Any failure, such as a missing DeviceID or an EDID shorter than 23 bytes, also lands
            // here and returns (0,0).
            _logger.Info($"获取屏幕尺寸时发生错误: {ex.Message}");
            return Tuple.Create(0, 0);
        }
    }
}

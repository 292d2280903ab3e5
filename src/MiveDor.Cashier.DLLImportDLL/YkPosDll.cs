/*
 * Declares static P/Invoke bindings to the native library dll/YkPosdll.dll, with one C# method per
 * export for device open and close, printing, paper feed and cut, status and raw I/O. Each call
 * forwards to the same-named export and returns its int result unchanged, and the runtime loads
 * the library on the first call.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace MiveDor.Cashier.DLL.ImportDLL
{
    public class YkPosDll
    {
        /// <summary>
        /// The path is relative, so a file the loader cannot find surfaces as DllNotFoundException
        /// on the first call, not at startup.
        /// </summary>
        private const string dll = "dll/YkPosdll.dll";

       /// <summary>
       /// Imports without an explicit CallingConvention use the platform default, which on Windows
       /// is StdCall, the same as the explicit ones below.
       /// </summary>
       [DllImport(dll,EntryPoint = "YkOpenDevice")]
        public static extern int YkOpenDevice(int iport, int baud);
       [DllImport(dll, EntryPoint = "YkCloseDevice")] 
        public static extern int YkCloseDevice();
       [DllImport(dll, EntryPoint = "YkGetDeviceHandle")] 
        public static extern int YkGetDeviceHandle();
       [DllImport(dll,EntryPoint = "YkIsConnected")] 
        public static extern int YkIsConnected();
       [DllImport(dll, EntryPoint = "YkInitPrinter")]
        public static extern int YkInitPrinter();
       /// <summary>
       /// The StringBuilder goes out as a null-terminated ANSI char buffer, so characters outside
       /// the system code page may be replaced during conversion.
       /// </summary>
       [DllImport(dll, CharSet = CharSet. Ansi, CallingConvention = CallingConvention. StdCall, EntryPoint = "YkPrintStr")] 
        public static extern int YkPrintStr([MarshalAs(UnmanagedType.LPStr)]StringBuilder pstr);
       [DllImport(dll, CharSet = CharSet. Ansi, CallingConvention = CallingConvention. StdCall,EntryPoint = "YkPrintRasterBmp")] 
        public static extern int YkPrintRasterBmp(string bmpfile);
       [DllImport(dll, CharSet = CharSet. Ansi, CallingConvention = CallingConvention. StdCall, EntryPoint = "YkDownloadBitmapAndPrint")]
        public static extern int YkDownloadBitmapAndPrint(string bmpfile,int m);
       [DllImport(dll,EntryPoint = "YkFeedPaper")] 
        public static extern int YkFeedPaper();
       [DllImport(dll,EntryPoint = "YkGetStatus")] 
        public static extern int YkGetStatus(byte n);
       [DllImport(dll, EntryPoint = "YkGetPrinterStatus")]
        public static extern int YkGetPrinterStatus(byte n);
       [DllImport(dll, EntryPoint = "YkCutPaper")]
        public static extern int YkCutPaper(int m, int n);
       [DllImport(dll, EntryPoint = "YkSetCashBoxDriveMode")]
        public static extern int YkSetCashBoxDriveMode(int m, int t1, int t2);
       /// <summary>
       /// len is passed to the native side as given and is not compared with data.Length here.
       /// </summary>
       [DllImport(dll, EntryPoint = "YkDirectIO")]
        public static extern int YkDirectIO(byte[] data, int len);
    }
}

using System.Runtime.InteropServices;

namespace MiveDor.Cashier.DLL.dll.OSD.DiJie
{
    /// <summary>
    /// Declarations for the DiJie video overlay (OSD) driver. Calls return 1 on success.
    /// </summary>
    public class DiJieOsdSdk
    {
        private const string dll = "dll/OSD/DiJie/WfOsdSdk.dll";

        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "initWfSDK")]
        public static extern int initWfSDK(string ip, int port);

        [DllImport(dll, EntryPoint = "exitWfSDK")]
        public static extern int exitWfSDK();

        /// <summary>
        /// The text goes out as UTF-8; len is its length in bytes.
        /// </summary>
        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "WFOSD_set")]
        public static extern int WFOSD_set(string ip, int port, [MarshalAs(UnmanagedType.LPUTF8Str)] string text, int len, int x, int y, int channel, string reserved);

        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "WFOSD_clear")]
        public static extern int WFOSD_clear(string ip, int port, string reserved);

        [DllImport(dll, EntryPoint = "WFOSD_setOsdDisplayLineNum")]
        public static extern int WFOSD_setOsdDisplayLineNum(int lines);
    }
}

using System.Runtime.InteropServices;

namespace ZQEB
{
    /// <summary>
    /// Declarations for the ZhongQi electronic balance driver. Calls return 1 on success, -1 on a
    /// port error, -2 when reading fails and -3 on wrong data.
    /// </summary>
    public class ZQEBSdk
    {
        private const string dll = "dll/ZQEB.dll";

        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "EB_Connect")]
        public static extern int EB_Connect(string port, int baudRate);

        [DllImport(dll, EntryPoint = "EB_Disconnect")]
        public static extern int EB_Disconnect();

        /// <summary>
        /// The weight text goes into weight; bit 0x08 of the return value marks a stable reading.
        /// </summary>
        [DllImport(dll, EntryPoint = "EB_GetWeight2")]
        public static extern int EB_GetWeight2(byte[] weight, byte[] tare);

        [DllImport(dll, EntryPoint = "EB_SetZero")]
        public static extern int EB_SetZero();

        [DllImport(dll, EntryPoint = "EB_SetNetWeight")]
        public static extern int EB_SetNetWeight();
    }
}

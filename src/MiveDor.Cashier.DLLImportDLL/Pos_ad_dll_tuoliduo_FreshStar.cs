using System.Runtime.InteropServices;

namespace MiveDor.Cashier.DLL.ImportDLL
{
    /// <summary>
    /// Declarations for the Toledo Fresh Star scale driver. Calls that succeed return 0xF0; a
    /// reading returns -1 on overload and -2 on underload.
    /// </summary>
    public class Pos_ad_dll_tuoliduo_FreshStar
    {
        private const string dll = "dll/Pos_ad_dll_tuoliduo_FreshStar.dll";

        [DllImport(dll, CallingConvention = CallingConvention.StdCall, EntryPoint = "send_zero_stdcall")]
        public static extern int send_zero_stdcall();

        [DllImport(dll, CallingConvention = CallingConvention.StdCall, EntryPoint = "clear_tare_stdcall")]
        public static extern int clear_tare_stdcall(byte[] pout);

        /// <summary>
        /// Byte 0 of pout holds the flags and bytes 1 to 7 the weight text.
        /// </summary>
        [DllImport(dll, CallingConvention = CallingConvention.StdCall, EntryPoint = "read_standard_stdcall")]
        public static extern int read_standard_stdcall(byte[] pout);
    }
}

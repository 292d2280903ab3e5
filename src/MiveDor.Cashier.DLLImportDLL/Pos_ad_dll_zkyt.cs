using System.Runtime.InteropServices;
using System.Text;

namespace MiveDor.Cashier.DLL
{
    /// <summary>
    /// Declarations for the scale module of the ZKYT all-in-one machines. Zero and tare report
    /// success with 240 (0xF0).
    /// </summary>
    public class Pos_ad_dll_zkyt
    {
        private const string dll = "dll/Pos_ad_dll_zkyt.dll";

        /// <summary>
        /// port is the COM number (6 is COM6).
        /// </summary>
        [DllImport(dll, CallingConvention = CallingConvention.StdCall, EntryPoint = "OpenADCom_stdcall")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool OpenADCom_stdcall(int port, int baud);

        [DllImport(dll, CallingConvention = CallingConvention.StdCall, EntryPoint = "CloseADCom_stdcall")]
        public static extern int CloseADCom_stdcall();

        /// <summary>
        /// pout needs enough capacity for the reading before the call.
        /// </summary>
        [DllImport(dll, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "read_standard_stdcall")]
        public static extern int read_standard_stdcall(StringBuilder pout);

        /// <summary>
        /// Success is 240 (0xF0), not 1 as in the LongFei driver.
        /// </summary>
        [DllImport(dll, CallingConvention = CallingConvention.StdCall, EntryPoint = "send_zero_stdcall")]
        public static extern int send_zero_stdcall();

        /// <summary>
        /// pout needs enough capacity for the driver's reply before the call.
        /// </summary>
        [DllImport(dll, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "send_tare_stdcall")]
        public static extern int send_tare_stdcall(StringBuilder pout);

        [DllImport(dll, CallingConvention = CallingConvention.StdCall, EntryPoint = "OpenCashDrawerEx_stdcall")]
        public static extern int OpenCashDrawerEx_stdcall();
    }
}

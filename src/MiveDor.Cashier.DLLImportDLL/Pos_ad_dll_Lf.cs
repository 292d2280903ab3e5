using System.Runtime.InteropServices;
using System.Text;

namespace MiveDor.Cashier.DLL
{
    /// <summary>
    /// Declarations for the LongFei scale driver. Calls that succeed return 1.
    /// </summary>
    public class Pos_ad_dll_Lf
    {
        private const string dll = "dll/Pos_ad_dll_Lf.dll";

        [DllImport(dll, EntryPoint = "send_zero")]
        public static extern int send_zero();

        [DllImport(dll, EntryPoint = "OpenCashDrawerEx")]
        public static extern int OpenCashDrawerEx();

        /// <summary>
        /// The driver writes its reply text into pout.
        /// </summary>
        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "clear_tare")]
        public static extern int clear_tare(StringBuilder pout);

        /// <summary>
        /// The weight reading comes back as text in pout.
        /// </summary>
        [DllImport(dll, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "read_standard_stdcall")]
        public static extern int read_standard_stdcall(StringBuilder pout);
    }
}

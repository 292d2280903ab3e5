using System.Runtime.InteropServices;
using System.Text;

namespace MiveDor.Cashier.DLL.ImportDLL
{
    /// <summary>
    /// Declarations for the OnePlusOne scale driver. Calls return non-zero on success.
    /// </summary>
    public class ScalesSDK
    {
        private const string dll = "dll/ScalesSDK.dll";

        /// <summary>
        /// port is "COMn:baudrate", for example "COM3:9600".
        /// </summary>
        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "OPO_Open")]
        public static extern int OPO_Open(string port);

        [DllImport(dll, EntryPoint = "OPO_Close")]
        public static extern int OPO_Close();

        [DllImport(dll, EntryPoint = "OPO_Zero")]
        public static extern int OPO_Zero();

        [DllImport(dll, EntryPoint = "OPO_Tare")]
        public static extern int OPO_Tare();

        /// <summary>
        /// The current reading comes back as text in result.
        /// </summary>
        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "OPO_GetResult")]
        public static extern int OPO_GetResult(StringBuilder result);
    }
}

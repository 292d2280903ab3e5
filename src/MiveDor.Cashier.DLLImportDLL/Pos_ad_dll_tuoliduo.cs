using System.Runtime.InteropServices;
using System.Text;

namespace MiveDor.Cashier.DLL.ImportDLL
{
    /// <summary>
    /// Declarations for the Toledo all-in-one machine driver: its scale module and its built-in
    /// receipt printer. Scale calls report success with 240 (0xF0).
    /// </summary>
    public class Pos_ad_dll_tuoliduo
    {
        private const string dll = "dll/Pos_ad_dll_tuoliduo.dll";

        [DllImport(dll, EntryPoint = "send_zero")]
        public static extern int send_zero();

        [DllImport(dll, EntryPoint = "OpenCashDrawerEx")]
        public static extern int OpenCashDrawerEx();

        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "clear_tare")]
        public static extern int clear_tare(StringBuilder pout);

        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "read_baseinfo")]
        public static extern int read_baseinfo(StringBuilder pout);

        /// <summary>
        /// The reading comes back as raw status and weight bytes.
        /// </summary>
        [DllImport(dll, CallingConvention = CallingConvention.StdCall, EntryPoint = "read_standard_stdcall")]
        public static extern int read_standard_stdcall(byte[] pout);

        /// <summary>
        /// The same call, with the reading taken as text.
        /// </summary>
        [DllImport(dll, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "read_standard_stdcall")]
        public static extern int read_standard_stdcall(StringBuilder pout);

        /// <summary>
        /// Starts printing what has been sent; the command number selects the action (0 print the
        /// text, 7 after an image, 8 cut).
        /// </summary>
        [DllImport(dll, EntryPoint = "BeginPrint")]
        public static extern int BeginPrint(int command);

        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "PrintBitmapFile")]
        public static extern int PrintBitmapFile(string fileName, int align);

        /// <summary>
        /// text holds the GB18030 bytes of the text; pageWidth is the paper width in millimetres.
        /// </summary>
        [DllImport(dll, EntryPoint = "PrintTextByPaperWidth")]
        public static extern int PrintTextByPaperWidth(byte[] text, int fontSize, int pageWidth);
    }
}

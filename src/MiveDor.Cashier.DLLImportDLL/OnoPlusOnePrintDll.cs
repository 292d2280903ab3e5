using System.Runtime.InteropServices;

namespace MiveDor.Cashier.DLL.ImportDLL
{
    /// <summary>
    /// Declarations for the OnePlusOne receipt printer driver. Calls return non-zero on success.
    /// </summary>
    public class OnoPlusOnePrintDll
    {
        private const string dll = "dll/OpoPosPrinter.dll";

        /// <summary>
        /// These calls use the default calling convention, which is StdCall on Windows.
        /// </summary>
        [DllImport(dll, EntryPoint = "opoPosPrinterOpen")]
        public static extern int opoPosPrinterOpen();

        [DllImport(dll, EntryPoint = "opoPosPrinterClose")]
        public static extern int opoPosPrinterClose();

        [DllImport(dll, EntryPoint = "opoPosPrinterOpenCashDrawer")]
        public static extern int opoPosPrinterOpenCashDrawer();

        /// <summary>
        /// text is converted to the system ANSI code page. Characters outside it are not printed as
        /// given.
        /// </summary>
        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "opoPosPrinterText")]
        public static extern int opoPosPrinterText(string text);

        /// <summary>
        /// codeSet is the Code128 set ("a", "b" or "c").
        /// </summary>
        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "opoPosPrinterBar128Code")]
        public static extern int opoPosPrinterBar128Code(string codeSet, string data, int height, int width, int textPosition);

        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "opoPosPrinterQRCode")]
        public static extern int opoPosPrinterQRCode(string data, int size, int errorLevel);

        /// <summary>
        /// path is converted to the ANSI code page, so it must be representable in it.
        /// </summary>
        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "opoPosPrinterBitmapPath")]
        public static extern int opoPosPrinterBitmapPath(string path);
    }
}

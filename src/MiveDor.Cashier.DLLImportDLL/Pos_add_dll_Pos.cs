using System;
using System.Runtime.InteropServices;

namespace MiveDor.Cashier.DLL
{
    /// <summary>
    /// Declarations for the general receipt printer port driver. POS_Open gives the port handle
    /// the writes go to, or -1 when the port could not be opened.
    /// </summary>
    public class Pos_add_dll_Pos
    {
        private const string dll = "dll/POSDLL.dll";

        /// <summary>
        /// portType selects the port kind (3 COM, 19 USB, 21 network); the serial settings are
        /// read only for COM ports.
        /// </summary>
        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "POS_Open")]
        public static extern IntPtr POS_Open(string lpName, uint nComBaudrate, int nComDataBits, int nComStopBits, int nComParity, int nParam);

        [DllImport(dll, EntryPoint = "POS_Close")]
        public static extern int POS_Close();

        [DllImport(dll, EntryPoint = "POS_StartDoc")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool POS_StartDoc();

        [DllImport(dll, EntryPoint = "POS_EndDoc")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool POS_EndDoc();

        /// <summary>
        /// Raw bytes go straight to the port; nNumberOfBytesToWrite must not exceed the array.
        /// </summary>
        [DllImport(dll, EntryPoint = "POS_WriteFile")]
        public static extern int POS_WriteFile(IntPtr hPort, byte[] pszData, uint nNumberOfBytesToWrite);
    }
}

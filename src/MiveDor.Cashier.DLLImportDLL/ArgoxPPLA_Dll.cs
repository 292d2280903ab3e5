using System.Runtime.InteropServices;

namespace MiveDor.Cashier.DLL.ImportDLL
{
    /// <summary>
    /// Declarations for the Argox PPLA label printer library. Characters are marshalled as single
    /// ANSI bytes, which is what the library's command letters are.
    /// </summary>
    public class ArgoxPPLA_Dll
    {
        private const string dll = "dll/Winppla.dll";

        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "A_GetUSBBufferLen")]
        public static extern int A_GetUSBBufferLen();

        /// <summary>
        /// The caller allocates buf. The byte array is pinned, so the driver's writes land in it.
        /// </summary>
        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "A_EnumUSB")]
        public static extern int A_EnumUSB(byte[] buf);

        /// <summary>
        /// Both lengths are passed by reference, so the driver can read and overwrite them. The
        /// caller allocates both byte arrays.
        /// </summary>
        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "A_GetUSBDeviceInfo")]
        public static extern int A_GetUSBDeviceInfo(int nPort, byte[] pDeviceName, ref int pDeviceNameLen, byte[] pDevicePath, ref int pDevicePathLen);

        /// <summary>
        /// selection 12 opens the USB port named in filename; 0 means opened.
        /// </summary>
        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "A_CreatePrn")]
        public static extern int A_CreatePrn(int selection, string filename);

        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "A_ClosePrn")]
        public static extern void A_ClosePrn();

        /// <summary>
        /// With CharSet.Ansi the char goes as one byte, so only characters of the ANSI code page
        /// arrive intact.
        /// </summary>
        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "A_Set_Unit")]
        public static extern int A_Set_Unit(char unit);

        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "A_Set_Syssetting")]
        public static extern int A_Set_Syssetting(int transfer, int cut_peel, int length, int zero, int pause);

        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "A_Set_Sensor_Mode")]
        public static extern int A_Set_Sensor_Mode(char type, int continuousLength);

        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "A_Set_LabelForSmartPrint")]
        public static extern int A_Set_LabelForSmartPrint(int lablength, int gaplength);

        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "A_Set_ProcessDlg")]
        public static extern int A_Set_ProcessDlg(int show);

        /// <summary>
        /// Strings are converted to the system ANSI code page. Names or paths with other characters
        /// do not arrive intact.
        /// </summary>
        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "A_Del_Graphic")]
        public static extern int A_Del_Graphic(int mem_mode, string graphic);

        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "A_Clear_Memory")]
        public static extern int A_Clear_Memory();

        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "A_Print_Out")]
        public static extern int A_Print_Out(int width, int height, int copies, int amount);

        /// <summary>
        /// type and mode go as single ANSI bytes, like the unit letter.
        /// </summary>
        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "A_Prn_Barcode")]
        public static extern int A_Prn_Barcode(int x, int y, int ori, char type, int narrow, int width, int height, char mode, int numeric, string data);

        /// <summary>
        /// filename is converted to the ANSI code page, so the path must be representable in it.
        /// </summary>
        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "A_Get_Graphic_ColorBMP")]
        public static extern int A_Get_Graphic_ColorBMP(int x, int y, int mem_mode, char format, string filename);

        /// <summary>
        /// data holds the text bytes in the encoding that format names (3 is UTF-8).
        /// </summary>
        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "A_Prn_Text_TrueType_Uni")]
        public static extern int A_Prn_Text_TrueType_Uni(int x, int y, int FSize, string FType, int Fspin, int FWeight, int FItalic, int FUnline, int FStrikeOut, string id_name, byte[] data, int format, int mem_mode);
    }
}

using System.Runtime.InteropServices;

namespace MiveDor.Cashier.Device.CardReader
{
    /// <summary>
    /// Declarations for the MWRF32 contactless (Mifare) card reader driver. Calls return 0 on
    /// success; rf_init returns the device handle, which is positive when the reader was found.
    /// </summary>
    public class Mwrf32
    {
        private const string dll = "mwrf32.dll";

        /// <summary>
        /// 出厂密码A(6个0xFF)
        /// </summary>
        public static readonly byte[] FactoryKeyA = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };

        /// <summary>
        /// port 0 is USB, 1 and up are COM ports.
        /// </summary>
        [DllImport(dll, EntryPoint = "rf_init")]
        public static extern int rf_init(short port, int baud);

        [DllImport(dll, EntryPoint = "rf_exit")]
        public static extern short rf_exit(int icdev);

        [DllImport(dll, EntryPoint = "rf_beep")]
        public static extern short rf_beep(int icdev, int msec);

        [DllImport(dll, EntryPoint = "rf_reset")]
        public static extern short rf_reset(int icdev, int msec);

        /// <summary>
        /// mode 1 finds every card in the field, halted ones included; snr gets the card serial.
        /// </summary>
        [DllImport(dll, EntryPoint = "rf_card")]
        public static extern short rf_card(int icdev, int mode, ref uint snr);

        [DllImport(dll, EntryPoint = "rf_halt")]
        public static extern short rf_halt(int icdev);

        /// <summary>
        /// Loads a 6-byte key into the reader for the sector; mode 0 is key A.
        /// </summary>
        [DllImport(dll, EntryPoint = "rf_load_key")]
        public static extern short rf_load_key(int icdev, int mode, int secnr, [MarshalAs(UnmanagedType.LPArray)] byte[] keybuff);

        [DllImport(dll, EntryPoint = "rf_authentication")]
        public static extern short rf_authentication(int icdev, int mode, int secnr);

        /// <summary>
        /// adr is the absolute block number (sector * 4 + block); data holds 16 bytes.
        /// </summary>
        [DllImport(dll, EntryPoint = "rf_read")]
        public static extern short rf_read(int icdev, int adr, [MarshalAs(UnmanagedType.LPArray)] byte[] data);

        [DllImport(dll, EntryPoint = "rf_write")]
        public static extern short rf_write(int icdev, int adr, [MarshalAs(UnmanagedType.LPArray)] byte[] data);

        /// <summary>
        /// Writes the sector trailer: new keys A and B and the access bits of each block.
        /// </summary>
        [DllImport(dll, EntryPoint = "rf_changeb3")]
        public static extern short rf_changeb3(int icdev, int sector, [MarshalAs(UnmanagedType.LPArray)] byte[] keya, int B0, int B1, int B2, int B3, int Bk, [MarshalAs(UnmanagedType.LPArray)] byte[] keyb);

        /// <summary>
        /// DES with an 8-byte key over msglen bytes (a multiple of 8).
        /// </summary>
        [DllImport(dll, EntryPoint = "rf_encrypt")]
        public static extern short rf_encrypt([MarshalAs(UnmanagedType.LPArray)] byte[] key, [MarshalAs(UnmanagedType.LPArray)] byte[] ptrsource, int msglen, [MarshalAs(UnmanagedType.LPArray)] byte[] ptrdest);

        [DllImport(dll, EntryPoint = "rf_decrypt")]
        public static extern short rf_decrypt([MarshalAs(UnmanagedType.LPArray)] byte[] key, [MarshalAs(UnmanagedType.LPArray)] byte[] ptrsource, int msglen, [MarshalAs(UnmanagedType.LPArray)] byte[] ptrdest);
    }
}

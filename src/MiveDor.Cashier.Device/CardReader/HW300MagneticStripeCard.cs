using System.Runtime.InteropServices;
using System.Text;

namespace MiveDor.Cashier.Device.CardReader
{
    /// <summary>
    /// Declarations for the HW300 magnetic stripe card reader/writer driver. Calls return 0 on
    /// success, 1 when the port cannot be used, 2 on timeout and 3 when reading failed.
    /// </summary>
    public class HW300MagneticStripeCard
    {
        private const string dll = "dll/HW300.dll";

        /// <summary>
        /// port is the COM number; the three tracks come back in track1, track2 and track3 with
        /// their lengths.
        /// </summary>
        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "ReadCard")]
        public static extern int ReadCard(int port, int mode, int timeOut, StringBuilder track1, ref int track1Len, StringBuilder track2, ref int track2Len, StringBuilder track3, ref int track3Len);

        [DllImport(dll, CharSet = CharSet.Ansi, EntryPoint = "WriteCard")]
        public static extern int WriteCard(int port, int timeOut, string track1, int track1Len, string track2, int track2Len, string track3, int track3Len);
    }
}

// Stand-in for the Argox printer SDK BarcodePrinter_API (BarcodePrinter,
// BarcodePrinterGeneralException): a printer is a connection to write to and an emulation that
// builds the command language; it writes what it is given and reads no status back.
using System;
using System.Text;
using BarcodePrinter_API.Comm;
using BarcodePrinter_API.Emulation;

namespace BarcodePrinter_API
{
    public class BarcodePrinter
    {
        private static readonly Encoding CommandEncoding;

        static BarcodePrinter()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            CommandEncoding = Encoding.GetEncoding(936);
        }

        /// <summary>The connection commands are written to.</summary>
        public IPrinterConnection Connection { get; private set; }

        /// <summary>The command language last added.</summary>
        public PrinterEmulation Emulation { get; private set; }

        public void AddConnection(IPrinterConnection connection)
        {
            Connection = connection ?? throw new ArgumentNullException(nameof(connection));
        }

        /// <summary>
        /// Attaches the emulation: its commands are encoded with GetEncoding and written to Connection.
        /// </summary>
        public void AddEmulation(PrinterEmulation emulation)
        {
            Emulation = emulation ?? throw new ArgumentNullException(nameof(emulation));
            emulation.Printer = this;
        }

        /// <summary>
        /// The encoding of text in commands (code page 936, whose first half is ASCII).
        /// </summary>
        public Encoding GetEncoding()
        {
            return CommandEncoding;
        }
    }

    /// <summary>
    /// A printer call that could not be carried out, such as closing a connection never opened.
    /// </summary>
    public class BarcodePrinterGeneralException : Exception
    {
        public BarcodePrinterGeneralException(string message)
            : base(message)
        {
        }

        public BarcodePrinterGeneralException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

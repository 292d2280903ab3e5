// Stand-in for the Argox printer SDK BarcodePrinter_API.Emulation: the base of a command language.
// It collects the commands its calls build and writes them to the printer's connection when the
// caller prints out.
using System.IO;
using System.Text;

namespace BarcodePrinter_API.Emulation
{
    public abstract class PrinterEmulation
    {
        private readonly MemoryStream _commands = new MemoryStream();

        /// <summary>The printer this emulation was added to.</summary>
        public BarcodePrinter Printer { get; internal set; }

        /// <summary>Text of commands, in the printer's encoding (ASCII before it is added).</summary>
        internal Encoding Encoding => Printer?.GetEncoding() ?? Encoding.ASCII;

        /// <summary>Adds a command line, ended by CR LF.</summary>
        internal void AppendLine(string command)
        {
            Append(command + "\r\n");
        }

        internal void Append(string text)
        {
            Append(Encoding.GetBytes(text));
        }

        internal void Append(byte[] bytes)
        {
            _commands.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Writes the commands collected to the printer's connection and starts a new collection.
        /// </summary>
        internal virtual void Send()
        {
            Send(_commands.ToArray());
            _commands.SetLength(0);
        }

        internal void Send(byte[] bytes)
        {
            if (Printer?.Connection == null)
            {
                throw new BarcodePrinterGeneralException("The emulation is not added to a printer with a connection.");
            }
            if (bytes.Length > 0)
            {
                Printer.Connection.Write(bytes);
            }
        }

        internal byte[] TakeCommands()
        {
            var bytes = _commands.ToArray();
            _commands.SetLength(0);
            return bytes;
        }
    }
}

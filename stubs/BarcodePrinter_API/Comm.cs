// Stand-in for the Argox printer SDK BarcodePrinter_API.Comm (IPrinterConnection, USBConnection):
// a USB printer attached to this machine, written to through its device path.
using System;
using System.IO;
using Stubs.UsbPrinting;

namespace BarcodePrinter_API.Comm
{
    public interface IPrinterConnection
    {
        bool IsOpen { get; }

        void Open();

        void Close();

        void Write(byte[] data);
    }

    public class USBConnection : IPrinterConnection
    {
        private readonly string _devicePath;
        private FileStream _stream;

        public USBConnection(string devicePath)
        {
            _devicePath = devicePath;
        }

        /// <summary>
        /// The device paths of the USB printers attached now.
        /// </summary>
        public static string[] GetDevicePaths()
        {
            return UsbPrinterPorts.FindPaths();
        }

        public bool IsOpen => _stream != null;

        public void Open()
        {
            if (_stream != null)
            {
                return;
            }
            try
            {
                _stream = UsbPrinterPorts.Open(_devicePath);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                throw new BarcodePrinterGeneralException("Cannot open " + _devicePath + ": " + e.Message, e);
            }
        }

        /// <summary>
        /// Closes the connection; throws BarcodePrinterGeneralException when it is not open.
        /// </summary>
        public void Close()
        {
            if (_stream == null)
            {
                throw new BarcodePrinterGeneralException("The connection is not open.");
            }
            _stream.Dispose();
            _stream = null;
        }

        public void Write(byte[] data)
        {
            if (_stream == null)
            {
                throw new BarcodePrinterGeneralException("The connection is not open.");
            }
            try
            {
                _stream.Write(data, 0, data.Length);
                _stream.Flush();
            }
            catch (IOException e)
            {
                throw new BarcodePrinterGeneralException("Writing to " + _devicePath + " failed: " + e.Message, e);
            }
        }
    }
}

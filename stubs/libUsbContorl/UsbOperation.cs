// Stand-in for libUsbContorl (UsbOperation): finds the USB printers attached to this machine,
// links to one of them and writes the bytes it is given to it.
using System;
using System.IO;
using Stubs.UsbPrinting;

namespace libUsbContorl
{
    public class UsbOperation
    {
        private string[] _ports = new string[0];
        private FileStream _linked;

        /// <summary>Number of USB printers the last FindUSBPrinter found.</summary>
        public int USBPortCount => _ports.Length;

        /// <summary>
        /// Lists the USB printers attached now; false when they could not be listed.
        /// </summary>
        public bool FindUSBPrinter()
        {
            try
            {
                _ports = UsbPrinterPorts.FindPaths();
                return true;
            }
            catch (Exception)
            {
                _ports = new string[0];
                return false;
            }
        }

        /// <summary>
        /// Opens the printer at the index of the last search, closing any linked before.
        /// </summary>
        public bool LinkUSB(int index)
        {
            CloseUSBPort();
            if (index < 0 || index >= _ports.Length)
            {
                return false;
            }
            try
            {
                _linked = UsbPrinterPorts.Open(_ports[index]);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        public bool CloseUSBPort()
        {
            if (_linked == null)
            {
                return false;
            }
            _linked.Dispose();
            _linked = null;
            return true;
        }

        /// <summary>
        /// Writes the first length bytes to the linked printer; false when none is linked or the
        /// write fails.
        /// </summary>
        public bool SendData2USB(byte[] data, int length)
        {
            if (_linked == null)
            {
                return false;
            }
            try
            {
                _linked.Write(data, 0, length);
                _linked.Flush();
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}

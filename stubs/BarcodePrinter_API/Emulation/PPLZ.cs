// Stand-in for the Argox printer SDK BarcodePrinter_API.Emulation.PPLZ: builds labels in Argox's
// PPLZ language (the ZPL-style command set) and writes them to the printer on PrintOut: first the
// downloads and immediate commands (~DG, ~JS), then the label format between ^XA and ^XZ.
using System;
using System.Globalization;
using System.Text;

namespace BarcodePrinter_API.Emulation.PPLZ
{
    public enum PPLZUnitType
    {
        Dots
    }

    public enum PPLZMediaType
    {
        Thermal_transfer,
        Direct_thermal
    }

    public enum PPLZOrient
    {
        Rotate_0,
        Rotate_90,
        Rotate_180,
        Rotate_270
    }

    public enum PPLZBarCodeType
    {
        Code_128,
        EAN_13
    }

    public enum PPLZStorage
    {
        /// <summary>The printer's flash (drive E:).</summary>
        Permanent_storage
    }

    public class PPLZ : PrinterEmulation
    {
        // Downloads and tilde commands, sent before the format.
        private readonly StringBuilder _immediate = new StringBuilder();

        public PPLZ()
        {
            SetUtil = new PPLZSetUtil(this);
            IOUtil = new PPLZIOUtil(this);
            BarcodeUtil = new PPLZBarcodeUtil(this);
            GraphicsUtil = new PPLZGraphicsUtil(this);
            TextUtil = new PPLZTextUtil(this);
        }

        public PPLZSetUtil SetUtil { get; }

        public PPLZIOUtil IOUtil { get; }

        public PPLZBarcodeUtil BarcodeUtil { get; }

        public PPLZGraphicsUtil GraphicsUtil { get; }

        public PPLZTextUtil TextUtil { get; }

        internal void AppendImmediate(string command)
        {
            _immediate.Append(command).Append("\r\n");
        }

        /// <summary>
        /// Sends the immediate commands, then the format built so far framed by ^XA and ^XZ.
        /// </summary>
        internal override void Send()
        {
            var format = TakeCommands();
            var encoding = Encoding;
            var bytes = new System.IO.MemoryStream();
            var immediate = encoding.GetBytes(_immediate.ToString());
            bytes.Write(immediate, 0, immediate.Length);
            _immediate.Clear();
            if (format.Length > 0)
            {
                var start = encoding.GetBytes("^XA\r\n");
                var end = encoding.GetBytes("^XZ\r\n");
                bytes.Write(start, 0, start.Length);
                bytes.Write(format, 0, format.Length);
                bytes.Write(end, 0, end.Length);
            }
            Send(bytes.ToArray());
        }

        internal static char Orientation(PPLZOrient orient)
        {
            switch (orient)
            {
                case PPLZOrient.Rotate_90:
                    return 'R';
                case PPLZOrient.Rotate_180:
                    return 'I';
                case PPLZOrient.Rotate_270:
                    return 'B';
                default:
                    return 'N';
            }
        }

        internal static string GraphicName(PPLZStorage storage, string name)
        {
            return "E:" + name + ".GRF";
        }

        /// <summary>~DG: downloads the graphic under the name, its rows in hex, a 1 bit printing.</summary>
        internal void Download(PPLZStorage storage, string name, MonoGraphic graphic)
        {
            var rows = graphic.ToRows(true);
            AppendImmediate("~DG" + GraphicName(storage, name) + "," + rows.Length + "," + graphic.BytesPerRow + "," + Convert.ToHexString(rows));
        }
    }

    public class PPLZSetUtil
    {
        private readonly PPLZ _pplz;

        internal PPLZSetUtil(PPLZ pplz)
        {
            _pplz = pplz;
        }

        /// <summary>^MU: the unit of the format's numbers.</summary>
        public void SetUnit(PPLZUnitType unit)
        {
            _pplz.AppendLine("^MUD");
        }

        /// <summary>^PW: the print width.</summary>
        public void SetPrintWidth(int width)
        {
            _pplz.AppendLine("^PW" + width);
        }

        /// <summary>^MT: thermal transfer (T) or direct thermal (D) media.</summary>
        public void SetMediaType(PPLZMediaType mediaType)
        {
            _pplz.AppendLine(mediaType == PPLZMediaType.Direct_thermal ? "^MTD" : "^MTT");
        }

        /// <summary>~JS: the backfeed sequence, as the percentage of backfeed done before printing.</summary>
        public void SetBackfeed(int percent)
        {
            _pplz.AppendImmediate("~JS" + percent);
        }

        /// <summary>^PO: print orientation, inverted (I) or normal (N).</summary>
        public void SetOrientation(bool invert)
        {
            _pplz.AppendLine(invert ? "^POI" : "^PON");
        }

        /// <summary>
        /// ^PQ: the number of copies of the label, with a pause after each when pause is set. Print
        /// and backfeed modes stay as the printer is set up.
        /// </summary>
        public void SetPrintOut(int printMode, int backfeedMode, int copies, bool pause)
        {
            _pplz.AppendLine("^PQ" + copies + ",0,0," + (pause ? "Y" : "N"));
        }
    }

    public class PPLZIOUtil
    {
        private readonly PPLZ _pplz;

        internal PPLZIOUtil(PPLZ pplz)
        {
            _pplz = pplz;
        }

        /// <summary>Writes the commands built so far to the printer.</summary>
        public void PrintOut()
        {
            _pplz.Send();
        }
    }

    public class PPLZBarcodeUtil
    {
        private readonly PPLZ _pplz;

        internal PPLZBarcodeUtil(PPLZ pplz)
        {
            _pplz = pplz;
        }

        /// <summary>
        /// ^FO, ^BY and ^BC (Code 128) or ^BE (EAN-13): a barcode at x, y, narrow bar width and
        /// wide-to-narrow ratio from narrow and wide, height in dots. printLine, lineAbove,
        /// checkDigit and mode are the Y/N flags of the barcode command (EAN-13 takes the first
        /// two); option and extraFlag have no field in these two commands.
        /// </summary>
        public void PrintOneDBarcode(int x, int y, PPLZOrient orient, int narrow, int wide, int height, PPLZBarCodeType type,
            int option, byte[] data, char printLine, char lineAbove, char checkDigit, char mode, char extraFlag)
        {
            var ratio = narrow > 0 ? (double)wide / narrow : 2.0;
            var o = PPLZ.Orientation(orient);
            var command = type == PPLZBarCodeType.EAN_13
                ? string.Format(CultureInfo.InvariantCulture, "^BE{0},{1},{2},{3}", o, height, printLine, lineAbove)
                : string.Format(CultureInfo.InvariantCulture, "^BC{0},{1},{2},{3},{4},{5}", o, height, printLine, lineAbove, checkDigit, mode);
            _pplz.Append(string.Format(CultureInfo.InvariantCulture, "^FO{0},{1}^BY{2},{3:0.0},{4}{5}^FD", x, y, narrow, ratio, height, command));
            _pplz.Append(data);
            _pplz.AppendLine("^FS");
        }
    }

    public class PPLZGraphicsUtil
    {
        private readonly PPLZ _pplz;

        internal PPLZGraphicsUtil(PPLZ pplz)
        {
            _pplz = pplz;
        }

        /// <summary>Downloads the image file to the printer under the name.</summary>
        public void StoreGraphic(string filePath, PPLZStorage storage, string name)
        {
            _pplz.Download(storage, name, MonoGraphic.FromFile(filePath));
        }

        /// <summary>^FO and ^XG: places the stored graphic at x, y, magnified by mx and my.</summary>
        public void PrintStoreGraphic(int x, int y, PPLZStorage storage, string name, int mx, int my)
        {
            _pplz.AppendLine("^FO" + x + "," + y + "^XG" + PPLZ.GraphicName(storage, name) + "," + mx + "," + my + "^FS");
        }
    }

    public class PPLZTextUtil
    {
        private readonly PPLZ _pplz;

        internal PPLZTextUtil(PPLZ pplz)
        {
            _pplz = pplz;
        }

        /// <summary>
        /// Draws the text in the host's font (size in dots) and downloads it as a graphic under the name.
        /// </summary>
        public void StoreTextGraphic(string fontName, int fontSize, bool bold, bool italic, bool underline, bool reverse,
            PPLZStorage storage, string name, string text)
        {
            _pplz.Download(storage, name, MonoGraphic.FromText(fontName, fontSize, bold, italic, underline, reverse, text));
        }
    }
}

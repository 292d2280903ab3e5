// Stand-in for the Argox printer SDK BarcodePrinter_API.Emulation.PPLB: builds labels in Argox's
// PPLB language (the EPL-style command set: q, O, JF/JB, ZT/ZB, N, B, GW, P) and writes them to the
// printer on PrintOut. Graphics stored by name are kept by the stand-in and placed with a direct
// graphic write.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BarcodePrinter_API.Emulation.PPLB
{
    public enum PPLBMediaType
    {
        Label,
        Black_Mark
    }

    public enum PPLBPrintMode
    {
        Tear_Mode,
        Cut_Mode
    }

    public enum PPLBOrient
    {
        _0 = 0,
        _90 = 1,
        _180 = 2,
        _270 = 3
    }

    public enum PPLBBarCodeType
    {
        Code_128_Auto,
        EAN_13
    }

    public class PPLB : PrinterEmulation
    {
        internal readonly Dictionary<string, MonoGraphic> Graphics = new Dictionary<string, MonoGraphic>();

        public PPLB()
        {
            SetUtil = new PPLBSetUtil(this);
            IOUtil = new PPLBIOUtil(this);
            BarcodeUtil = new PPLBBarcodeUtil(this);
            GraphicsUtil = new PPLBGraphicsUtil(this);
            TextUtil = new PPLBTextUtil(this);
        }

        public PPLBSetUtil SetUtil { get; }

        public PPLBIOUtil IOUtil { get; }

        public PPLBBarcodeUtil BarcodeUtil { get; }

        public PPLBGraphicsUtil GraphicsUtil { get; }

        public PPLBTextUtil TextUtil { get; }
    }

    public class PPLBSetUtil
    {
        private readonly PPLB _pplb;

        internal PPLBSetUtil(PPLB pplb)
        {
            _pplb = pplb;
        }

        /// <summary>q: the printable width in dots.</summary>
        public void SetPrintWidth(int dots)
        {
            _pplb.AppendLine("q" + dots);
        }

        /// <summary>
        /// JF turns backfeed on, JB off. The distance is the printer's own setting: the command
        /// has no field for it.
        /// </summary>
        public void SetBackfeed(bool enable, int distance)
        {
            _pplb.AppendLine(enable ? "JF" : "JB");
        }

        /// <summary>
        /// O: hardware options; cut mode turns the cutter on, cutting after every cutInterval
        /// labels. Gap or black-mark sensing comes with the form length (Q), which the callers
        /// leave to the printer, so the media type adds no command.
        /// </summary>
        public void SetHardwareOption(PPLBMediaType mediaType, PPLBPrintMode printMode, int cutInterval)
        {
            _pplb.AppendLine(printMode == PPLBPrintMode.Cut_Mode ? "OC" + cutInterval : "O");
        }

        /// <summary>ZT prints from the top of the image buffer, ZB from the bottom.</summary>
        public void SetOrientation(bool top)
        {
            _pplb.AppendLine(top ? "ZT" : "ZB");
        }

        /// <summary>N: clears the image buffer for a new label.</summary>
        public void SetClearImageBuffer()
        {
            _pplb.AppendLine("N");
        }

        /// <summary>P: prints the label, sets times copies.</summary>
        public void SetPrintOut(int sets, int copies)
        {
            _pplb.AppendLine("P" + sets + "," + copies);
        }
    }

    public class PPLBIOUtil
    {
        private readonly PPLB _pplb;

        internal PPLBIOUtil(PPLB pplb)
        {
            _pplb = pplb;
        }

        /// <summary>Writes the commands built so far to the printer.</summary>
        public void PrintOut()
        {
            _pplb.Send();
        }
    }

    public class PPLBBarcodeUtil
    {
        private readonly PPLB _pplb;

        internal PPLBBarcodeUtil(PPLB pplb)
        {
            _pplb = pplb;
        }

        /// <summary>
        /// B: a one-dimensional barcode at x, y, its narrow and wide bar widths and height in
        /// dots, with the human-readable line below when humanReadable.
        /// </summary>
        public void PrintOneDBarcode(int x, int y, PPLBOrient orient, PPLBBarCodeType type, int narrow, int wide, int height, bool humanReadable, byte[] data)
        {
            var code = type == PPLBBarCodeType.EAN_13 ? "E30" : "1";
            _pplb.Append(string.Format(CultureInfo.InvariantCulture, "B{0},{1},{2},{3},{4},{5},{6},{7},\"",
                x, y, (int)orient, code, narrow, wide, height, humanReadable ? "B" : "N"));
            _pplb.Append(Quote(data));
            _pplb.AppendLine("\"");
        }

        // Within the quotes a quote or backslash is preceded by a backslash.
        private static byte[] Quote(byte[] data)
        {
            var quoted = new List<byte>(data.Length);
            foreach (var b in data)
            {
                if (b == (byte)'"' || b == (byte)'\\')
                {
                    quoted.Add((byte)'\\');
                }
                quoted.Add(b);
            }
            return quoted.ToArray();
        }
    }

    public class PPLBGraphicsUtil
    {
        private readonly PPLB _pplb;

        internal PPLBGraphicsUtil(PPLB pplb)
        {
            _pplb = pplb;
        }

        /// <summary>Keeps the image file under the name, in one-bit dots.</summary>
        public void StoreGraphic(string filePath, string name)
        {
            _pplb.Graphics[name] = MonoGraphic.FromFile(filePath);
        }

        /// <summary>
        /// GW: places the graphic stored under the name at x, y (a 0 bit prints, a 1 bit is white).
        /// </summary>
        public void PrintStoreGraphic(int x, int y, string name)
        {
            if (!_pplb.Graphics.TryGetValue(name, out var graphic))
            {
                throw new BarcodePrinterGeneralException("No graphic stored as " + name);
            }
            _pplb.Append("GW" + x + "," + y + "," + graphic.BytesPerRow + "," + graphic.Height + ",");
            _pplb.Append(graphic.ToRows(false));
            _pplb.AppendLine(string.Empty);
        }
    }

    public class PPLBTextUtil
    {
        private readonly PPLB _pplb;

        internal PPLBTextUtil(PPLB pplb)
        {
            _pplb = pplb;
        }

        /// <summary>
        /// Draws the text in the host's font (size in dots) and keeps it as a graphic under the name.
        /// </summary>
        public void StoreTextGraphic(string fontName, int fontSize, bool bold, bool italic, bool underline, bool reverse, string name, string text)
        {
            _pplb.Graphics[name] = MonoGraphic.FromText(fontName, fontSize, bold, italic, underline, reverse, text);
        }
    }
}

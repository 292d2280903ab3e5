// Stand-in for Spire.Barcode (BarCodeGenerator, BarcodeSettings, BarCodeType): the bars come from
// ZXing.Net's encoders and are drawn with System.Drawing as the settings ask.
using System;
using System.Drawing;
using System.Drawing.Text;
using ZXing.OneD;

namespace Spire.Barcode
{
    /// <summary>
    /// Symbologies that the stand-in can encode.
    /// </summary>
    public enum BarCodeType
    {
        Code128,
        EAN13
    }

    /// <summary>
    /// What to draw and how big. Lengths are in Unit; Point and other physical units are turned
    /// into pixels at DpiX and DpiY.
    /// </summary>
    public class BarcodeSettings
    {
        public BarCodeType Type { get; set; } = BarCodeType.Code128;

        /// <summary>Ratio of wide to narrow elements, for symbologies that have two widths.</summary>
        public float WideNarrowRatio { get; set; } = 2;

        public string Data { get; set; }

        public float DpiX { get; set; } = 96;

        public float DpiY { get; set; } = 96;

        public bool ShowText { get; set; } = true;

        public bool ShowTextOnBottom { get; set; } = true;

        public GraphicsUnit Unit { get; set; } = GraphicsUnit.Pixel;

        public float BarHeight { get; set; } = 50;

        public float ImageHeight { get; set; } = 60;

        /// <summary>Fit the image width to the bars and margins (the stand-in always does).</summary>
        public bool AutoResize { get; set; }

        public TextRenderingHint TextRenderingHint { get; set; } = TextRenderingHint.SystemDefault;

        public float LeftMargin { get; set; }

        public float RightMargin { get; set; }
    }

    public class BarCodeGenerator
    {
        // Narrowest bar, in inches (1/48 in).
        private const float ModuleInches = 1f / 48;

        private readonly BarcodeSettings _settings;

        public BarCodeGenerator(BarcodeSettings settings)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        /// <summary>
        /// Draws the bars BarHeight high from the top, the data as text below them when ShowText is
        /// set (above them when ShowTextOnBottom is not), on an image ImageHeight high and just as
        /// wide as margins and bars. The image carries DpiX and DpiY.
        /// </summary>
        public Image GenerateImage()
        {
            var s = _settings;
            bool[] modules;
            switch (s.Type)
            {
                case BarCodeType.EAN13:
                    modules = new EAN13Writer().encode(s.Data);
                    break;
                default:
                    modules = new Code128Writer().encode(s.Data);
                    break;
            }

            var moduleWidth = Math.Max(1, (int)Math.Round(s.DpiX * ModuleInches));
            var left = ToPixels(s.LeftMargin, s.DpiX);
            var right = ToPixels(s.RightMargin, s.DpiX);
            var barsWidth = moduleWidth * modules.Length;
            var imageWidth = left + barsWidth + right;
            var imageHeight = Math.Max(1, ToPixels(s.ImageHeight, s.DpiY));
            var barHeight = Math.Max(1, Math.Min(imageHeight, ToPixels(s.BarHeight, s.DpiY)));
            var textHeight = s.ShowText ? imageHeight - barHeight : 0;
            var barTop = s.ShowText && !s.ShowTextOnBottom ? textHeight : 0;

            var bitmap = new Bitmap(imageWidth, imageHeight);
            bitmap.SetResolution(s.DpiX, s.DpiY);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                for (var i = 0; i < modules.Length; i++)
                {
                    if (modules[i])
                    {
                        g.FillRectangle(Brushes.Black, left + i * moduleWidth, barTop, moduleWidth, barHeight);
                    }
                }
                if (textHeight > 0)
                {
                    g.TextRenderingHint = s.TextRenderingHint;
                    var textTop = s.ShowTextOnBottom ? barHeight : 0;
                    using (var font = new Font("Arial", Math.Max(1, textHeight * 0.8f), GraphicsUnit.Pixel))
                    using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    {
                        g.DrawString(s.Data, font, Brushes.Black, new RectangleF(0, textTop, imageWidth, textHeight), format);
                    }
                }
            }
            return bitmap;
        }

        private int ToPixels(float length, float dpi)
        {
            float inches;
            switch (_settings.Unit)
            {
                case GraphicsUnit.Point:
                    inches = length / 72;
                    break;
                case GraphicsUnit.Inch:
                    inches = length;
                    break;
                case GraphicsUnit.Millimeter:
                    inches = length / 25.4f;
                    break;
                case GraphicsUnit.Document:
                    inches = length / 300;
                    break;
                default:
                    return (int)Math.Round(length);
            }
            return (int)Math.Round(inches * dpi);
        }
    }
}

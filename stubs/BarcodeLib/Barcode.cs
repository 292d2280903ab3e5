// Stand-in for BarcodeLib (Barcode, TYPE, AlignmentPositions, LabelPositions): the bars come from
// ZXing.Net's encoder and are drawn with System.Drawing into an image of the given size.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using ZXing.OneD;

namespace BarcodeLib
{
    /// <summary>
    /// Symbologies that the stand-in can encode.
    /// </summary>
    public enum TYPE
    {
        CODE128
    }

    /// <summary>
    /// Where the bars sit across the image width.
    /// </summary>
    public enum AlignmentPositions
    {
        CENTER,
        LEFT,
        RIGHT
    }

    /// <summary>
    /// Where the label text sits under the bars.
    /// </summary>
    public enum LabelPositions
    {
        BOTTOMLEFT,
        BOTTOMCENTER,
        BOTTOMRIGHT
    }

    public class Barcode
    {
        /// <summary>Draw the label text under the bars.</summary>
        public bool IncludeLabel { get; set; }

        public Font LabelFont { get; set; } = new Font("Arial", 9);

        /// <summary>Text drawn as label; the encoded data when empty.</summary>
        public string AlternateLabel { get; set; }

        /// <summary>Image height in pixels, label included.</summary>
        public int Height { get; set; } = 80;

        /// <summary>Image width in pixels.</summary>
        public int Width { get; set; } = 300;

        public AlignmentPositions Alignment { get; set; } = AlignmentPositions.CENTER;

        public LabelPositions LabelPosition { get; set; } = LabelPositions.BOTTOMCENTER;

        /// <summary>Format the caller means to save the image in.</summary>
        public ImageFormat ImageFormat { get; set; } = ImageFormat.Jpeg;

        /// <summary>
        /// Encodes the data and draws it: bars as wide as a whole number of pixels per module lets
        /// them be within Width (at least one pixel a module), placed by Alignment, and the label
        /// under them when IncludeLabel is set. Data the symbology can't hold throws.
        /// </summary>
        public Image Encode(TYPE type, string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                throw new ArgumentException("Input data not allowed to be blank.", nameof(data));
            }
            bool[] modules;
            switch (type)
            {
                case TYPE.CODE128:
                    modules = new Code128Writer().encode(data);
                    break;
                default:
                    throw new NotSupportedException(type.ToString());
            }

            var moduleWidth = Math.Max(1, Width / modules.Length);
            var barsWidth = moduleWidth * modules.Length;
            var imageWidth = Math.Max(Width, barsWidth);
            var label = string.IsNullOrEmpty(AlternateLabel) ? data : AlternateLabel;

            var bitmap = new Bitmap(imageWidth, Height);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                var labelHeight = IncludeLabel ? (int)Math.Ceiling(LabelFont.GetHeight(g)) : 0;
                var barsHeight = Math.Max(1, Height - labelHeight);

                int left;
                switch (Alignment)
                {
                    case AlignmentPositions.LEFT:
                        left = 0;
                        break;
                    case AlignmentPositions.RIGHT:
                        left = imageWidth - barsWidth;
                        break;
                    default:
                        left = (imageWidth - barsWidth) / 2;
                        break;
                }
                for (var i = 0; i < modules.Length; i++)
                {
                    if (modules[i])
                    {
                        g.FillRectangle(Brushes.Black, left + i * moduleWidth, 0, moduleWidth, barsHeight);
                    }
                }

                if (IncludeLabel)
                {
                    var format = new StringFormat();
                    switch (LabelPosition)
                    {
                        case LabelPositions.BOTTOMLEFT:
                            format.Alignment = StringAlignment.Near;
                            break;
                        case LabelPositions.BOTTOMRIGHT:
                            format.Alignment = StringAlignment.Far;
                            break;
                        default:
                            format.Alignment = StringAlignment.Center;
                            break;
                    }
                    var labelArea = new RectangleF(left, barsHeight, barsWidth, labelHeight);
                    g.FillRectangle(Brushes.White, labelArea);
                    g.DrawString(label, LabelFont, Brushes.Black, labelArea, format);
                }
            }
            return bitmap;
        }
    }
}

// Part of the stand-in for the Argox printer SDK: turns an image file or a line of text into the
// one-bit rows that label printers take, drawn with System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;

namespace BarcodePrinter_API.Emulation
{
    internal sealed class MonoGraphic
    {
        private readonly bool[] _black;

        private MonoGraphic(int width, int height, bool[] black)
        {
            Width = width;
            Height = height;
            _black = black;
        }

        public int Width { get; }

        public int Height { get; }

        public int BytesPerRow => (Width + 7) / 8;

        /// <summary>
        /// An image file; a pixel prints when it is opaque and darker than mid grey.
        /// </summary>
        public static MonoGraphic FromFile(string path)
        {
            using (var image = new Bitmap(path))
            {
                return FromBitmap(image);
            }
        }

        /// <summary>
        /// The text in one line, in the font of the given name and size in dots; reverse prints it
        /// white on black.
        /// </summary>
        public static MonoGraphic FromText(string fontName, int size, bool bold, bool italic, bool underline, bool reverse, string text)
        {
            var style = FontStyle.Regular;
            if (bold) style |= FontStyle.Bold;
            if (italic) style |= FontStyle.Italic;
            if (underline) style |= FontStyle.Underline;
            text = text ?? string.Empty;
            using (var font = new Font(fontName, Math.Max(1, size), style, GraphicsUnit.Pixel))
            {
                SizeF measured;
                using (var probe = new Bitmap(1, 1))
                using (var g = Graphics.FromImage(probe))
                {
                    measured = g.MeasureString(text, font);
                }
                var width = Math.Max(1, (int)Math.Ceiling(measured.Width));
                var height = Math.Max(1, (int)Math.Ceiling(measured.Height));
                using (var image = new Bitmap(width, height))
                {
                    using (var g = Graphics.FromImage(image))
                    {
                        g.Clear(reverse ? Color.Black : Color.White);
                        g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
                        using (var brush = new SolidBrush(reverse ? Color.White : Color.Black))
                        {
                            g.DrawString(text, font, brush, 0, 0);
                        }
                    }
                    return FromBitmap(image);
                }
            }
        }

        /// <summary>
        /// The rows, top first, BytesPerRow bytes each, the leftmost dot in the highest bit; a
        /// printing dot is a 1 bit when blackIsOne, else a 0 bit. Padding dots do not print.
        /// </summary>
        public byte[] ToRows(bool blackIsOne)
        {
            var rows = new byte[BytesPerRow * Height];
            for (var y = 0; y < Height; y++)
            {
                for (var x = 0; x < BytesPerRow * 8; x++)
                {
                    var black = x < Width && _black[y * Width + x];
                    if (black == blackIsOne)
                    {
                        rows[y * BytesPerRow + x / 8] |= (byte)(0x80 >> (x % 8));
                    }
                }
            }
            return rows;
        }

        private static MonoGraphic FromBitmap(Bitmap source)
        {
            var width = source.Width;
            var height = source.Height;
            var black = new bool[width * height];
            var data = source.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                var row = new byte[width * 4];
                for (var y = 0; y < height; y++)
                {
                    Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                    for (var x = 0; x < width; x++)
                    {
                        int b = row[x * 4], g = row[x * 4 + 1], r = row[x * 4 + 2], a = row[x * 4 + 3];
                        black[y * width + x] = a >= 128 && (r * 299 + g * 587 + b * 114) / 1000 < 128;
                    }
                }
            }
            finally
            {
                source.UnlockBits(data);
            }
            return new MonoGraphic(width, height, black);
        }
    }
}

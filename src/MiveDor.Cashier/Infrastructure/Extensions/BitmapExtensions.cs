/*
 * Converts a bitmap to 16-bit RGB565 or RGB555. It locks the source as 24bpp, copies its pixels
 * into a managed buffer, packs each blue, green, red triple into two little-endian bytes, and
 * copies the result into a new 16bpp bitmap. Both converters follow the same sequence: LockBits,
 * Marshal.Copy and UnlockBits on the source, then the same on the new bitmap, so each bitmap's
 * memory is only read or written while it is locked. It also saves a bitmap to bytes or an
 * uppercase hex string (ToHexString builds on ToBytes), and maps an image's RawFormat to a shared
 * ImageFormat instance.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace MiveDor.Cashier.Infrastructure.Extensions
{
    /// <summary>
    /// Bitmap扩展
    /// </summary>
    public static class BitmapExtensions
    {
        /// <summary>
        /// 将普通压缩位图(通常是24位)压缩成rgb565或555格式的bmp位图(16位).
        /// 位图在内存中的字节排序为(高到低)：
        ///   rgb565：r5 g3 | g5 b5
        ///   rgb555： r5 g3 | g2 b5
        /// 由于bitmap内存对齐是32位，所以填写时要注意缺少的bit要靠字节高位补齐
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static Bitmap ToBgr565(this Bitmap bmp)
        {
            int height = bmp.Height;    //高度
            int width = bmp.Width;      //宽度

            //位图的行所占空间必须刚好是32的整数倍
            int lineBytes = (width * 3 + 3) >> 2 << 2;
            //创建缓冲区，并读取原始图像缓冲区
            byte[] bgr = new byte[height * lineBytes];
            //定义新图像行字节数
            int lineBytes565 = (width + 1) >> 1 << 2;
            //定义新图像缓冲区
            byte[] rgb565 = new byte[height * lineBytes565];
            //锁定图像缓冲区
            var bitmapData = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            // Copies height × lineBytes bytes, where lineBytes is the row width rounded up to
            // GDI+'s 4-byte row alignment; for example, width 5 needs 15 pixel bytes and gets 16.
            // LockBits converts any source pixel format to 24bpp for this read.
            Marshal.Copy(bitmapData.Scan0, bgr, 0, bgr.Length);
            // The source is unlocked right after the copy, so the conversion loop works only on
            // the managed copy and the source bitmap stays unchanged.
            bmp.UnlockBits(bitmapData);
            //转换格式
            for (int y = 0; y < height; y++)
            {
                // Each row starts at its own padded offset, so padding at the end of a source row
                // is skipped. Padding at the end of a 16-bit row stays zero from the array's
                // initial contents.
                int p = y * lineBytes;
                // (width + 1) >> 1 << 2 rounds the 2-bytes-per-pixel row up to a multiple of 4:
                // width 3 needs 6 bytes and gets 8.
                int p565 = y * lineBytes565;
                for (int x = 0; x < width; x++)
                {
                    // A 24bpp GDI+ pixel is stored in memory as blue, green, red, so the three
                    // reads come in that order.
                    byte b = bgr[p++];
                    byte g = bgr[p++];
                    byte r = bgr[p++];
                    //b g r *r5 *g3 g2 g1 *b5 b4 b3 b2 b1 （*表示有效部分） 
                    rgb565[p565++] = (byte)(((g << 3) & 0xE0) + ((b >> 3) & 0x1f));
                    // The 16-bit value is written low byte first. The previous line puts the low
                    // three of green's six kept bits above the top five blue bits. This line puts
                    // the top five red bits above the top three green bits. Example r=255, g=128,
                    // b=64: low byte 0x08, high byte 0xF8 + 4 = 0xFC, giving 0xFC08, which is red
                    // 31, green 32, blue 8.
                    rgb565[p565++] = (byte)((r & 0xf8) + ((g >> 5) & 0x07));
                }
            }
            //创建新图像
            Bitmap newBmp = new Bitmap(width, height, PixelFormat.Format16bppRgb565);
            // The new bitmap is locked WriteOnly in the same 16bpp format it was created with, so
            // the packed buffer of height × lineBytes565 bytes is copied in without conversion.
            bitmapData = newBmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format16bppRgb565);
            Marshal.Copy(rgb565, 0, bitmapData.Scan0, rgb565.Length);
            newBmp.UnlockBits(bitmapData);

            // The source bitmap is neither modified nor disposed. The returned bitmap is a
            // separate object, and the caller is responsible for disposing it.
            return newBmp;
        }
        /// <summary>
        /// 将普通压缩位图(通常是24位)压缩成rgb565或555格式的bmp位图(16位).
        /// 位图在内存中的字节排序为(高到低)：
        ///   rgb555： r5 g3 | g2 b5
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static Bitmap ToBgr555(this Bitmap bmp)
        {
            // Uses the same buffer layout and lock/copy sequence as ToBgr565; only the bit packing
            // and the target pixel format differ.
            int height = bmp.Height;    //高度
            int width = bmp.Width;      //宽度

            //位图的行所占空间必须刚好是32的整数倍
            int lineBytes = (width * 3 + 3) >> 2 << 2;
            //创建缓冲区，并读取原始图像缓冲区
            byte[] bgr = new byte[height * lineBytes];
            //定义新图像行字节数
            int lineBytes565 = (width + 1) >> 1 << 2;
            //定义新图像缓冲区
            byte[] rgb565 = new byte[height * lineBytes565];
            //锁定图像缓冲区
            var bitmapData = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            Marshal.Copy(bitmapData.Scan0, bgr, 0, bgr.Length);
            bmp.UnlockBits(bitmapData);
            //转换格式
            for (int y = 0; y < height; y++)
            {
                int p = y * lineBytes;
                int p565 = y * lineBytes565;
                for (int x = 0; x < width; x++)
                {
                    byte b = bgr[p++];
                    byte g = bgr[p++];
                    byte r = bgr[p++];
                    //b g r *r5 *g3 g2 g1 *b5 b4 b3 b2 b1 （*表示有效部分） 
                    rgb565[p565++] = (byte)(((g << 2) & 0xE0) + ((b >> 3) & 0x1f));
                    // High byte: bit 7 stays 0, the top five red bits sit in bits 6-2 through (r
                    // >> 1) & 0x7C, and the top two green bits fill bits 1-0. Example r=255,
                    // g=128, b=64: low 0x08, high 0x7C + 2 = 0x7E, giving 0x7E08, which is red 31,
                    // green 16, blue 8.
                    rgb565[p565++] = (byte)(((r >> 1) & 0x7c) + ((g >> 6) & 0x03));
                }
            }
            //创建新图像
            Bitmap newBmp = new Bitmap(width, height, PixelFormat.Format16bppRgb555);
            bitmapData = newBmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format16bppRgb555);
            Marshal.Copy(rgb565, 0, bitmapData.Scan0, rgb565.Length);
            newBmp.UnlockBits(bitmapData);

            return newBmp;
        }

        /// <summary>
        /// 位图到byte[]
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="imageFormat"></param>
        /// <returns></returns>
        public static byte[] ToBytes(this Bitmap bitmap, ImageFormat imageFormat)
        {
            // The stream is disposed when the method returns, after its contents have been copied
            // out.
            using var ms = new MemoryStream();

            // A null format falls back to PNG.
            if (imageFormat == null)
            {
                imageFormat = ImageFormat.Png;
            }

            bitmap.Save(ms, imageFormat);
            // The saved image is read back from position 0 into an array of exactly the stream's
            // length.
            var length = (int)ms.Length;
            byte[] bytes = new byte[length];
            ms.Seek(0, SeekOrigin.Begin);
            ms.Read(bytes, 0, length);
            return bytes;
        }

        /// <summary>
        /// 位图到Hex
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="imageFormat"></param>
        /// <returns></returns>
        public static string ToHexString(this Bitmap bitmap, ImageFormat imageFormat)
        {
            var bytes = bitmap.ToBytes(imageFormat);
            // BitConverter.ToString yields uppercase pairs joined by dashes, such as "0A-FF";
            // removing the dashes leaves "0AFF".
            return BitConverter.ToString(bytes).Replace("-", string.Empty);
        }

        /// <summary>
        /// 获取正确的图片格式
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        public static ImageFormat GetRightImageFormat(this Image img)
        {
            // RawFormat is compared by value with each known format in order, and the first match
            // returns the shared ImageFormat instance for that format.
            if (img.RawFormat.Equals(ImageFormat.Jpeg)) return ImageFormat.Jpeg;
            if (img.RawFormat.Equals(ImageFormat.Bmp)) return ImageFormat.Bmp;
            if (img.RawFormat.Equals(ImageFormat.Png)) return ImageFormat.Png;
            if (img.RawFormat.Equals(ImageFormat.Emf)) return ImageFormat.Emf;
            if (img.RawFormat.Equals(ImageFormat.Exif)) return ImageFormat.Exif;
            if (img.RawFormat.Equals(ImageFormat.Gif)) return ImageFormat.Gif;
            if (img.RawFormat.Equals(ImageFormat.Icon)) return ImageFormat.Icon;
            if (img.RawFormat.Equals(ImageFormat.MemoryBmp)) return ImageFormat.MemoryBmp;
            // Any RawFormat not matched by the nine checks above, Wmf included, falls through to
            // Wmf.
            if (img.RawFormat.Equals(ImageFormat.Tiff)) return ImageFormat.Tiff;
            else return ImageFormat.Wmf;
        }
    }
}

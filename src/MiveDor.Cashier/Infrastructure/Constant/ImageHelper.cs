/*
 * Turns Base64 image text, with or without a data-URI prefix, into a frozen WPF BitmapImage. A
 * null argument throws at the IndexOf call, and malformed Base64 throws FormatException from
 * Convert.FromBase64String.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MiveDor.Cashier.Infrastructure.Constant
{
    /// <summary>
    /// 图片
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// Base64图片数据（可带data:image/...;base64,前缀）转为图片
        /// </summary>
        public static ImageSource CreateImageByBase64(string base64)
        {
            // The search ignores case, and everything up to the first "base64," is dropped, so
            // "data:image/png;base64,AAAA" becomes "AAAA".
            var index = base64.IndexOf("base64,", StringComparison.OrdinalIgnoreCase);
            if (index >= 0)
            {
                base64 = base64.Substring(index + "base64,".Length);
            }

            var bytes = Convert.FromBase64String(base64.Trim());
            var image = new BitmapImage();
            using (var stream = new MemoryStream(bytes))
            {
                image.BeginInit();
                // OnLoad decodes the whole stream during EndInit, which lets the using block
                // dispose the MemoryStream immediately afterwards.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
            // Freezing makes the image read-only, so it can be used from threads other than the
            // one that created it.
            image.Freeze();
            return image;
        }
    }
}

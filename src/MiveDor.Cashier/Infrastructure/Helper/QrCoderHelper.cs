/*
 * Turns a text into a frozen WPF BitmapImage of its QR code, using error correction level Q.
 * pixelsPerModule sets how many pixels wide each square of the code is, and empty input gives null
 * instead of an image.
 */
using System.IO;
using System.Windows.Media.Imaging;
using QRCoder;

namespace MiveDor.Cashier.Infrastructure.Helper
{
    /// <summary>
    /// 二维码图片生成
    /// </summary>
    public static class QrCoderHelper
    {
        /// <summary>
        /// 把内容生成二维码图片，内容为空时返回null
        /// </summary>
        public static BitmapImage GenerateQRCode(string content, int pixelsPerModule = 10)
        {
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }

            using (var generator = new QRCodeGenerator())
            using (var data = generator.CreateQrCode(content, QRCodeGenerator.ECCLevel.Q))
            {
                var png = new PngByteQRCode(data).GetGraphic(pixelsPerModule);
                var image = new BitmapImage();
                using (var stream = new MemoryStream(png))
                {
                    image.BeginInit();
                    // OnLoad decodes the whole PNG during EndInit, so the image still works after
                    // the stream is disposed below.
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = stream;
                    image.EndInit();
                }
                // A frozen image cannot be changed, which lets it be used from threads other than
                // the one that created it.
                image.Freeze();
                return image;
            }
        }
    }
}

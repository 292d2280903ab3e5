/*
 * Builds WPF image sources from a URI string (pack, local file or network address) or from a GDI+
 * bitmap, which BuildImageSource re-encodes as PNG in memory. BuildLogoBitmapImage uses
 * BuilditmapImage to swap a window icon for the logo file in the program directory, and keeps the
 * given icon when that file is absent or yields no image.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MiveDor.Cashier.UI.Util
{
    /// <summary>
    /// 界面图片资源的生成
    /// </summary>
    public static class ResourceUtil
    {
        /// <summary>
        /// 窗口图标用的 logo 文件，放在程序目录下
        /// </summary>
        public const string LogoFileName = "logo.ico";

        /// <summary>
        /// 窗口图标：程序目录下有 logo 文件时用 logo，否则保持原来的图标
        /// </summary>
        public static ImageSource BuildLogoBitmapImage(ImageSource icon)
        {
            // BaseDirectory is the application's base folder, so the logo is looked for next to
            // the program rather than in the current working directory.
            var logoPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LogoFileName);
            if (!File.Exists(logoPath))
            {
                return icon;
            }
            return BuilditmapImage(logoPath) ?? icon;
        }

        /// <summary>
        /// 由图片地址（pack 地址、本地文件或网络地址）生成图片，地址为空或本地文件不存在时返回 null
        /// </summary>
        public static BitmapImage BuilditmapImage(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return null;
            }

            var uri = new Uri(path, UriKind.RelativeOrAbsolute);
            // Only absolute file URIs are checked on disk. Relative, pack and http URIs go
            // straight to BitmapImage without this check.
            if (uri.IsAbsoluteUri && uri.IsFile && !File.Exists(uri.LocalPath))
            {
                return null;
            }

            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            // 本地文件读入内存后即释放，文件可以被替换或删除
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.UriSource = uri;
            bitmap.EndInit();
            // Freeze is only allowed when CanFreeze is true. A frozen bitmap is read-only and can
            // be shared across threads.
            if (bitmap.CanFreeze)
            {
                bitmap.Freeze();
            }
            return bitmap;
        }

        /// <summary>
        /// 由 GDI 位图生成界面可显示的图片
        /// </summary>
        public static ImageSource BuildImageSource(System.Drawing.Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad makes EndInit read the whole stream at once. This is required because the
                // using block disposes the stream as soon as the method returns.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }
    }
}

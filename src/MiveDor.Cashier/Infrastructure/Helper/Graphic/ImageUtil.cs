/*
 * Scales bitmaps to a requested size and turns image files into pure black-and-white copies for
 * barcode scanning. The aspect-ratio helpers work out the missing dimension and hand off to
 * ResizeBitmap, which paints white and then stretches the source with bicubic filtering. Both
 * binarization entry points call ImageBinarization. It loads the file and picks a gray threshold:
 * either a fixed number, or the mean gray from CalculateAverageGrayScale times a factor. It then
 * rewrites every pixel in place and saves the result.
 */
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using QRCoder;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Logging;
using Color = System.Drawing.Color;
using Point = System.Windows.Point;

namespace MiveDor.Cashier.Infrastructure.Helper.Graphic;

public static class ImageUtil
{
    /// <summary>
    /// Inclusive per-channel bound: a color is blank only when R, G and B are all at least 190;
    /// ImageBinarizationFixed also passes this value as its gray threshold.
    /// </summary>
    public const int DefaultWhiteColorMinValue = 190; // 白色色值最小值
    //根据目标高度，等比缩放图片
    public static Bitmap ResizeByHeightAspectRatioKept(Bitmap source, int height)
    {
        // Example: a 400x200 source asked for height 100 gives 100/200*400 = 200, so the result is
        // 200x100.
        var width = ((height * 1.0 / source.Height) * source.Width).ToInt(0);
        return ResizeBitmap(source, width, height);
    }

    //根据目标宽度，等比缩放图片
    public static Bitmap ResizeByWidthAspectRatioKept(Bitmap source, int width)
    {
        var height = ((width * 1.0 / source.Width) * source.Height).ToInt(0);
        return ResizeBitmap(source, width, height);
    }

    public static Bitmap ResizeBitmap(Bitmap source, int width, int height)
    {
        // The caller owns the returned bitmap and the source is only read. Drawing stretches to
        // exactly width x height, so sizes that don't match the source ratio distort the image.
        var result = new Bitmap(width, height);
        using var g = Graphics.FromImage(result);
        // Filling first makes transparent areas of the source come out white.
        g.Clear(Color.White); //用白色刷清空
        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
        g.SmoothingMode = SmoothingMode.HighQuality;
        g.CompositingQuality = CompositingQuality.HighQuality;
        g.DrawImage(source, 0, 0, width, height);
        return result;
    }
    
    
    //根据阈值判断是否是空白颜色
    public static bool IsBlankColor(Color color)
    {
        return color.R >= DefaultWhiteColorMinValue && color.G >= DefaultWhiteColorMinValue && color.B >= DefaultWhiteColorMinValue;
    }
    //根据阈值判断是否不是空白颜色
    public static bool IsNotBlankColor(this Color color)
    {
        return !IsBlankColor(color);
    }

    private static double CalculateAverageGrayScale(Bitmap bitmap)
    {
        int totalPixels = bitmap.Width * bitmap.Height;
        double totalGrayScale = 0;

        for (int y = 0; y < bitmap.Height; y++)
        {
            for (int x = 0; x < bitmap.Width; x++)
            {
                Color p = bitmap.GetPixel(x, y);
                // The weights sum to 1.0, so gray stays within 0-255. Each pixel's value is
                // truncated before it is summed; for example, pure red (255,0,0) adds 76.
                int gray = (int)((p.R * 0.3) + (p.G * 0.59) + (p.B * 0.11));
                totalGrayScale += gray;
            }
        }

        return totalGrayScale / totalPixels;
    }
    
    public static void ImageBinarizationFixed(string imagePath, string outputPath) {
        ImageBinarization(imagePath, outputPath, false, DefaultWhiteColorMinValue);
    }

    /// <summary>
    /// 二值化图片，用于条形码画布扫描，根据图像灰度值的平均值动态调整白色阈值进行黑白平衡。
    /// </summary>
    /// <param name="imagePath">原图路径</param>
    /// <param name="outputPath">输出路径</param>
    /// <param name="whiteThresholdFactor">白色阈值的系数（默认为1，适合褶皱，污渍，黑白差明显）</param>
    public static void ImageBinarizationAutoBalance(string imagePath, string outputPath,double whiteThresholdFactor=1) {
        ImageBinarization(imagePath, outputPath,true, whiteThresholdFactor);
    }
     /// <summary>
    /// 图像二值化，用于条形码画布扫描
    /// </summary>
    /// <param name="imagePath">原图路径</param>
    /// <param name="outputPath">输出路径</param>
    /// <param name="globalColorAutoBalance">是否启用图像黑白平衡调色（true-根据图像灰度值的平均值动态的调整白色阈值，该方法能增强图片的纹理效果，适合照片较黑，灰色调图片变噪点，且区分度较低，false-使用固定的白色阈值）</param>
    /// <param name="whiteThresholdFactor">当globalColorAutoBalance为true时固定白色阈值的系数（默认为1，适合褶皱，污渍，黑白差明显）当globalColorAutoBalance为false时为固定白色阈值,取值范围（200-255）灰度值（190-210）适合图片有黄色，光照较暗</param>
    public static void ImageBinarization(string imagePath, string outputPath, bool globalColorAutoBalance, double whiteThresholdFactor)
    {
        using (Bitmap bmp = new Bitmap(imagePath))
        {
            int threshold;
            // Example: a mean gray of 120 with factor 1.2 gives threshold 144. With factor 1,
            // pixels brighter than the image's own average turn white.
            if (globalColorAutoBalance)
            {
                //计算图片的平均灰度值，动态的调整白色阈值，转为黑白两个颜色 根据系数进行调整 （增亮场景）
                threshold = (int)(CalculateAverageGrayScale(bmp) * whiteThresholdFactor);
            }
            else
            {
                // In fixed mode the factor is the threshold itself, so it must be on the 0-255
                // gray scale.
                threshold = (whiteThresholdFactor).ToInt(0);
            }
            bool hasMany = false;
            for (int y = 0; y < bmp.Height; y++)
            {
                // 遍历每个像素
                for (int x = 0; x < bmp.Width; x++)
                {
                    Color p = bmp.GetPixel(x, y);
                    // 计算 输出图像灰度值
                    int gray = (int)((p.R * 0.3) + (p.G * 0.59) + (p.B * 0.11));
                    // The comparison is strictly greater, so a pixel whose gray equals the
                    // threshold becomes black.
                    if (gray > threshold)
                    {
                        bmp.SetPixel(x, y, Color.White);
                        hasMany = true;
                    }

                    else
                    {
                        bmp.SetPixel(x, y, Color.Black);
                    }

                }
            }
            //不存在白色时，在图像里保留一个白色像素，不然会直接变成纯黑图像
            if (!hasMany)
            {
                bmp.SetPixel(0, 0, Color.White);
            }

            // A bare file name gives an empty directory, so nothing is created and the file is
            // saved relative to the working directory.
            var outputDirectory = Path.GetDirectoryName(outputPath);
            if (!string.IsNullOrEmpty(outputDirectory) && !Directory.Exists(outputDirectory))
            {
                Directory.CreateDirectory(outputDirectory);
            }
            bmp.Save(outputPath);
        }
    }


}

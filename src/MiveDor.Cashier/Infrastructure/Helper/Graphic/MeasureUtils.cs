using System;
using System.Drawing;

namespace MiveDor.Cashier.Infrastructure.Helper.Graphic;

/// <summary>
/// Converts between millimetres and pixels using the screen DPI and canvas proportions.
/// </summary>
public static class MeasureUtils
{
    public const double ONE_INCH_IN_MM = 25.4;

    /// <summary>
    ///   初始化测量工具类。
    /// 构造函数初始化静态成员的值， 以便使用
    /// 后来在这个类中的静态方法。
    /// </summary>
    static MeasureUtils()
    {
        // 获取显示器的分辨率(也称密度)。
        using var graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
        // DPI is read once at type initialisation, so later changes to display scaling are not
        // reflected here.
        DpiX = (int)graphics.DpiX;
        DpiY = (int)graphics.DpiY;
    }

    public static readonly int DpiX;

    public static readonly int DpiY;
    /// <summary>
    ///  WPF 标准的 DPI
    /// </summary>
    public static readonly int WpfDpi = 96;

    /// <summary>
    /// 将高度从毫米转换为像素，以毫米为单位的高度按画布高度占比转换为像素值
    /// </summary>
    /// <param name="heightInMm">要转换的高度，单位毫米。</param>
    /// <param name="paperHeightInMm">纸张的实际高度，用于计算比例，单位毫米。</param>
    /// <param name="canvasHeight">画布的高度，单位像素。</param>
    /// <returns>转换后的高度，单位像素。</returns>
    public static int ConvertHeightMmToPixels(double heightInMm, double paperHeightInMm, double canvasHeight)
    {
        if (paperHeightInMm <= 0)
        {
            // A non-positive paper height falls back to 80 mm so the division below never divides
            // by zero or flips sign.
            paperHeightInMm = 80;
        }
        // 计算比例
        double proportion = heightInMm / paperHeightInMm;

        // 根据比例计算实际像素高度
        return (int)(canvasHeight * proportion);
    }
}

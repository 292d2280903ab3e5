// Stand-in for Emgu.CV (Emgu.CV.CvEnum): the enumerations the camera code passes, numbered as
// OpenCV numbers them, so they hand on to OpenCvSharp4 as they are.
namespace Emgu.CV.CvEnum
{
    /// <summary>
    /// Capture properties (OpenCV's CAP_PROP_*).
    /// </summary>
    public enum CapProp
    {
        FrameWidth = 3,
        FrameHeight = 4,
        Fps = 5,
        FourCC = 6,
        Contrast = 11,
        Saturation = 12,
        Gain = 14,
        WhiteBalanceBlueU = 17,
        AutoExposure = 21,
        WhiteBalanceRedV = 26
    }

    /// <summary>
    /// Colour conversions (OpenCV's COLOR_*).
    /// </summary>
    public enum ColorConversion
    {
        Bgr2Gray = 6
    }

    /// <summary>
    /// Threshold types (OpenCV's THRESH_*).
    /// </summary>
    public enum ThresholdType
    {
        Binary = 0,
        BinaryInv = 1
    }
}

// The camera code imports these namespaces and uses nothing from them.
namespace Emgu.CV.Features2D { internal class _P {} }
namespace Emgu.CV.Flann { internal class _P {} }

// Stand-in for Emgu.CV (CvInvoke): the image operations the camera code calls, handed on to
// OpenCvSharp4's Cv2.
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Cv = OpenCvSharp;

namespace Emgu.CV
{
    public static class CvInvoke
    {
        public static void CvtColor(Mat src, Mat dst, ColorConversion code)
        {
            Cv.Cv2.CvtColor(src.Inner, dst.Inner, (Cv.ColorConversionCodes)(int)code);
        }

        public static void MeanStdDev(Mat src, ref MCvScalar mean, ref MCvScalar stdDev)
        {
            Cv.Cv2.MeanStdDev(src.Inner, out var m, out var s);
            mean = new MCvScalar(m.Val0, m.Val1, m.Val2, m.Val3);
            stdDev = new MCvScalar(s.Val0, s.Val1, s.Val2, s.Val3);
        }

        public static double Threshold(Mat src, Mat dst, double threshold, double maxValue, ThresholdType thresholdType)
        {
            return Cv.Cv2.Threshold(src.Inner, dst.Inner, threshold, maxValue, (Cv.ThresholdTypes)(int)thresholdType);
        }

        public static int CountNonZero(Mat src)
        {
            return Cv.Cv2.CountNonZero(src.Inner);
        }
    }
}

// Stand-in for Emgu.CV (Emgu.CV.Structure): the scalar and the BGR colour type.
namespace Emgu.CV.Structure
{
    /// <summary>
    /// Four doubles, as OpenCV's Scalar.
    /// </summary>
    public struct MCvScalar
    {
        public double V0;
        public double V1;
        public double V2;
        public double V3;

        public MCvScalar(double v0, double v1 = 0, double v2 = 0, double v3 = 0)
        {
            V0 = v0;
            V1 = v1;
            V2 = v2;
            V3 = v3;
        }
    }

    /// <summary>
    /// The colour type of a 3-channel image in blue, green, red order.
    /// </summary>
    public struct Bgr
    {
        public double Blue;
        public double Green;
        public double Red;
    }
}

// Stand-in for Emgu.CV (VideoCapture, VideoWriter.Fourcc): captures camera frames through
// OpenCvSharp4's VideoCapture.
using System;
using Emgu.CV.CvEnum;
using Cv = OpenCvSharp;

namespace Emgu.CV
{
    public class VideoCapture : IDisposable
    {
        /// <summary>
        /// Capture back ends (OpenCV's CAP_*).
        /// </summary>
        public enum API
        {
            Any = 0
        }

        private Cv.VideoCapture _capture;

        /// <summary>
        /// Opens the camera at the index.
        /// </summary>
        public VideoCapture(int index = 0, API apiPreference = API.Any)
        {
            _capture = new Cv.VideoCapture(index, (Cv.VideoCaptureAPIs)(int)apiPreference);
        }

        public bool IsOpened => _capture != null && _capture.IsOpened();

        public bool SetCaptureProperty(CapProp property, double value)
        {
            return _capture.Set((Cv.VideoCaptureProperties)(int)property, value);
        }

        public bool Grab()
        {
            return _capture.Grab();
        }

        /// <summary>
        /// Decodes the frame taken by Grab into the matrix.
        /// </summary>
        public bool Retrieve(Mat image, int flag = 0)
        {
            return _capture.Retrieve(image.Inner, flag);
        }

        /// <summary>
        /// Grabs and decodes the next frame; null when there is none.
        /// </summary>
        public Mat QueryFrame()
        {
            var frame = new Cv.Mat();
            if (_capture.Read(frame) && !frame.Empty())
            {
                return new Mat(frame);
            }
            frame.Dispose();
            return null;
        }

        public void Dispose()
        {
            _capture?.Dispose();
            _capture = null;
        }
    }

    public static class VideoWriter
    {
        /// <summary>
        /// The four-character code of a codec, first character in the lowest byte.
        /// </summary>
        public static int Fourcc(char c1, char c2, char c3, char c4)
        {
            return (c1 & 0xFF) | ((c2 & 0xFF) << 8) | ((c3 & 0xFF) << 16) | ((c4 & 0xFF) << 24);
        }
    }
}

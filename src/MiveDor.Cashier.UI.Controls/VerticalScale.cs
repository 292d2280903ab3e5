/*
 * Draws the same ruler as the horizontal scale, laid out left to right along the width. The labels
 * count down from Maximum instead of up from Minimum. Tick lengths follow Maximum - i: longest for
 * multiples of 10, which are also labelled, then multiples of 5, then the rest.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    public class VerticalScale : TickBar
    {
        protected override void OnRender(DrawingContext dc)
        {
            var firstLeft = 41d;

            //刻度比例
            var scalen = Maximum - Minimum;
            FormattedText maxText = null;

            double firstTickPosition = 0;
            var defBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFC0C0C0"));
            var PPpen = new Pen
            {
                Brush = defBrush,
                Thickness = 0.5,
            };
            var startPoint = new Point(0, firstLeft);
            var endPoint = new Point(ActualWidth + 4, firstLeft);
            dc.DrawLine(PPpen, startPoint, endPoint);

            // The first tick is one step in from the left edge. Example: Minimum 0, Maximum 100,
            // TickFrequency 1, ActualWidth 200 gives the first tick at x = 2 labelled 100 and the
            // last at x = 202 labelled 0.
            for (double i = 0; i <= scalen; i += TickFrequency)
            {
                firstTickPosition += (ActualWidth / (scalen / TickFrequency));

                if ((Maximum - i) % 10 == 0)
                {
                    // The shift is based on the digits of i, not of the printed Maximum - i. The
                    // label 100 at i = 0 therefore shifts 2 pixels instead of 6.
                    var length = i.ToString().Length * 2;
                    maxText = new FormattedText((Maximum - i).ToString(),
                                            System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                                             FlowDirection.LeftToRight,
                                             new Typeface("Verdana"),
                                             10, defBrush);
                    dc.DrawText(maxText, new Point(firstTickPosition - length, 10));
                    dc.DrawLine(PPpen, new Point(firstTickPosition, firstLeft), new Point(firstTickPosition, 27));
                }
                // Multiples of 5 end at y = 29 and the others at y = 32; a multiple of 10 also
                // gets this line over its y = 27 line.
                if ((Maximum - i) % 5 == 0)
                {
                    dc.DrawLine(PPpen, new Point(firstTickPosition, firstLeft), new Point(firstTickPosition, 29));
                }
                else
                {
                    dc.DrawLine(PPpen, new Point(firstTickPosition, firstLeft), new Point(firstTickPosition, 32));
                }

            }
        }
    }
}

/*
 * Draws a horizontal ruler in place of TickBar's own rendering. A grey baseline runs at y = 41
 * across the width. Ticks hang from it: short for plain steps, longer for multiples of 5, longest
 * for multiples of 10, and each multiple of 10 gets a number label near the top.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    public class HorizontalScale:TickBar
    {
        protected override void OnRender(DrawingContext dc)
        {
            // Y coordinate of the baseline and of the fixed end of every tick line.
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

            // Moves the position forward before drawing, so the tick for Minimum sits one step in
            // from the left edge, not at x = 0. Example: Minimum 0, Maximum 100, TickFrequency 1,
            // ActualWidth 200 gives 100 steps of 2 px. Ticks then fall at x = 2 up to x = 202,
            // with the last one past the width.
            for (double i = 0; i <= scalen; i += TickFrequency)
            {
                firstTickPosition += (ActualWidth / (scalen / TickFrequency));

                // A value that is a multiple of 10 gets a label, shifted 2 px left per digit (the
                // label '50' shifts 4 px), and a tick up to y = 27. The multiple-of-5 test below
                // also draws a shorter line over it.
                if ((Minimum + i) % 10 == 0)
                {
                    var length = (Minimum + i).ToString().Length * 2;
                    maxText = new FormattedText((Minimum + i).ToString(),
                                            System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                                             FlowDirection.LeftToRight,
                                             new Typeface("Verdana"),
                                             10, defBrush);
                    dc.DrawText(maxText, new Point(firstTickPosition - length, 10));
                    dc.DrawLine(PPpen, new Point(firstTickPosition, firstLeft), new Point(firstTickPosition, 27));
                }
                // Multiples of 5 end at y = 29; every other tick ends at y = 32, so it is the
                // shortest.
                if ((Minimum + i) % 5 == 0)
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

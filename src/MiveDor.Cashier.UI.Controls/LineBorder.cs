/*
 * Border that, after drawing itself, paints grey dots every 10 px across its Width and Height. It
 * uses the set Width and Height, not ActualWidth and ActualHeight. When either is unset (NaN),
 * every comparison in the loops is false and no dots are drawn.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 对角线 背景点border
    /// </summary>
    public class LineBorder : Border
    {
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            var defBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFC0C0C0"));
            var PPpen = new Pen
            {
                Brush = defBrush,
                Thickness = 0.5,
            };
            // Columns include the right edge (<=) while rows stop before the bottom (<), so a 20
            // by 20 border gets 3 columns of 2 dots.
            for (double i = 0; i <= this.Width; i += 10)
            {
                for (int j = 0; j < this.Height; j += 10)
                {
                    dc.DrawEllipse(defBrush, PPpen, new Point(i, j), 0.5, 0.5);
                }
            }
        }
    }

}

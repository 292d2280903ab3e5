using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
namespace MiveDor.Cashier.UI.Controls
{  
    /// <summary>
    /// Drawn on/off switch with a pill background. When checked it shows a white knob on the right
    /// and Frist on the left; when off, the knob is on the left and Last on the right.
    /// </summary>
    public class DefultCheckButton : Control
    {
        public static readonly DependencyProperty FristProperty =
            DependencyProperty.Register("Frist", typeof(string), typeof(DefultCheckButton));


        public string Frist
        {
            get { return (string)GetValue(FristProperty); }
            set { SetValue(FristProperty, value); }
        }

        public static readonly DependencyProperty LastProperty =
           DependencyProperty.Register("Last", typeof(string), typeof(DefultCheckButton));


        public string Last
        {
            get { return (string)GetValue(LastProperty); }
            set { SetValue(LastProperty, value); }
        }

        public static readonly DependencyProperty IsCheckedProperty =
                DependencyProperty.Register("IsChecked", typeof(bool), typeof(DefultCheckButton),
                    new PropertyMetadata(false, OnIsCheckedChanged));

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// OnRender output depends on IsChecked, so a change has to request a redraw.
        /// </summary>
        private static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DefultCheckButton des = (DefultCheckButton)d;
            des.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Geometry comes from the height h. The corner radius h/2 gives a pill shape, and the
            // knob radius h/2-3 leaves a 3 margin. Example: at 100 by 40 the knob radius is 17,
            // centred at (80,20) when on and (20,20) when off.
            Rect rect = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
            double height = this.ActualHeight / 2;
            double width = this.ActualHeight / 2;
            Pen pen = new Pen(Brushes.Black, 2);
            Brush brush = CovertorBrush("#157CF6");
            double r = this.ActualHeight / 2 - 3;
            Brush redbrush = CovertorBrush("#FFFFFF");
            double radiousX = rect.Right - r - 3;
            double radiousY = r + 3 + rect.Top;
            if (IsChecked)
            {
                drawingContext.DrawRoundedRectangle(brush, null, rect, height, width);
                // Text is always Arial 16 in white, whatever the control's font settings.
                FormattedText fo = new FormattedText(Frist ?? string.Empty, System.Globalization.CultureInfo.CurrentCulture,
                     FlowDirection.LeftToRight, new Typeface("Arial"), 16, CovertorBrush("#FFFFFF"));
                drawingContext.DrawEllipse(redbrush, null, new Point(radiousX, radiousY), r, r);
                // Text is centred in the space left of the knob: (100-20-6)/2 puts its centre at
                // 37 in the example.
                drawingContext.DrawText(fo, new Point((this.ActualWidth - height - 6) / 2 - fo.Width / 2, height - fo.Height / 2));
            }
            else
            {
                brush = CovertorBrush("#CCCCCC");
                drawingContext.DrawRoundedRectangle(brush, null, rect, height, width);
                FormattedText fo = new FormattedText(Last ?? string.Empty, System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight, new Typeface("Arial"), 16, CovertorBrush("#FFFFFF"));
                radiousX = rect.Left + r + 3;
                radiousY = r + 3 + rect.Top;
                // Text is centred in the space right of the knob, starting at h/2+6: 26+37 puts
                // its centre at 63 in the example.
                drawingContext.DrawText(fo, new Point(height + 6 + (this.ActualWidth - height - 6) / 2 - fo.Width / 2, height - fo.Height / 2));
                redbrush = CovertorBrush("#FFFFFF");
                drawingContext.DrawEllipse(redbrush, null, new Point(radiousX, radiousY), r, r);
            }
            base.OnRender(drawingContext);
        }
        private SolidColorBrush CovertorBrush(string value)
        {
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(value));
        }

        /// <summary>
        /// Toggles on any mouse button release over the control, without checking for a matching
        /// press.
        /// </summary>
        protected override void OnMouseUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            IsChecked = !IsChecked;
        }

    }
}

/*
 * Vertical picker drawn by hand that shows up to seven names from AreaNames, centred on the
 * current one, and moves through them as the user drags up or down. currentValue indexes the
 * current name and ShowTextBlock holds the strings to draw. _downOrUp holds the leftover drag
 * distance that shifts the drawing so the rows follow the pointer. A mouse press records a start
 * point, and each move with the left button held can advance one row and rebuild the strings.
 * Releasing the button or leaving the control drops the leftover offset, so the rows snap back
 * into place.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Product.Controls.Controls.Roll
{
    public class AreaRollPriker : FrameworkElement
    {
        public List<string> AreaNames
        {
            get { return (List<string>)this.GetValue(AreaNamesProperty); }
            set { this.SetValue(AreaNamesProperty, value); }
        }

        public static readonly DependencyProperty AreaNamesProperty =
            DependencyProperty.Register("AreaNames", typeof(List<string>), typeof(AreaRollPriker), new PropertyMetadata(OnAreaNamesChanged));

        /// <summary>
        /// A new list always starts at its first entry. The index chosen in the previous list is
        /// not kept.
        /// </summary>
        private static void OnAreaNamesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AreaRollPriker).currentValue = 0;
            (d as AreaRollPriker).ChangedText();
        }

        public string SelectedName
        {
            get { return (string)this.GetValue(SelectedNameProperty); }
            set { this.SetValue(SelectedNameProperty, value); }
        }

        public static readonly DependencyProperty SelectedNameProperty =
            DependencyProperty.Register("SelectedName", typeof(string), typeof(AreaRollPriker));


        /// <summary>
        /// Holds seven entries after each rebuild of a non-empty list, one per row, with the
        /// current name in slot 3. It is left empty when the list is null or empty.
        /// </summary>
        List<string> ShowTextBlock = new List<string>();
        //当前值
        int currentValue;
        private void ChangedText()
        {

            ShowTextBlock.Clear();

            // Returning here leaves ShowTextBlock empty, so OnRender draws no text, and
            // SelectedName keeps its previous value.
            if (AreaNames == null || AreaNames.Count == 0) return;

            SelectedName = AreaNames[currentValue];

            // Offsets -3 to 3 pick the names around the current one, and indexes outside the list
            // become empty strings. Example: with five names and currentValue 1, indexes -2 to 4
            // give "", "", name0, name1, name2, name3, name4, so name1 lands in slot 3.
            for (int offset = -3; offset < 4; offset++)
            {

                if (offset == 0)
                {
                    if (Verify(currentValue + offset))
                    {
                        ShowTextBlock.Add(AreaNames[currentValue + offset]);
                    }
                    else
                    {
                        ShowTextBlock.Add("");
                    }

                }
                else
                {
                    if (Verify(currentValue + offset))
                    {
                        ShowTextBlock.Add(AreaNames[currentValue + offset]);
                    }
                    else
                    {
                        ShowTextBlock.Add("");
                    }
                }
            }
            this.InvalidateVisual();
        }

        private bool Verify(int value)
        {
            // True only for an index from 0 to Count - 1.
            if (value < 0 || value >= AreaNames.Count)
            {
                return false;
            }
            return true;
        }

        double _downOrUp;
        //起点
        Point? _startPoint = null;
        Point? _currentPoint = null;

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            _startPoint = (Point?)e.GetPosition(this);
            _currentPoint = _startPoint;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {

            // Releasing the button ends the drag and clears the leftover offset, so the current
            // name redraws exactly in the middle slot.
            _startPoint = null;
            _downOrUp = 0;
            ChangedText();
            this.InvalidateVisual();
            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && _startPoint != null)
            {
                var currentPoint = e.GetPosition(this);
                var offset = currentPoint - (Point)_startPoint;
                _downOrUp = offset.Y;
                // 50 is the row spacing used in OnRender. The cast truncates toward zero, so an
                // offset of 120 gives steps 2 with 20 left, and -70 gives steps -1 with -20 left.
                int steps = (int)(_downOrUp / 50);

                if (_downOrUp > 0)
                {
                    _downOrUp -= steps * 50;
                }
                else
                {
                    _downOrUp -= steps * 50;
                }


                // Only one step is taken per move event, whatever steps is. The start point moves to
                // here so the next step is measured from this row.
                if (steps != 0)
                {
                    int nextValue = currentValue;
                    // Dragging down gives positive steps and brings the previous name into the
                    // middle. Dragging up brings the next one.
                    if (steps > 0)
                    {
                        nextValue = currentValue - 1;
                    }
                    else
                    {
                        nextValue = currentValue + 1;
                    }

                    //当前值
                    if (Verify(nextValue))
                    {
                        currentValue = nextValue;
                        _startPoint = currentPoint;
                        ChangedText();
                    }
                }
                else
                {
                    // No row change yet. Redrawing shifts the rows by the remainder in _downOrUp
                    // so they follow the pointer.
                    this.InvalidateVisual();
                }
            }
            base.OnMouseMove(e);
        }


        /// <summary>
        /// Leaving the control ends the drag in the same way as releasing the button, so a drag
        /// cannot continue from outside the control.
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            _startPoint = null;
            _downOrUp = 0;
            ChangedText();
            this.InvalidateVisual();
            base.OnMouseLeave(e);
        }




        /// <summary>
        /// Row i is drawn at i * 50 - 50, plus half its text height, plus _downOrUp. With no drag,
        /// slot 0 starts above the top edge and the current name in slot 3 sits near y = 100. The
        /// clip to Width by Height hides any text that falls outside the control.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect rect = new Rect(0, 0, this.Width, this.Height);
            drawingContext.DrawRectangle(System.Windows.Media.Brushes.Transparent, null, rect);
            drawingContext.PushClip(new RectangleGeometry(rect));

            List<FormattedText> formats = new List<FormattedText>();

            int fontsize = 16;
            string colorcolor = "#333333";
            for (int i = 0; i < this.ShowTextBlock.Count; i++)
            {
                // Slots nearer the middle get larger text: size 16 at slots 0, 1, 5 and 6, size 18
                // at slots 2 and 4, and size 20 in blue for the current name in slot 3.
                if (i == 0 || i == 6)
                {
                    fontsize = 16;
                    colorcolor = "#333333";
                }
                else if (i == 1 || i == 5)
                {
                    fontsize = 16;
                    colorcolor = "#333333";
                }
                else if (i == 3)
                {
                    fontsize = 20;
                    colorcolor = "#157CF6";
                }
                else
                {
                    fontsize = 18;
                    colorcolor = "#333333";
                }

                formats.Add(new FormattedText(ShowTextBlock[i], System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface("Arial"), fontsize, GetBrushFromColorCode(colorcolor)));
            }
            int begin = -50;

            for (int i = 0; i < formats.Count; i++)
            {
                var format = formats[i];
                double x = (Width - format.Width) / 2;
                double y = i * 50 + format.Height / 2 + begin + _downOrUp;
                drawingContext.DrawText(format, new Point(x, y));
            }

            drawingContext.Pop();
            base.OnRender(drawingContext);
        }

        private SolidColorBrush GetBrushFromColorCode(string colorCode)
        {
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(colorCode));
        }


    }
}

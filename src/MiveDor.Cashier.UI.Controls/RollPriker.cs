/*
 * Draws a vertical wheel of numbers for one date part, chosen by DateType, and moves it by mouse
 * drag or the mouse wheel. currentValue holds the selected number, and every change goes through
 * ChangedText. ChangedText writes that number into the matching Year, Month or Day property,
 * rebuilds the labels around it and asks for a redraw. verify bounds the value: months to 1–12,
 * and days to the length of the month given by this element's own Year and Month. Update sets the
 * value from outside, and a change of Month clamps a day wheel.
 */
using MiveDor.Cashier.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    public class RollPriker : FrameworkElement
    {
        public DateType DateType
        {
            get { return (DateType)GetValue(DateTypeProperty); }
            set { SetValue(DateTypeProperty, value); }
        }
        static void OnDateType(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as RollPriker).Init();
        }
        /// <summary>
        /// Changing DateType re-runs Init, which resets the value to the current date's matching
        /// part and sets the unit suffix.
        /// </summary>
        public static readonly DependencyProperty DateTypeProperty = DependencyProperty.Register("DateType", typeof(DateType), typeof(RollPriker), new PropertyMetadata(OnDateType));

        public static readonly DependencyProperty YearProperty = DependencyProperty.Register("Year", typeof(int), typeof(RollPriker));

        /// <summary>
        /// Only Month has a callback. A change of Year alone does not re-clamp a day wheel, though
        /// verify reads the new Year on the next step.
        /// </summary>
        public static readonly DependencyProperty MonthProperty = DependencyProperty.Register("Month", typeof(int), typeof(RollPriker), new PropertyMetadata(OnMonthChanged));
        public static readonly DependencyProperty DayProperty = DependencyProperty.Register("Day", typeof(int), typeof(RollPriker));
        public int Year
        {
            get { return (int)GetValue(YearProperty); }
            set { SetValue(YearProperty, value); }
        }
        public int Month
        {
            get { return (int)GetValue(MonthProperty); }
            set { SetValue(MonthProperty, value); }
        }
        static void OnMonthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as RollPriker).MonthChanged();
        }

        public int Day
        {
            get { return (int)GetValue(DayProperty); }
            set { SetValue(DayProperty, value); }
        }

        private int currentValue = 0;
        /// <summary>
        /// Labels for offsets -3 to 3 around currentValue. OnRender draws entry 3 as the
        /// highlighted center.
        /// </summary>
        private List<string> ShowTextBlock = new List<string>();
        private string currentunit = "年";
        /// <summary>
        /// Vertical drag distance left over after whole 50-pixel steps. It is added to every row's
        /// y when drawing, so the rows follow the pointer between steps.
        /// </summary>
        double _downOrUp;
        private Point? _startPoint = null;
        private Point? _currentPoint = null;
        public RollPriker()
        {
            // Runs with whatever DateType holds at construction. A later change to DateType runs
            // it again through the callback.
            Init();
        }
        protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Starts a drag. Only moves made with the left button pressed act on it.
            _startPoint = e.GetPosition(this);
            _currentPoint = _startPoint;
            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Ending the drag clears the offset, so the rows snap back to their 50-pixel slots.
            _startPoint = null;
            _downOrUp = 0;
            ChangedText();
            InvalidateVisual();
            base.OnMouseUp(e);
        }
        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed && _startPoint != null)
            {
                Point position = e.GetPosition(this);
                Vector vector = position - (Point)_startPoint;
                _downOrUp = vector.Y;
                // Counts whole 50-pixel steps, truncated toward zero. For example, 120 px down
                // gives i = 2 and leaves _downOrUp = 20; 120 px up gives i = -2 and leaves -20.
                int i = (int)(_downOrUp / 50.0);
                if (_downOrUp > 0)
                {
                    _downOrUp -= i * 50;
                }
                else
                {
                    _downOrUp -= i * 50;
                }
                if (i != 0)
                {
                    int currentVal = currentValue;
                    // Only one step is applied per move event, even when i is 2 or more. Dragging
                    // down lowers the value and dragging up raises it.
                    if (i > 0)
                    {
                        currentVal = currentValue - 1;
                    }
                    else
                    {
                        currentVal = currentValue + 1;
                    }
                    // At a bound, the value and the start point stay unchanged, so further
                    // dragging keeps measuring from the old start.
                    if (verify(currentVal))
                    {
                        currentValue = currentVal;
                        // Restarting the drag from the current position makes the next move
                        // measure from here, instead of counting the same distance again.
                        _startPoint = position;
                        ChangedText();
                    }
                }
                else
                {
                    // Inside a single step only the offset changes, so a redraw is enough.
                    InvalidateVisual();

                }
            }
            base.OnMouseMove(e);
        }
        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            // Leaving the element ends the drag the same way a release does, so a button released
            // outside does not leave a drag open.
            _startPoint = null;
            _downOrUp = 0;
            ChangedText();
            InvalidateVisual();
            base.OnMouseLeave(e);
        }
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            Rect rect = new Rect(0, 0, Width, Height);
            // A transparent fill, unlike no brush, makes the whole rectangle hit-testable, so
            // mouse events also arrive between labels. The clip keeps rows shifted by the offset
            // inside the bounds.
            drawingContext.DrawRectangle(Brushes.Transparent, null, rect);
            drawingContext.PushClip(new RectangleGeometry(rect));
            List<FormattedText> list = new List<FormattedText>();
            int fontSize = 16;
            string fontcolor = "#333333";
            for (int i = 0; i < ShowTextBlock.Count; i++)
            {
                // Slot 3 is the center, drawn at 20 and blue. Slots 2 and 4 fall to the default of
                // 18, and the rest use 16.
                switch (i)
                {
                    case 0:
                    case 6:
                        fontSize = 16;
                        fontcolor = "#333333";
                        break;
                    case 1:
                    case 5:
                        fontSize = 16;
                        fontcolor = "#333333";
                        break;
                    case 3:
                        fontSize = 20;
                        fontcolor = "#157CF6";
                        break;
                    default:
                        fontSize = 18;
                        fontcolor = "#333333";
                        break;
                }
                list.Add(new FormattedText(ShowTextBlock[i], System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface("Arial"), fontSize, GetBrushFromColorCode(fontcolor)));
            }
            // Rows sit 50 px apart, starting one row above the top. For example, slot 3 with text
            // 24 px high lands at 150 + 12 - 50 = 112, plus any drag offset.
            int num = -50;
            for (int i = 0; i < list.Count; i++)
            {
                FormattedText formattedText = list[i];
                double x = (Width - formattedText.Width) / 2;
                double y = (i * 50) + (formattedText.Height / 2) + num + _downOrUp;
                drawingContext.DrawText(formattedText, new Point(x, y));
            }
            drawingContext.Pop();
            base.OnRender(drawingContext);
        }
        public void Init()
        {
            var current = 0;
            // This local shadows the field and is copied into it after the switch. A DateType
            // outside the three cases keeps 0 and the year unit.
            var currentunit = "年";
            switch (DateType)
            {
                case DateType.Year:
                    current = DateTime.Now.Year;
                    break;
                case DateType.Month:
                    current = DateTime.Now.Month;
                    currentunit = "月";
                    break;
                case DateType.Day:
                    current = DateTime.Now.Day;
                    currentunit = "日";
                    break;
            }
            currentValue = current;
            this.currentunit = currentunit;
            ChangedText();
        }
        public void MonthChanged()
        {
            if (DateType == DateType.Day)
            {
                // Clamps a day wheel to the new month's length; for example, 31 becomes 30 for
                // April. A Month of 0 is read as January.
                currentValue = Math.Min(currentValue, DateTime.DaysInMonth(Year, Month == 0 ? 1 : Month));
                ChangedText();

            }
        }
        private void ChangedText()
        {
            // ChangedDate runs first, so the dependency property matches currentValue before the
            // labels are built.
            ShowTextBlock.Clear();
            ChangedDate();
            // For a month wheel at 1, the offsets give -2 to 4. The labels are then three empty
            // strings, "1月", "2", "3" and "4". Empty strings keep invalid neighbors in their
            // slots.
            for (int i = -3; i < 4; i++)
            {
                if (i == 0)
                {
                    // If the center itself fails verify, nothing is added. Only six labels remain,
                    // and those after it shift up one slot.
                    if (verify(currentValue + i))
                        ShowTextBlock.Add((currentValue + i).ToString() + currentunit);
                    else
                        continue;
                }
                else
                {
                    if (verify(currentValue + i))
                        ShowTextBlock.Add((currentValue + i).ToString());
                    else
                        ShowTextBlock.Add("");
                }
            }

            InvalidateVisual();
        }
        private bool verify(int value)
        {
            // Year values are never rejected.
            if (DateType == DateType.Month)
            {
                if (value > 12 || value <= 0)
                {
                    return false;
                }
            }
            if (DateType == DateType.Day)
            {
                if (value > DateTime.DaysInMonth(Year, Month == 0 ? 1 : Month) || value <= 0)
                {
                    return false;
                }
            }
            return true;
        }
        private void ChangedDate()
        {
            switch (DateType)
            {
                case DateType.Year:
                    Year = currentValue;
                    break;
                case DateType.Month:
                    Month = currentValue;
                    break;
                case DateType.Day:
                    Day = currentValue;
                    break;
            }
        }
        protected override void OnPreviewMouseWheel(System.Windows.Input.MouseWheelEventArgs e)
        {
            // A positive Delta lowers the value, like a downward drag. At a bound the method
            // returns without rebuilding the labels.
            if (e.Delta > 0)
            {
                if (verify(currentValue - 1))
                {
                    currentValue--;
                }
                else
                {
                    return;
                }
            }
            else if (e.Delta < 0)
            {
                if (verify(currentValue + 1))
                {
                    currentValue++;
                }
                else
                {
                    return;
                }
            }
            // When Delta is 0, neither branch runs, but the labels are still rebuilt.
            ChangedText();
        }
        private SolidColorBrush GetBrushFromColorCode(string colorCode)
        {
            // Creates a new brush on every call, so each render builds one per label.
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(colorCode));
        }
        /// <summary>
        /// Stores the value without calling verify. ChangedText then writes it back into the
        /// matching dependency property and redraws.
        /// </summary>
        public void Update(int date)
        {
            switch (DateType)
            {
                case DateType.Year:
                    currentValue = date;
                    break;
                case DateType.Month:
                    currentValue = date;
                    break;
                case DateType.Day:
                    currentValue = date;
                    break;
            }
            ChangedText();
        }
    }
}

/*
 * Draws a vertical, scrollable wheel of numbers for one date or time part (year, month, day, hour
 * or minute), chosen by DateType. The selected number lives in currentValue. Every change goes
 * through ChangedText, which first copies the number into the matching Year/Month/Day/Hour/Minute
 * property and then rebuilds the strings in ShowTextBlock that OnRender draws. Left-button
 * dragging, the mouse wheel, Update and a Month change on a Day wheel all move currentValue. Drag
 * and wheel steps are checked by verify before they are taken. Releasing or leaving the mouse
 * clears the drag offset, so the rows snap back to their rest positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Product.Controls.Controls
{
    public class RollPriker:FrameworkElement
    {

        #region 属性
        /// <summary>
        /// Changing DateType re-runs Init, which resets the value to the matching part of
        /// DateTime.Now and picks its unit.
        /// </summary>
        public static readonly DependencyProperty DateTypeProperty =
           DependencyProperty.Register("DateType", typeof(DateType), typeof(RollPriker), new PropertyMetadata(OnDateType));
        public DateType DateType
        {
            get { return (DateType)GetValue(DateTypeProperty); }
            set { SetValue(DateTypeProperty, value); }
        }
        private static void OnDateType(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as RollPriker).Init();
        }
        /// <summary>
        /// Year has no callback; on a Day wheel it feeds DaysInMonth, where 0 stands for the
        /// current year.
        /// </summary>
        public int Year
        {
            get { return (int)GetValue(YearProperty); }
            set { SetValue(YearProperty, value); }
        }
        public static readonly DependencyProperty YearProperty =
         DependencyProperty.Register("Year", typeof(int), typeof(RollPriker), new PropertyMetadata());
        public int Month
        {
            get { return (int)GetValue(MonthProperty); }
            set { SetValue(MonthProperty, value); }
        }
        /// <summary>
        /// On a Day wheel a new Month clamps the selected day; Month 0 is read as January by verify
        /// and MonthChanged.
        /// </summary>
        public static readonly DependencyProperty MonthProperty =
         DependencyProperty.Register("Month", typeof(int), typeof(RollPriker), new PropertyMetadata(OnMonthChanged));
        private static void OnMonthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            //加载属性改变
            (d as RollPriker).MonthChanged();
        }

        public int Day
        {
            get { return (int)GetValue(DayProperty); }
            set { SetValue(DayProperty, value); }
        }
        public static readonly DependencyProperty DayProperty =
         DependencyProperty.Register("Day", typeof(int), typeof(RollPriker), new PropertyMetadata());

        public int Hour
        {
            get { return (int)GetValue(HourProperty); }
            set { SetValue(HourProperty, value); }
        }
        public static readonly DependencyProperty HourProperty =
         DependencyProperty.Register("Hour", typeof(int), typeof(RollPriker), new PropertyMetadata());

        public int Minute
        {
            get { return (int)GetValue(MinuteProperty); }
            set { SetValue(MinuteProperty, value); }
        }
        public static readonly DependencyProperty MinuteProperty =
         DependencyProperty.Register("Minute", typeof(int), typeof(RollPriker), new PropertyMetadata());

        #endregion
        /// <summary>
        /// Labels for currentValue-3 through currentValue+3, at most seven; the centre label
        /// carries the unit.
        /// </summary>
        List<string> ShowTextBlock = new List<string>();//存储数据集合
        #region 构造函数
        public RollPriker()
        {
            // Runs with whatever DateType holds at construction; the DateType callback runs Init
            // again when the property changes.
            Init();
        }
        #endregion
        #region 重写父类方法
        /// <summary>
        /// Suffix appended only to the centre label; Init replaces it per DateType.
        /// </summary>
        string currentunit = "年";
        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // OnMouseMove only acts while _startPoint has a value, so this marks the start of a
            // drag.
            _startPoint = e.GetPosition(this);
            _currentPoint = _startPoint;
            base.OnMouseDown(e);
        }
        /// <summary>
        /// 鼠标松开
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // Clearing the start point ends the drag, and dropping the offset redraws the rows at
            // their rest positions.
            _startPoint = null;
            _downOrUp = 0;
            ChangedText();
            InvalidateVisual();
            base.OnMouseUp(e);
        }
        /// <summary>
        /// Vertical drag distance in pixels not yet turned into a step; after each move it stays
        /// strictly between -50 and 50 and shifts every row in OnRender.
        /// </summary>
        double _downOrUp = 0;
        int currentValue;
        Point? _startPoint;
        Point? _currentPoint;
        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && _startPoint.HasValue)
            {
                Point pt = e.GetPosition(this);
                Vector dir = pt - _startPoint.Value;
                _downOrUp = dir.Y;
                // T counts whole 50-pixel rows dragged, truncated toward zero: 120 px gives T = 2
                // with 20 left over, and -70 px gives T = -1 with -20 left over.
                int T = (int)(_downOrUp / 50);
               
                if(_downOrUp>0)
                {
                    _downOrUp -= T *50;
                  
                } 
                else
                {
                    _downOrUp -= T*50;

                }
                // Only one step is taken per move event, however large T is; dragging down (T > 0)
                // selects the previous value and dragging up the next.
                if (T!=0)
                {
                    int v = currentValue;
                    if ( T > 0)
                    {
                        v =currentValue-1;
                    }
                    else
                    {
                        v =currentValue + 1;
                    }
                    // When the step is out of range, the value and the start point stay as they
                    // are, so the drag cannot run past the limit.
                    if (verify(v))
                    {
                        currentValue = v;
                        // The next move measures from here, so each further 50 pixels gives one
                        // more step.
                        _startPoint = pt;
                        ChangedText();
                    }
                    
                }
                else
                {
                    // No whole row dragged yet: redraw only, so the rows follow the pointer by
                    // _downOrUp.
                    InvalidateVisual();
                }               
            }
            base.OnMouseMove(e);
        }
        protected override void OnMouseLeave(MouseEventArgs e)
        {
           
            // Same reset as on mouse up, so a drag that leaves the control keeps no offset and
            // does not resume on return.
            _startPoint = null;
            _downOrUp = 0;
            ChangedText();
            InvalidateVisual();
            base.OnMouseLeave(e);
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Uses the explicitly set Width and Height, not the arranged layout size.
            Rect rect = new Rect(0, 0, Width, Height);
            // A transparent fill makes the whole rectangle hit-testable, so mouse events also
            // arrive between text rows; a null brush would not do this.
            drawingContext.DrawRectangle(Brushes.Transparent, null, rect); 
            // The clip stops rows shifted by the drag from painting outside the control; the Pop
            // below matches this push.
            drawingContext.PushClip(new RectangleGeometry(rect));
            List<FormattedText> I = new List<FormattedText>();
            int fontsize = 16;
            string color = "#333333";
            for (int i = 0; i < ShowTextBlock.Count; i++)
            {
                // Style by slot: the centre slot 3 is 20 px blue, slots 2 and 4 are 18 px, and
                // slots 0, 1, 5 and 6 are 16 px.
                switch (i)
                {
                    case 0:
                    case 6:
                    case 1:
                    case 5:
                        fontsize = 16;
                        color = "#333333";
                        break;
                    case 3:
                        fontsize = 20;
                        color = "#157CF6";
                        break;
                    default:
                        fontsize = 18;
                        color = "#333333";
                        break;
                }
                I.Add(new FormattedText(ShowTextBlock[i], System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface("Arial"), fontsize, GetBrushFromColorCode(color)));
            }
            // Rows are 50 pixels apart and start one row above the top, so with no offset slot 3
            // sits at 100 plus half its text height.
            int N = -50;
            for (int y=0;y<I.Count;y++)
            {
                FormattedText K = I[y];
                double N1 = (Width - K.Width) / 2;
                double M1 = (y * 50) + K.Height / 2 + N + _downOrUp;
                drawingContext.DrawText(K, new Point(N1, M1));
            }
            drawingContext.Pop();
            
            base.OnRender(drawingContext);
        }
        #endregion
        #region 私有方法
        /// <summary>
        /// 初始化数据
        /// </summary>
        public void Init()
        {
            // These locals shadow the fields, which are written once after the switch; a DateType
            // outside the five cases leaves value 0 and unit 年.
            int currentValue = 0;
            string currentunit = "年";
            switch (DateType)
            {
                case DateType.Year:
                    currentValue = DateTime.Now.Year;
                    break;
                case DateType.Month:
                    currentValue = DateTime.Now.Month;
                    currentunit = "月";
                    break;
                case DateType.Day:
                    currentValue = DateTime.Now.Day;
                    currentunit = "日";
                    break;
                case DateType.Hour:
                    currentValue = DateTime.Now.Hour;
                    currentunit = "时";
                    break;
                case DateType.Minute:
                    currentValue = DateTime.Now.Minute;
                    currentunit = "分";
                    break;
            }
            this.currentValue = currentValue;
            this.currentunit = currentunit;
            ChangedText();
        }
        public void MonthChanged()
        {
            if (DateType==DateType.Day)
            {
                // Clamps a day that is too large to the new month's last day; for example, day 31
                // with Year 2023 and Month 2 becomes 28.
                this.currentValue = Math.Min(this.currentValue,DateTime.DaysInMonth(Year == 0 ? DateTime.Now.Year : Year,Month==0?1:Month));
                ChangedText();
            }
        }
        /// <summary>
        /// 改变字符串
        /// </summary>
        private void ChangedText()
        {

            // ChangedDate runs first, so the dependency property already holds the new value
            // before the labels are rebuilt.
            ShowTextBlock.Clear();
            ChangedDate();
            // Offsets -3 to 3 fill the slots in order; an out-of-range neighbour becomes an empty
            // string, and the centre is added, with its unit, only when verify accepts it.
            for (int i = -3; i < 4; i++)
            {
                if (i == 0)
                {
                    if (verify(currentValue + i))
                    {
                        ShowTextBlock.Add((currentValue + i) + currentunit);
                    }
                }
                else
                {
                    if (verify(currentValue + i))
                    {
                        ShowTextBlock.Add((currentValue + i) + "");
                    }
                    else
                    {
                        ShowTextBlock.Add("");
                    }
                }
            }
            InvalidateVisual();
        }
        private bool verify(int value)
        {
            // Ranges: Month 1-12, Day 1 to the length of Month in Year, Hour 0-23, Minute 0-59;
            // Year has no limit.
            if (DateType == DateType.Month)
            {
                if (value > 12 || value <= 0)
                {
                    return false;
                }
            }
            if (DateType == DateType.Day)
            { 
                // DateTime.DaysInMonth throws ArgumentOutOfRangeException for a month outside 1-12
                // or a year outside 1-9999, so a nonzero Year or Month must stay inside those
                // ranges.
                if (value >DateTime.DaysInMonth(Year==0?DateTime.Now.Year:Year,Month==0?1:Month) || value <= 0)
                {
                    return false;
                }
            }
            if (DateType == DateType.Hour)
            {
                if (value > 23||value<0)
                {
                    return false;
                }
            }
            if (DateType == DateType.Minute)
            {
                if (value > 59||value<0)
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// On a Month wheel, setting Month fires OnMonthChanged, which does nothing there because
        /// MonthChanged only acts on Day wheels.
        /// </summary>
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
                case DateType.Hour:
                    Hour = currentValue;
                    break;
                case DateType.Minute:
                    Minute = currentValue;
                    break;
            }
        }
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            // Wheel up (positive Delta) selects the previous value and wheel down the next, one
            // step per event; at a limit it returns without redrawing, and the event is not marked
            // handled.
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
            
            ChangedText();
           
        }
        #endregion

        #region
        private SolidColorBrush GetBrushFromColorCode(string colorCode)
        {
            // Parses a hex color string such as "#157CF6" into a new brush on every call.
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(colorCode));
        }
        /// <summary>
        /// 通过data（启始时间）来改变当前位置
        /// </summary>
        /// <param name="date"></param>
        public void Update(int date)
        {
            // Each listed DateType takes the value as given without a range check, so the caller
            // must pass a value that verify would accept.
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
                case DateType.Hour:
                    currentValue =  date;
                    break;
                case DateType.Minute:
                    currentValue =  date;
                    break;
            }
            ChangedText();
        }
        #endregion
    }
}

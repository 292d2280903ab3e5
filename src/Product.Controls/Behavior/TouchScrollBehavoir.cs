/*
 * A Behavior for a ScrollViewer that turns a left-button drag into scrolling. Button-down stores
 * the pointer position and the current offsets in a static dictionary keyed by the viewer. Each
 * move scrolls to those saved offsets minus the drag distance, and button-up ends the drag. As an
 * option, it collects the viewer's ComboBoxes once loaded and closes their dropdowns on every
 * touch move. Both options are read only when the behavior attaches and detaches, so changing them
 * in between does not rewire the handlers.
 */
using Microsoft.Xaml.Behaviors;
using Product.Controls.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Product.Controls.Behavior
{
    public class TouchScrollBehavoir : Behavior<ScrollViewer>
    {

         // Using a DependencyProperty as the backing store for IsEnableScrollCloseAllComboBox.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsEnableScrollCloseAllComboBoxProperty =
            DependencyProperty.Register("IsEnableScrollCloseAllComboBox", typeof(bool), typeof(TouchScrollBehavoir), new PropertyMetadata(false));

        // Using a DependencyProperty as the backing store for IsEnableTouchScroll.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsEnableTouchScrollProperty =
            DependencyProperty.Register("IsEnableTouchScroll", typeof(bool), typeof(TouchScrollBehavoir), new PropertyMetadata(true));

        /// <summary>
        /// Set on each button-down from IsHitScrollBar and cleared on button-up; while it is false,
        /// moves are ignored, so dragging a scrollbar does not also pan the content.
        /// </summary>
        private bool IsCanTouchEnable;
        /// <summary>
        /// Starts empty, so a TouchMove that arrives before Loaded closes nothing.
        /// </summary>
        private List<ComboBox> comboxList = new List<ComboBox>();

        public bool IsEnableTouchScroll
        {
            get { return (bool)GetValue(IsEnableTouchScrollProperty); }
            set { SetValue(IsEnableTouchScrollProperty, value); }
        }

        public bool IsEnableScrollCloseAllComboBox
        {
            get { return (bool)GetValue(IsEnableScrollCloseAllComboBoxProperty); }
            set { SetValue(IsEnableScrollCloseAllComboBoxProperty, value); }
        }

        /// <summary>
        /// Both flags are checked only here and again in OnDetaching, so they must have the same
        /// values at both points for every handler added here to be removed.
        /// </summary>
        protected override void OnAttached()
        {
            if (IsEnableTouchScroll)
            {
                AssociatedObject.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(target_PreviewMouseLeftButtonDown);
                AssociatedObject.PreviewMouseMove += new MouseEventHandler(target_PreviewMouseMove);
                AssociatedObject.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(target_PreviewMouseLeftButtonUp);
            }
            if (IsEnableScrollCloseAllComboBox)
            {
                AssociatedObject.Loaded += new RoutedEventHandler(AssociatedObject_Loaded);
                AssociatedObject.TouchMove += new EventHandler<TouchEventArgs>(AssociatedObject_TouchMove);
            }
        }

        protected override void OnDetaching()
        {
            // The dictionary is static and shared by all instances, so this viewer's entry is
            // dropped to avoid keeping a stale drag start.
            _captures.Remove(AssociatedObject);
            if (IsEnableTouchScroll)
            {
                // Removing a newly created delegate works because delegate equality compares the
                // target and the method, not the instance.
                AssociatedObject.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(target_PreviewMouseLeftButtonDown);
                AssociatedObject.PreviewMouseMove -= new MouseEventHandler(target_PreviewMouseMove);
                AssociatedObject.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(target_PreviewMouseLeftButtonUp);
            }
            if (IsEnableScrollCloseAllComboBox)
            {
                AssociatedObject.Loaded -= new RoutedEventHandler(AssociatedObject_Loaded);
                AssociatedObject.TouchMove -= new EventHandler<TouchEventArgs>(AssociatedObject_TouchMove);
            }
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // This is a snapshot taken at load time, so ComboBoxes added to the tree later are not
            // closed on touch.
            comboxList = UiComponentHelper.FindVisualChildren<ComboBox>(AssociatedObject).ToList();
        }

        private void AssociatedObject_TouchMove(object sender, TouchEventArgs e)
        {
            if (comboxList != null)
            {
                foreach (var item in comboxList)
                {
                    item.IsDropDownOpen = false;
                }
            }
        }

        // 释放鼠标捕获的在窗体中的位置
        private void target_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ends the drag and drops the press entry from _captures.
            IsCanTouchEnable = false;
            _captures.Remove(sender);
            // Releases any capture taken during the move; the call is also made when the drag
            // never passed the capture threshold.
            AssociatedObject.ReleaseMouseCapture();
        }

        private void target_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!IsCanTouchEnable)
                return;

            // There is no entry after a button-up or a detach, so stray moves do nothing.
            if (!_captures.ContainsKey(sender))
                return;

            // If the button was released without this viewer seeing the up event, the drag is
            // dropped here instead.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                _captures.Remove(sender);
                return;
            }
            var target = AssociatedObject;

            if (null == target)
                return;

            var capture = _captures[sender];
            var newPoint = e.GetPosition(target);
            // Example: press at Y=100 with VerticalOffset 200, then move to Y=60, gives offsetY
            // -40, so the view scrolls to 200 - (-40) = 240 and the content follows the pointer
            // upward.
            double offsetY = newPoint.Y - capture.Point.Y;
            double offsetX = newPoint.X - capture.Point.X;

            // 只有偏移量大于指定值才视为拖动
            if (Math.Abs(offsetY) > 5)
                target.CaptureMouse(); // 垂直方向偏移

            // Capturing keeps move events coming after the pointer leaves the viewer; the scroll
            // below runs on every move whatever the threshold.
            if (Math.Abs(offsetX) > 5)
                target.CaptureMouse(); // 水平方向偏移

            // Deltas are always measured from the saved offsets, not from the previous move, so
            // small rounding errors do not pile up.
            target.ScrollToVerticalOffset(capture.VerticalOffset - offsetY);
            target.ScrollToHorizontalOffset(capture.HorticalOffset - offsetX);
        }

        /// <summary>
        /// 鼠标点击保存鼠标捕获的位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void target_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var target = AssociatedObject;

            if (null == target)
                return;

            // A true result (the press is not on a scrollbar) enables dragging; the start point is
            // still recorded when it is false.
            IsCanTouchEnable = IsHitScrollBar(e);

            //的到相应的位置存入字典
            _captures[sender] = new MouseCapture
            {
                VerticalOffset = target.VerticalOffset,
                HorticalOffset = target.HorizontalOffset,
                Point = e.GetPosition(target)
            };
        }

        /// <summary>
        /// Returns true when both scrollbars are Hidden or Disabled (without hit testing), when the
        /// hit test finds nothing, or when the hit visual has no ScrollBar ancestor; it returns
        /// false only for a press on a ScrollBar.
        /// </summary>
        public bool IsHitScrollBar(MouseButtonEventArgs e)
        {
            //如果是滚动条则不响应点击
            if (AssociatedObject.HorizontalScrollBarVisibility == ScrollBarVisibility.Hidden ||
                AssociatedObject.HorizontalScrollBarVisibility == ScrollBarVisibility.Disabled)
            {
                if (AssociatedObject.VerticalScrollBarVisibility == ScrollBarVisibility.Hidden ||
                    AssociatedObject.VerticalScrollBarVisibility == ScrollBarVisibility.Disabled)
                {
                    return true;
                }
            }

            var ht = VisualTreeHelper.HitTest(AssociatedObject, e.GetPosition(AssociatedObject));
            if (ht != null)
            {
                var scroll = UiComponentHelper.FindAncestor<ScrollBar>(ht.VisualHit);
                //如果是滚动条则不响应点击
                if (scroll == null)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }

            return false;
        }

        // 鼠标捕获的位置集合
        static Dictionary<object, MouseCapture> _captures = new Dictionary<object, MouseCapture>();
    }

    /// <summary>
    /// 鼠标捕获的位置
    /// </summary>
    class MouseCapture
    {
        /// <summary>
        /// These are the offsets and point at button-down; every move computes its delta against
        /// them.
        /// </summary>
        public double VerticalOffset { get; set; }
        public double HorticalOffset { get; set; }
        public Point Point { get; set; }
    }
}

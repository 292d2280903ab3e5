/*
 * ScrollViewer that can be scrolled by dragging the content with the left mouse button and that
 * swallows touch boundary feedback. When the control loads, it hooks down, move and up handlers to
 * either the bubbling or the tunneling mouse events. Down stores the start point and scroll
 * offsets in a static dictionary keyed by sender. Move scrolls by how far the pointer has moved
 * from that start point, and up or a released button removes the entry. Each handler checks
 * IsCanManualScroll again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    public class PosScrollViewer : ScrollViewer
    {

        /// <summary>
        /// 是否允许鼠标拖动滚动
        /// </summary>
        public bool IsCanManualScroll
        {
            get { return (bool)GetValue(IsCanManualScrollProperty); }
            set { SetValue(IsCanManualScrollProperty, value); }
        }
        /// <summary>
        /// Read once at Loaded to decide whether the drag handlers are attached; each handler
        /// checks it again. Turning it off later stops dragging, but turning it on after load
        /// attaches nothing.
        /// </summary>
        public static readonly DependencyProperty IsCanManualScrollProperty =
            DependencyProperty.Register("IsCanManualScroll", typeof(bool), typeof(PosScrollViewer), new PropertyMetadata(false));

        /// <summary>
        /// 不使用预览事件
        /// </summary>
        public bool NotPreview
        {
            get { return (bool)GetValue(NotPreviewProperty); }
            set { SetValue(NotPreviewProperty, value); }
        }
        /// <summary>
        /// When true, the bubbling mouse events are used, so a child that handles the click stops
        /// the drag. When false, the preview events see the click first.
        /// </summary>
        public static readonly DependencyProperty NotPreviewProperty =
            DependencyProperty.Register("NotPreview", typeof(bool), typeof(PosScrollViewer), new PropertyMetadata(false));

        /// <summary>
        /// Static, so it is shared by all instances; each entry is keyed by the viewer that raised
        /// the event. An entry lives from button down until button up or the first move with the
        /// button released.
        /// </summary>
        private static Dictionary<object, MouseCapture> _captures = new Dictionary<object, MouseCapture>();
        internal class MouseCapture
        {
            public double VerticalOffset { get; set; }
            public double HorticalOffset { get; set; }

            public Point Point { get; set; }
        }


        public PosScrollViewer()
        {
            this.Loaded += PosScrollViewer_Loaded;
        }

        private void PosScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is ScrollViewer))
                return;

            if (IsCanManualScroll)
            {
                if (NotPreview)
                {
                    this.MouseLeftButtonDown += target_PreviewMouseLeftButtonDown;
                    this.MouseMove += target_PreviewMouseMove;
                    this.MouseLeftButtonUp += target_PreviewMouseLeftButtonUp;
                }
                else
                {
                    this.PreviewMouseLeftButtonDown += target_PreviewMouseLeftButtonDown;
                    this.PreviewMouseMove += target_PreviewMouseMove;
                    this.PreviewMouseLeftButtonUp += target_PreviewMouseLeftButtonUp;
                }
            }

            //阻止滚动到边界时窗口跳动
            this.ManipulationBoundaryFeedback += PosScrollViewer_ManipulationBoundaryFeedback;
        }



        private void PosScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        private void target_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsCanManualScroll)
            {
                return;
            }

            //释放鼠标
            var viewer = sender as ScrollViewer;
            if (viewer == null)
                return;

            // The drag entry is dropped from the dictionary on release.
            _captures.Remove(sender);
            viewer.ReleaseMouseCapture();
        }

        private void target_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsCanManualScroll)
            {
                return;
            }

            var viewer = sender as ScrollViewer;
            if (viewer == null)
                return;

            // Stores the offsets and the point at press time; every later move is measured from
            // these, not from the previous move.
            _captures[sender] = new MouseCapture()
            {
                VerticalOffset = viewer.VerticalOffset,
                HorticalOffset = viewer.HorizontalOffset,
                Point = e.GetPosition(viewer)
            };
        }

        /// <summary>
        /// Example: pressed at y = 100 with VerticalOffset 50 and moved to y = 80 gives a change of
        /// -20, so the view scrolls to 70 and the content follows the pointer. Scrolling happens on
        /// every move. Once the pointer is more than 5 px away on either axis, the mouse is
        /// captured, so moves keep arriving after the pointer leaves the viewer.
        /// </summary>
        private void target_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!IsCanManualScroll)
            {
                return;
            }

            if (!_captures.ContainsKey(sender))
                return;

            // If the button was released where no up event reached this viewer, the stale entry is
            // dropped here and no scrolling happens.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                _captures.Remove(sender);
                return;
            }

            var viewer = sender as ScrollViewer;
            if (viewer == null)
                return;

            var mouseCapture = _captures[sender];

            Point nowPoint = e.GetPosition(viewer);

            double verticalOffset = nowPoint.Y - mouseCapture.Point.Y;
            double horizontalOffset = nowPoint.X - mouseCapture.Point.X;

            if (Math.Abs(verticalOffset) > 5)
            {
                viewer.CaptureMouse();
            }

            if (Math.Abs(horizontalOffset) > 5)
            {
                viewer.CaptureMouse();
            }

            viewer.ScrollToVerticalOffset(mouseCapture.VerticalOffset - verticalOffset);

            viewer.ScrollToHorizontalOffset(mouseCapture.HorticalOffset - horizontalOffset);
        }
    }
}

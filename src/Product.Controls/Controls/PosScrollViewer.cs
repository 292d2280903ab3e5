/*
 * Lets a mouse drag scroll the viewer like touch panning, and treats a pull down past the top as a
 * refresh request. On press, the current offsets and pointer position go into the shared _captures
 * map. Each move with the left button down scrolls to the start offset minus the pointer travel,
 * and captures the mouse once travel passes 5 px. Release drops the entry and releases capture. If
 * the drag went more than 5 px above the top, release also executes RefreshCommand. The drag
 * handlers are attached on Loaded only when IsCanManualScroll is true at that moment, and each
 * handler checks it again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Path = System.IO.Path;
using static System.Net.Mime.MediaTypeNames;
using Product.Infrastructure.Enums;

namespace Product.Controls.Controls
{
    /// <summary>
    /// 修复ScrollViewer在快速滚动时，出现闪动现象的控件
    /// </summary>
    public class PosScrollViewer : ScrollViewer
    {
        /// <summary>
        /// Drag start state keyed by the control that got the press. It is static, so every
        /// instance shares it. An entry is dropped on release, or when a move arrives with the left
        /// button up.
        /// </summary>
        private static Dictionary<object, MouseCapture> _captures = new Dictionary<object, MouseCapture>();
        /// <summary>
        /// 添加刷新事件依赖属性
        /// </summary>
        public static readonly DependencyProperty RefreshCommandProperty =
            DependencyProperty.Register("RefreshCommand", typeof(ICommand), typeof(PosScrollViewer), new PropertyMetadata(null));


        /// <summary>
        /// 允许手动拉动依赖属性
        /// </summary>
        public static readonly DependencyProperty IsCanManualScrollProperty =
            DependencyProperty.Register("IsCanManualScroll", typeof(bool), typeof(PosScrollViewer), new PropertyMetadata(false));

        /// <summary>
        /// 拉新方法
        /// </summary>
        public ICommand RefreshCommand
        {
            get { return (ICommand)GetValue(RefreshCommandProperty); }
            set { SetValue(RefreshCommandProperty, value); }
        }
        /// <summary>
        /// 允许手动拉动
        /// </summary>
        public bool IsCanManualScroll
        {
            get { return (bool)GetValue(IsCanManualScrollProperty); }
            set { SetValue(IsCanManualScrollProperty, value); }
        }

        /// <summary>
        /// Set during a move when the drag pulls above the top edge. It is read and cleared only on
        /// left button release, which is the one place RefreshCommand runs.
        /// </summary>
        private bool isVerticalOffsetMins = false;



        public PosScrollViewer()
        {
            Loaded += PosScrollViewer_Loaded;
        }

        private void PosScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // IsCanManualScroll is read here once. Turning it on after load attaches no drag
            // handlers, and turning it off later only makes the attached handlers return early.
            if (sender is not ScrollViewer) return;
            if (IsCanManualScroll)
            {
                PreviewMouseLeftButtonDown += target_PreviewMouseLeftButtonDown;
                PreviewMouseMove += target_PreviewMouseMove;
                PreviewMouseLeftButtonUp += target_PreviewMouseLeftButtonUp;

            }
            ManipulationBoundaryFeedback += PosScrollViewer_ManipulationBoundaryFeedback;
        }

        private void PosScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the feedback handled stops the window from being shifted when touch panning
            // reaches a scroll limit.
            e.Handled = true;
        }


        private void target_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsCanManualScroll) return;
            var target = sender as ScrollViewer;
            if (target == null)
                return;

            // The entry is cleared first, so a later move without a new press is ignored by the
            // ContainsKey check in the move handler.
            _captures.Remove(sender);
            target.ReleaseMouseCapture();
            if (isVerticalOffsetMins)
            {
                RefreshCommand?.Execute(this);
                isVerticalOffsetMins = false;
                return;
            }

        }

        private void target_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsCanManualScroll) return;
            var target = sender as ScrollViewer;
            if (target == null)
                return;

            // Offsets and the press point are in the target's coordinates, and they are the base
            // for every delta computed while moving.
            _captures[sender] = new MouseCapture
            {
                VerticalOffset = target.VerticalOffset,
                HorticalOffset = target.HorizontalOffset,
                Point = e.GetPosition(target)
            };
        }

        private void target_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!IsCanManualScroll) return;
            if (!_captures.ContainsKey(sender))
                return;

            // A move with the left button already up ends the drag, even if no release was seen
            // here.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                _captures.Remove(sender);
                return;
            }

            var target = sender as ScrollViewer;
            if (target == null)
                return;

            var p = _captures[sender];
            var current = e.GetPosition(target);

            var y = current.Y - p.Point.Y;
            var x = current.X - p.Point.X;

            // Capture starts only after more than 5 px of travel on either axis, so small jitters
            // during a click do not take the mouse from child elements. Once captured, moves keep
            // arriving after the pointer leaves the viewer.
            if (Math.Abs(y) > 5)
            {
                target.CaptureMouse();
            }
            if (Math.Abs(x) > 5)
            {
                target.CaptureMouse();
            } 
            // Example: pressed at offset 0 and dragged 12 px down gives y = 12 and a target of 0 -
            // 12 = -12, which is below -5, so a refresh is armed. Starting at offset 30, the same
            // drag gives 18 and arms nothing.
            if (p.VerticalOffset - y < -5)
            {
                 
                isVerticalOffsetMins = true;
            }

            // Content follows the pointer: dragging down by y moves the offset up by y, and the
            // same holds for x.
            target.ScrollToVerticalOffset(p.VerticalOffset - y);
            target.ScrollToHorizontalOffset(p.HorticalOffset - x);
           
        }

        /// <summary>
        /// Snapshot taken on press and read by every later move of the same drag.
        /// </summary>
        internal class MouseCapture
        {
            public double VerticalOffset { get; set; }
            public double HorticalOffset { get; set; }
            public Point Point { get; set; }
        }
    }
}

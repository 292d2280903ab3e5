/*
 * Attached to a ScrollViewer, this behavior runs LoadMoreCommand when the view reaches the bottom
 * and jumps it back to the top when ShouldScroll is set. Scroll events only start a 300 ms timer
 * if it is idle. When the timer ticks it stops itself and checks the position once, so a burst of
 * scrolling yields at most one check per interval. ShouldScroll acts as a one-shot trigger that
 * resets itself to false after scrolling.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace MiveDor.Cashier.Client.Views.FreshWeight
{
    /// <summary>
    /// ScrollViewer行为，用于实现滚动到底部时自动加载更多数据
    /// </summary>
    public class ScrollViewerBehavior : Behavior<ScrollViewer>
    {
        /// <summary>
        /// Guards against re-entry while LoadMoreCommand runs. It is set and cleared around a
        /// synchronous Execute, so it only blocks checks triggered from inside that command.
        /// </summary>
        private bool _isLoading;
        private DispatcherTimer _throttleTimer;

        #region 依赖属性

        /// <summary>
        /// 滚动阈值（距离底部多少像素时触发）
        /// </summary>
        public static readonly DependencyProperty ThresholdProperty =
            DependencyProperty.Register(
                nameof(Threshold),
                typeof(double),
                typeof(ScrollViewerBehavior),
                new PropertyMetadata(50.0));

        /// <summary>
        /// 加载更多命令
        /// </summary>
        public static readonly DependencyProperty LoadMoreCommandProperty =
            DependencyProperty.Register(
                nameof(LoadMoreCommand),
                typeof(ICommand),
                typeof(ScrollViewerBehavior));

        /// <summary>
        /// 是否还有更多数据
        /// </summary>
        public static readonly DependencyProperty HasMoreItemsProperty =
            DependencyProperty.Register(
                nameof(HasMoreItems),
                typeof(bool),
                typeof(ScrollViewerBehavior),
                new PropertyMetadata(true));


        /// <summary>
        /// Defaults to false. Only a change to true scrolls, so the flag must go back to false
        /// before it can trigger again.
        /// </summary>
        public static readonly DependencyProperty ShouldScrollProperty =
            DependencyProperty.Register(
                nameof(ShouldScroll),
                typeof(bool),
                typeof(ScrollViewerBehavior),
                new PropertyMetadata(false, OnShouldScrollChanged));

        #endregion

        #region 属性包装器

        /// <summary>
        /// 滚动阈值（距离底部多少像素时触发）
        /// </summary>
        public double Threshold
        {
            get => (double)GetValue(ThresholdProperty);
            set => SetValue(ThresholdProperty, value);
        }


        /// <summary>
        /// 加载更多命令
        /// </summary>
        public ICommand LoadMoreCommand
        {
            get => (ICommand)GetValue(LoadMoreCommandProperty);
            set => SetValue(LoadMoreCommandProperty, value);
        }

        /// <summary>
        /// 是否还有更多数据
        /// </summary>
        public bool HasMoreItems
        {
            get => (bool)GetValue(HasMoreItemsProperty);
            set => SetValue(HasMoreItemsProperty, value);
        }

        /// <summary>
        /// 切换分类后滚动到页首
        /// </summary>
        public bool ShouldScroll
        {
            get => (bool)GetValue(ShouldScrollProperty);
            set => SetValue(ShouldScrollProperty, value);
        }

        #endregion

        private static void OnShouldScrollChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                ((ScrollViewerBehavior)d).ScrollOnce();   // 滚一次
            }
        }

        /// <summary>
        /// Setting ShouldScroll back to false re-enters OnShouldScrollChanged, which ignores false.
        /// This lets the binding set it to true again after the next category switch.
        /// </summary>
        private void ScrollOnce()
        {
            if (AssociatedObject == null) return;

            // 滚到顶部
            AssociatedObject.ScrollToVerticalOffset(0);

            // 滚完马上复位，防止再次触发
            ShouldScroll = false;
        }

        /// <summary>
        /// 行为附加时调用
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.ScrollChanged += OnScrollChanged;
            InitializeThrottleTimer();
        }

        /// <summary>
        /// 行为从元素分离时调用
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.ScrollChanged -= OnScrollChanged;
            // Stopping the timer keeps a pending tick from running CheckScrollPosition after the
            // behavior has let go of its ScrollViewer.
            _throttleTimer?.Stop();
        }

        /// <summary>
        /// 初始化节流计时器
        /// </summary>
        private void InitializeThrottleTimer()
        {
            _throttleTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(300)
            };
            _throttleTimer.Tick += (s, e) =>
            {
                _throttleTimer.Stop();
                CheckScrollPosition();
            };
        }

        /// <summary>
        /// 滚动变化事件处理
        /// </summary>
        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // When the timer is null, the comparison is false and nothing starts. A running timer
            // is not restarted, so the check happens 300 ms after the first event of a burst, not
            // after the last.
            if (_throttleTimer?.IsEnabled == false)
            {
                _throttleTimer.Start();
            }
        }

        /// <summary>
        /// 检查滚动位置
        /// </summary>
        private void CheckScrollPosition()
        {
            if (_isLoading || !HasMoreItems || LoadMoreCommand == null) return;

            var scrollViewer = AssociatedObject;
            // Loading fires only when the viewport's bottom edge reaches the end of the content.
            // For example, offset 700 plus viewport 300 against extent 1000 loads, while offset
            // 690 does not.
            if (scrollViewer.VerticalOffset + scrollViewer.ViewportHeight >= scrollViewer.ExtentHeight)
            {
                _isLoading = true;
                try
                {
                    // Both CanExecute and Execute receive null as their parameter. The finally
                    // block clears _isLoading even if the command throws.
                    if (LoadMoreCommand.CanExecute(null))
                    {
                        LoadMoreCommand.Execute(null);
                    }
                }
                finally
                {
                    _isLoading = false;
                }
            }
        }
    }
}

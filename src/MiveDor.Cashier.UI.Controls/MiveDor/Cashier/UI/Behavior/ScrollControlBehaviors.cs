/*
 * Attached properties that let a Button page a ScrollViewer up or down by one viewport height with
 * an eased animation, and that keep a pair of up and down buttons enabled or disabled to match the
 * scroll position. A button opts in with IsEnable, names its ScrollViewer with TargetControl and
 * its direction with IsUp, while the ScrollViewer carries CanUpBtn and CanDownBtn so each press
 * can update both buttons. ScrollViewer.VerticalOffset is read-only, so the animation drives the
 * attached VerticalOffset property instead, and its change callback calls ScrollToVerticalOffset.
 * One static Storyboard is shared by every scroll animation, so starting one stops whichever was
 * running. Separately, UpdateSourceRevertOffset on an ItemsControl sends its target back to the
 * top and resets both buttons whenever ItemsSource changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace MiveDor.Cashier.UI.Behavior
{
    public class ScrollControlBehaviors
    {
        public static ScrollViewer GetTargetControl(DependencyObject obj)
        {
            return (ScrollViewer)obj.GetValue(TargetControlProperty);
        }

        public static void SetTargetControl(DependencyObject obj, ScrollViewer value)
        {
            obj.SetValue(TargetControlProperty, value);
        }

        /// <summary>
        /// The ScrollViewer to move, read from the pressed button or from the ItemsControl, never
        /// from the ScrollViewer itself.
        /// </summary>
        public static readonly DependencyProperty TargetControlProperty =
            DependencyProperty.RegisterAttached("TargetControl", typeof(ScrollViewer), typeof(ScrollControlBehaviors), new PropertyMetadata(null));

        public static bool GetIsEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsEnableProperty);
        }

        public static void SetIsEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(IsEnableProperty, value);
        }

        /// <summary>
        /// Setting true on a Button subscribes its press handlers and false unsubscribes them; the
        /// callback only runs when the value actually changes, so setting true twice does not
        /// subscribe twice.
        /// </summary>
        public static readonly DependencyProperty IsEnableProperty =
            DependencyProperty.RegisterAttached("IsEnable", typeof(bool), typeof(ScrollControlBehaviors), new PropertyMetadata(false, ScrollChange));

        /// <summary>
        /// Elements that are not Buttons are ignored. The Preview events are used because Button
        /// marks its own MouseLeftButtonDown as handled, so a plain bubbling handler would not be
        /// called on a normal click.
        /// </summary>
        private static void ScrollChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d == null) return;
            var ele = d as Button;
            if (ele != null)
            {
                if ((bool)e.NewValue)
                {
                    ele.PreviewMouseLeftButtonDown += BtnDown;
                    ele.PreviewMouseRightButtonDown += BtnDown;
                    ele.TouchDown += BtnTouchDown;
                }
                else
                {
                    ele.PreviewMouseLeftButtonDown -= BtnDown;
                    ele.PreviewMouseRightButtonDown -= BtnDown;
                    ele.TouchDown -= BtnTouchDown;
                }
            }
        }

        /// <summary>
        /// Touch, left press and right press all end up in BtnDownCommon with the button as the
        /// element to read settings from.
        /// </summary>
        private static void BtnTouchDown(object sender, TouchEventArgs e)
        {
            BtnDownCommon((DependencyObject)sender);
        }

        private static void BtnDown(object sender, MouseButtonEventArgs e)
        {
            BtnDownCommon((DependencyObject)sender);
        }

        /// <summary>
        /// Direction and target come from the pressed button, the companion buttons from the
        /// ScrollViewer. If no TargetControl is set, nothing scrolls.
        /// </summary>
        public static void BtnDownCommon(DependencyObject d)
        {
            Button btn = d as Button;
            ScrollViewer sv = GetTargetControl(d);
            bool isUp = GetIsUp(d);
            Button upBtn = GetCanUpBtn(sv);
            Button downBtn = GetCanDownBtn(sv);
            if (sv != null)
            {
                // less holds the full content height, so less - offset is what remains below the
                // current top edge.
                double offset = sv.VerticalOffset;
                double height = sv.ViewportHeight;
                double less = sv.ExtentHeight;
                if (isUp)//向上
                {
                    // Up example: viewport 100, offset 250 scrolls to 150 and leaves this button
                    // on; offset 80 scrolls to 0 and turns it off; offset 0 matches neither branch
                    // and does nothing.
                    if (offset > height)
                    {
                        AnimateScroll(offset - height, sv);
                        btn.IsEnabled = true;
                        downBtn.IsEnabled = true;
                    }
                    else if (offset > 0)
                    {
                        AnimateScroll(0, sv);
                        btn.IsEnabled = false;
                        downBtn.IsEnabled = true;
                    }
                }
                else//向下
                {
                    // Down example with extent 500 and viewport 100: offset 200 has 300 left,
                    // scrolls to 300, and since 200 + 200 is not 500 the button stays on; offset
                    // 300 scrolls to 400, and 300 + 200 equals 500, so the button turns off
                    // because the new page reaches the end.
                    if (less - offset > height)
                    {
                        AnimateScroll(offset + height, sv);
                        if (offset + height * 2 == less)
                        {
                            btn.IsEnabled = false;
                        }
                        else
                        {
                            btn.IsEnabled = true;
                        }
                        upBtn.IsEnabled = true;
                    }
                    else if (offset != less && less >= height)
                    {
                        AnimateScroll(less, sv);
                        btn.IsEnabled = false;
                        upBtn.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Created on the first animation and reused afterwards for every ScrollViewer this class
        /// scrolls.
        /// </summary>
        static Storyboard SliderStoryboard { get; set; }

        /// <summary>
        /// Clearing the shared storyboard first means a new press replaces a running animation
        /// instead of adding a second one on the same property. The animation starts from the
        /// current offset, lasts 800 ms with an ease-out curve and is limited to 40 frames per
        /// second.
        /// </summary>
        static void AnimateScroll(double toValue, ScrollViewer scrollViewer)
        {
            BeginAnimation(null, scrollViewer);
            var scrollAnimation = new DoubleAnimation
            {
                EasingFunction = new CubicEase { EasingMode = EasingMode.EaseOut },
                From = scrollViewer.VerticalOffset,
                To = toValue,
                Duration = TimeSpan.FromMilliseconds(800),
            };
            Timeline.SetDesiredFrameRate(scrollAnimation, 40);
            BeginAnimation(scrollAnimation, scrollViewer);
        }

        /// <summary>
        /// A null animation means stop and empty the storyboard; any other animation is aimed at
        /// the target's attached VerticalOffset and started.
        /// </summary>
        static void BeginAnimation(Timeline animation, DependencyObject target)
        {
            if (animation == null)
            {
                if (SliderStoryboard != null)
                {
                    SliderStoryboard.Stop();
                    SliderStoryboard.Children.Clear();
                }
                return;
            }
            if (SliderStoryboard == null)
                SliderStoryboard = new Storyboard();
            Storyboard.SetTarget(animation, target);
            Storyboard.SetTargetProperty(animation, new PropertyPath(VerticalOffsetProperty));
            SliderStoryboard.Children.Add(animation);
            SliderStoryboard.Begin();
        }

        public static bool GetIsUp(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsUpProperty);
        }

        public static void SetIsUp(DependencyObject obj, bool value)
        {
            obj.SetValue(IsUpProperty, value);
        }

        /// <summary>
        /// True pages upward; the default false pages downward.
        /// </summary>
        public static readonly DependencyProperty IsUpProperty =
            DependencyProperty.RegisterAttached("IsUp", typeof(bool), typeof(ScrollControlBehaviors), new PropertyMetadata(false));

        public static double GetHorizontalOffset(DependencyObject obj)
        {
            return (double)obj.GetValue(HorizontalOffsetProperty);
        }

        public static void SetHorizontalOffset(DependencyObject obj, double value)
        {
            obj.SetValue(HorizontalOffsetProperty, value);
        }

        /// <summary>
        /// Setting this on a ScrollViewer scrolls it horizontally; on other elements the value is
        /// only stored.
        /// </summary>
        public static readonly DependencyProperty HorizontalOffsetProperty =
                DependencyProperty.RegisterAttached("HorizontalOffset",
                                                    typeof(double),
                                                    typeof(ScrollControlBehaviors),
                                                    new UIPropertyMetadata(0.0, OnHorizontalOffsetChanged));

        private static void OnHorizontalOffsetChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            ScrollViewer scrollViewer = target as ScrollViewer;
            scrollViewer?.ScrollToHorizontalOffset((double)e.NewValue);
        }

        /// <summary>
        /// The property the scroll storyboard animates; each animated value passes through
        /// OnVerticalOffsetChanged into ScrollToVerticalOffset.
        /// </summary>
        public static readonly DependencyProperty VerticalOffsetProperty =
                DependencyProperty.RegisterAttached("VerticalOffset",
                                                    typeof(double),
                                                    typeof(ScrollControlBehaviors),
                                                    new UIPropertyMetadata(0.0, OnVerticalOffsetChanged));

        public static void SetVerticalOffset(FrameworkElement target, double value)
        {
            target.SetValue(VerticalOffsetProperty, value);
        }

        public static double GetVerticalOffset(FrameworkElement target)
        {
            return (double)target.GetValue(VerticalOffsetProperty);
        }

        private static void OnVerticalOffsetChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            ScrollViewer scrollViewer = target as ScrollViewer;
            scrollViewer?.ScrollToVerticalOffset((double)e.NewValue);
        }

        public static Button GetCanUpBtn(DependencyObject obj)
        {
            return (Button)obj.GetValue(CanUpBtnProperty);
        }

        public static void SetCanUpBtn(DependencyObject obj, Button value)
        {
            obj.SetValue(CanUpBtnProperty, value);
        }

        /// <summary>
        /// Set on the ScrollViewer, not on a button, so a press and an ItemsSource change can both
        /// reach the up button.
        /// </summary>
        public static readonly DependencyProperty CanUpBtnProperty =
            DependencyProperty.RegisterAttached("CanUpBtn", typeof(Button), typeof(ScrollControlBehaviors), new PropertyMetadata(null));

        public static Button GetCanDownBtn(DependencyObject obj)
        {
            return (Button)obj.GetValue(CanDownBtnProperty);
        }

        public static void SetCanDownBtn(DependencyObject obj, Button value)
        {
            obj.SetValue(CanDownBtnProperty, value);
        }

        /// <summary>
        /// Down-button counterpart of CanUpBtn, also set on the ScrollViewer.
        /// </summary>
        public static readonly DependencyProperty CanDownBtnProperty =
            DependencyProperty.RegisterAttached("CanDownBtn", typeof(Button), typeof(ScrollControlBehaviors), new PropertyMetadata(null));

        public static int GetMaxCounts(DependencyObject obj)
        {
            return (int)obj.GetValue(MaxCountsProperty);
        }

        public static void SetMaxCounts(DependencyObject obj, int value)
        {
            obj.SetValue(MaxCountsProperty, value);
        }

        /// <summary>
        /// Item count on the ItemsControl above which the down button is enabled after ItemsSource
        /// changes; heights are not measured. With the default 20, 25 items enable it and 20 items
        /// do not.
        /// </summary>
        public static readonly DependencyProperty MaxCountsProperty =
            DependencyProperty.RegisterAttached("MaxCounts", typeof(int), typeof(ScrollControlBehaviors), new PropertyMetadata(20));


        public static bool GetUpdateSourceRevertOffset(DependencyObject obj)
        {
            return (bool)obj.GetValue(UpdateSourceRevertOffsetProperty);
        }

        public static void SetUpdateSourceRevertOffset(DependencyObject obj, bool value)
        {
            obj.SetValue(UpdateSourceRevertOffsetProperty, value);
        }

        /// <summary>
        /// On an ItemsControl, true starts listening for ItemsSource changes and false stops.
        /// </summary>
        public static readonly DependencyProperty UpdateSourceRevertOffsetProperty =
            DependencyProperty.RegisterAttached("UpdateSourceRevertOffset", typeof(bool), typeof(ScrollControlBehaviors), new PropertyMetadata(false, UpdateSourceRevertOffset));


        /// <summary>
        /// DependencyPropertyDescriptor.AddValueChanged registers a listener on this one control's
        /// ItemsSource, since ItemsControl has no change event for it. Elements that are not
        /// ItemsControls are ignored.
        /// </summary>
        private static void UpdateSourceRevertOffset(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d == null) return;
            var ele = d as ItemsControl;
            if (ele != null&&(bool)e.NewValue)
            {
                System.ComponentModel.DependencyPropertyDescriptor dpd = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(ItemsControl));
                dpd.AddValueChanged(ele, ItemControl_SourceUpdated);
            }
            else if (ele != null && !(bool)e.NewValue)
            {
                System.ComponentModel.DependencyPropertyDescriptor dpd = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(ItemsControl));
                dpd.RemoveValueChanged(ele, ItemControl_SourceUpdated);
            }
        }

        /// <summary>
        /// The target is read from the ItemsControl, but the buttons from the ScrollViewer it
        /// names.
        /// </summary>
        private static void ItemControl_SourceUpdated(object sender, EventArgs e)
        {
            ItemsControl itemsControl = sender as ItemsControl;
            if (itemsControl != null)
            {
                ScrollViewer sc = GetTargetControl(itemsControl);
                Button upBtn = GetCanUpBtn(sc);
                Button downBtn = GetCanDownBtn(sc);
                if (sc != null)
                {
                    // Jumps straight to the top without animation, which is why the up button is
                    // always turned off below.
                    sc.ScrollToTop();
                    int max = GetMaxCounts(itemsControl);
                    if (itemsControl.Items.Count> max)
                    {
                        downBtn.IsEnabled = true;
                    }
                    else
                    {
                        downBtn.IsEnabled = false;
                    }                    
                    upBtn.IsEnabled = false;
                }
            } 
        }
    }
}

/*
 * Lets XAML move keyboard focus to an element by setting the attached FocusOnTrue flag to true,
 * optionally after waiting FocusDelay milliseconds. The change callback waits out the delay, then
 * queues the focus call on the element's dispatcher at Input priority. It focuses only an element
 * that is loaded, enabled and visible, and then clears the flag. Clearing the flag is what makes
 * the next true a real value change, so a bound source can ask for focus again.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Product.Main.Behavior
{
    /// <summary>
    /// 获取UserControl、Window 页面的下层编辑菜单(通过依赖属性触发获取焦点)
    /// Focus 辅助类
    /// UI（视图）的切换焦点切换，需要手动调用
    /// </summary>
    public static class FocusHelper
    {
        #region 依赖属性

        /// <summary>
        /// WPF runs the change callback only when the stored value changes, so setting true while
        /// the flag is already true does nothing.
        /// </summary>
        public static readonly DependencyProperty FocusOnTrueProperty = DependencyProperty.RegisterAttached("FocusOnTrue", typeof(bool), typeof(FocusHelper),
            new PropertyMetadata(false,OnFocusOnTrueChanged));
        
        /// <summary>
        /// Milliseconds to wait before focusing; zero or a negative number means no wait.
        /// </summary>
        public static readonly DependencyProperty FocusDelayProperty = DependencyProperty.RegisterAttached("FocusDelay", typeof(int), typeof(FocusHelper),
            new PropertyMetadata(0));
        
        #endregion
        
        #region 依赖属性、Get/Set

        /// <summary>
        /// 当这个属性值变化时触发
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetFocusOnTrue(DependencyObject obj)
        {
            return (bool)obj.GetValue(FocusOnTrueProperty);
        }

        /// <summary>
        /// 当这个属性值变化时触发
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetFocusOnTrue(DependencyObject obj, bool value)
        {
            obj.SetValue(FocusOnTrueProperty, value);
        }

        public static int GetFocusDelay(DependencyObject obj)
        {
            return (int)obj.GetValue(FocusDelayProperty);
        }

        public static void SetFocusDelay(DependencyObject obj, int value)
        {
            obj.SetValue(FocusDelayProperty, value);
        }

        #endregion
        
        /// <summary>
        /// Marked async void so the delay does not block whoever set the property. Setting the flag
        /// back to false re-enters this method with NewValue false, which falls through without
        /// acting.
        /// </summary>
        private static async void OnFocusOnTrueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                if (!(d is FrameworkElement frameworkElement))
                {
                    //如果不是UI派生的物体无法触发获取编辑菜单
                    SetFocusOnTrue(d, false);
                    return;
                }

                var delay = GetFocusDelay(d);
                if (delay > 0)
                    await Task.Delay(delay);

                frameworkElement.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
                {
                    // An element that is not loaded, is disabled or is hidden is skipped, but the
                    // flag is still reset.
                    if (frameworkElement.IsLoaded && frameworkElement.IsEnabled && frameworkElement.Visibility == Visibility.Visible)
                    {
                        frameworkElement.Focus();
                        Keyboard.Focus(frameworkElement);
                    }
                    //重置它为false，以便可以再次触发
                    SetFocusOnTrue(d, false);
                }));
            }
        }
    }
}

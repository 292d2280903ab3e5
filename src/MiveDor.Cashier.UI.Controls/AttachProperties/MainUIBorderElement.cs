/*
 * Defines attached properties that styles use for borders and text boxes: an inherited corner
 * radius, a circular switch, an error flag, a border-brush toggle, and loading and success flags
 * for device recognition. Three of them carry callbacks. Circular rebinds a Border's corner
 * radius, IsError selects all text in a TextBox, and ShowSuccess turns ShowLoading off. The
 * remaining properties only store values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using HandyControl.Data;
using HandyControl.Tools;
using HandyControl.Tools.Extension;
using HandyControl.Tools.Interface;

namespace MiveDor.Cashier.UI.Controls.AttachProperties
{
    /// <summary>
    /// 主界面边框属性属性 UC上的标题 自定义圆角
    /// </summary>
    public class MainUIBorderElement
    {


        /// <summary>
        /// Because the property inherits, a value set on a container becomes visible to descendants
        /// that read this attached property, unless they set their own.
        /// </summary>
        public static void SetCornerRadius(DependencyObject element, CornerRadius value)
        {
            element.SetValue(CornerRadiusProperty, value);
        }

        /// <summary>
        /// Returns an all-zero CornerRadius when neither the element nor any ancestor has set a
        /// value.
        /// </summary>
        public static CornerRadius GetCornerRadius(DependencyObject element)
        {
            return (CornerRadius)element.GetValue(CornerRadiusProperty);
        }




        // Using a DependencyProperty as the backing store for CornerRadius.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.RegisterAttached("CornerRadius", typeof(CornerRadius), typeof(MainUIBorderElement), new FrameworkPropertyMetadata(new CornerRadius(), FrameworkPropertyMetadataOptions.Inherits));
      
        /// <summary>
        /// The default is HandyControl's cached boxed false. The change callback runs only when the
        /// value actually changes, so setting false on a fresh element does nothing.
        /// </summary>
        public static readonly DependencyProperty CircularProperty =
            DependencyProperty.RegisterAttached("Circular", typeof(bool), typeof(MainUIBorderElement), new PropertyMetadata(ValueBoxes.FalseBox, OnCircularChanged));

        /// <summary>
        /// Only acts on Border elements. On any other type the value is stored and the callback
        /// does nothing.
        /// </summary>
        private static void OnCircularChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Border border)
            {
                // Pattern matching against the boxed value is true only for a boxed true, so false
                // and null both take the else branch.
                if (e.NewValue is true)
                {
                    // The MultiBinding passes the border's actual width and height, in that order,
                    // to HandyControl's converter. The converter produces the corner radius from
                    // them.
                    var multiBinding = new MultiBinding
                    {
                        Converter = new HandyControl.Tools.Converter.BorderCircularConverter()
                    };
                    // Both bindings use the border itself as source, so the radius is recomputed
                    // whenever layout changes its actual size.
                    multiBinding.Bindings.Add(new Binding(FrameworkElement.ActualWidthProperty.Name)
                    {
                        Source = border
                    });
                    multiBinding.Bindings.Add(new Binding(FrameworkElement.ActualHeightProperty.Name)
                    {
                        Source = border
                    });
                    // This replaces any local CornerRadius value on the border with the computed
                    // binding.
                    border.SetBinding(Border.CornerRadiusProperty, multiBinding);
                }
                else
                {
                    // After the CornerRadius binding is cleared, the border's radius falls back to
                    // the next value in precedence, such as a style setter or the default.
                    BindingOperations.ClearBinding(border, FrameworkElement.ActualWidthProperty);
                    BindingOperations.ClearBinding(border, FrameworkElement.ActualHeightProperty);
                    BindingOperations.ClearBinding(border, Border.CornerRadiusProperty);
                }
            }
        }

        /// <summary>
        /// Triggers OnCircularChanged whenever the stored value changes.
        /// </summary>
        public static void SetCircular(DependencyObject element, bool value)
        {
            element.SetValue(CircularProperty, value);
        }

        /// <summary>
        /// The unboxing cast assumes the registered bool type.
        /// </summary>
        public static bool GetCircular(DependencyObject element)
        {
            return (bool) element.GetValue(CircularProperty);
        }




        #region Error
        /// <summary>
        /// 是否显示文本框错误状态
        /// </summary>
        public static readonly DependencyProperty IsErrorProperty =
            DependencyProperty.RegisterAttached("IsError", typeof(bool), typeof(MainUIBorderElement), new PropertyMetadata(ValueBoxes.FalseBox, OnIsErrorChanged));

        /// <summary>
        /// Only reacts when the target is a TextBox and the new value is true. Clearing the error
        /// leaves the selection as it is.
        /// </summary>
        private static void OnIsErrorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBox textBox && (bool)e.NewValue)
            {
                // Selecting all the text lets the next keystroke replace the invalid input.
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// Setting true again on a box that is already in error does not reselect, because the
        /// callback only fires on a change.
        /// </summary>
        public static void SetIsError(DependencyObject element, bool value)
        {
            element.SetValue(IsErrorProperty, value);
        }

        /// <summary>
        /// Reads the flag. The default is false.
        /// </summary>
        public static bool GetIsError(DependencyObject element)
        {
            return (bool)element.GetValue(IsErrorProperty);
        }

        #endregion

        /// <summary>
        /// 未聚焦时是否显示边框颜色
        /// </summary>
        public static bool GetChangeBorderBrush(DependencyObject obj)
        {
            // Defaults to true through the cached boxed true. No callback is attached.
            return (bool)obj.GetValue(ChangeBorderBrushProperty);
        }

        /// <summary>
        /// Only stores the flag for styles to read.
        /// </summary>
        public static void SetChangeBorderBrush(DependencyObject obj, bool value)
        {
            obj.SetValue(ChangeBorderBrushProperty, value);
        }
        public static readonly DependencyProperty ChangeBorderBrushProperty =
            DependencyProperty.RegisterAttached("ChangeBorderBrush", typeof(bool), typeof(MainUIBorderElement), new PropertyMetadata(ValueBoxes.TrueBox));

        /// <summary>
        /// 设备识别 加载中表示
        /// </summary>
        public static bool GetShowLoading(DependencyObject obj)
        {
            // Defaults to false. ShowSuccess turning on resets it.
            return (bool)obj.GetValue(ShowLoadingProperty);
        }

        /// <summary>
        /// Setting this to true after ShowSuccess is already true leaves both flags true, because
        /// ShowLoading has no callback of its own.
        /// </summary>
        public static void SetShowLoading(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowLoadingProperty, value);
        }
        public static readonly DependencyProperty ShowLoadingProperty =
            DependencyProperty.RegisterAttached("ShowLoading", typeof(bool), typeof(MainUIBorderElement), new PropertyMetadata(ValueBoxes.FalseBox));

        /// <summary>
        /// 设备识别 正确表示
        /// </summary>
        public static bool GetShowSuccess(DependencyObject obj)
        {
            // Defaults to false.
            return (bool)obj.GetValue(ShowSuccessProperty);
        }

        /// <summary>
        /// Setting true also clears ShowLoading through OnShowSuccessChanged.
        /// </summary>
        public static void SetShowSuccess(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowSuccessProperty, value);
        }
        /// <summary>
        /// The callback keeps the loading flag from staying on once success is shown.
        /// </summary>
        public static readonly DependencyProperty ShowSuccessProperty =
            DependencyProperty.RegisterAttached("ShowSuccess", typeof(bool), typeof(MainUIBorderElement), new PropertyMetadata(ValueBoxes.FalseBox, OnShowSuccessChanged));

        private static void OnShowSuccessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only the change to true has an effect. Switching back to false leaves ShowLoading
            // untouched.
            if ((bool)e.NewValue)
            {
                // Goes through the public setter, so the element's local ShowLoading value is
                // overwritten.
                MainUIBorderElement.SetShowLoading(d, false);
            }
        }

    }
}

/*
 * Code-behind for a user control that holds two string dependency properties, Weight and Unit, so
 * its XAML and callers can bind or style them; the CLR wrappers only read and write the dependency
 * property store.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Pages.Product
{
    /// <summary>
    /// UnitConvertTip.xaml 的交互逻辑
    /// </summary>
    public partial class UnitConvertTip : UserControl
    {
        /// <summary>
        /// Registration ties the property to this control type with an empty-string default, so an
        /// unset Weight or Unit reads as empty rather than null.
        /// </summary>
        public static readonly DependencyProperty WeightProperty = DependencyProperty.Register("Weight", typeof(string), typeof(UnitConvertTip), new PropertyMetadata(String.Empty));
        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register("Unit", typeof(string), typeof(UnitConvertTip), new PropertyMetadata(String.Empty));

        public UnitConvertTip()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 图重
        /// </summary>
        public string Weight
        {
            get
            {
                // GetValue returns object, so the stored value is cast back to string.
                return (String)GetValue(WeightProperty);
            }
            set
            {
                SetValue(WeightProperty,value);
            }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get
            {
                return (String)GetValue(UnitProperty);
            }
            set
            {
                SetValue(UnitProperty, value);
            }
        }
    }
}

/*
 * Extends the stock ProgressBar with three dependency properties: a product name, a quantity and a
 * brush for the progress background, so a style or binding can show which product a bar stands
 * for. The class adds no behavior of its own; how these values are drawn is left to whatever
 * template targets it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 自定义进度条
    /// </summary>
    public class CustomProgressBar : ProgressBar
    {
        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName
        {
            // Defaults to an empty string rather than null, as set in the registered metadata.
            get { return (string)GetValue(ProductNameProperty); }
            set { SetValue(ProductNameProperty, value); }
        }
        /// <summary>
        /// 数量
        /// </summary>
        public double ProductQuantity
        {
            // Typed as double, so fractional quantities are kept. The metadata default must be
            // written 0.0: an int literal would not match the property type and registration would
            // throw.
            get { return (double)GetValue(ProductQuantityProperty); }
            set { SetValue(ProductQuantityProperty, value); }
        }

        /// <summary>
        /// 进度背景
        /// </summary>
        public Brush ProgressBackground
        {
            // Registered without metadata, so this reads null until a brush is assigned.
            get { return (Brush)GetValue(ProgressBackgroundProperty); }
            set { SetValue(ProgressBackgroundProperty, value); }
        }

        #region 依赖属性

        /// <summary>
        /// 商品名称
        /// </summary>
        public static readonly DependencyProperty ProductNameProperty = DependencyProperty.Register("ProductName",
            typeof(string), typeof(CustomProgressBar), new PropertyMetadata(""));
        /// <summary>
        /// 商品数量
        /// </summary>
        public static readonly DependencyProperty ProductQuantityProperty = DependencyProperty.Register("ProductQuantity",
            typeof(double), typeof(CustomProgressBar), new PropertyMetadata(0.0));

        /// <summary>
        /// 进度背景
        /// </summary>
        public static readonly DependencyProperty ProgressBackgroundProperty = DependencyProperty.Register("ProgressBackground",
            typeof(Brush), typeof(CustomProgressBar));
        #endregion
    }
}

/*
 * Holds one attached string for data grids, read and written through the standard get/set pair.
 */
using System.Windows;

namespace MiveDor.Cashier.UI.Controls.AttachProperties
{
    /// <summary>
    /// DataGrid属性类
    /// </summary>
    public class DataGridAttachProperties
    {
        /// <summary>
        /// 默认值 默认数据
        /// </summary>
        public static string GetDefaultGraph(DependencyObject obj)
        {
            // Returns null when nothing was set, because the property is registered without
            // metadata.
            return (string)obj.GetValue(DefaultGraphProperty);
        }

        /// <summary>
        /// No change callback exists, so setting the value only stores it for bindings or styles to
        /// read.
        /// </summary>
        public static void SetDefaultGraph(DependencyObject obj, string value)
        {
            obj.SetValue(DefaultGraphProperty, value);
        }
        public static readonly DependencyProperty DefaultGraphProperty =
            DependencyProperty.RegisterAttached("DefaultGraph", typeof(string), typeof(DataGridAttachProperties));
    }
}

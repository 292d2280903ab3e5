using System.Windows;

namespace Product.Controls.Controls
{
    /// <summary>
    /// 方法参数事件参数
    /// </summary>
    public class FunctionEventArgs<T> : RoutedEventArgs
    {
        /// <summary>
        /// 构造器
        /// </summary>
        public FunctionEventArgs(T info)
        {
            // Sets no routed event, so RoutedEvent must be assigned before these args are raised.
            Info = info;
        }

        /// <summary>
        /// 构造器
        /// </summary>
        public FunctionEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {

        }

        /// <summary>
        /// 参数信息
        /// </summary>
        public T Info { get; set; }
    }
}

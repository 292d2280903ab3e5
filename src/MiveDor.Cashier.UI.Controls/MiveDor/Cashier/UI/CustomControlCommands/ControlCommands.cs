using System.Windows.Input;

namespace MiveDor.Cashier.UI.CustomControlCommands
{
    /// <summary>
    /// 控件模板中的按钮发出、由控件自己的 CommandBindings 处理的路由命令
    /// </summary>
    public static class ControlCommands
    {
        /// <summary>
        /// 清空文本
        /// </summary>
        public static RoutedCommand TextClear { get; } = new RoutedCommand(nameof(TextClear), typeof(ControlCommands));

        /// <summary>
        /// 更多
        /// </summary>
        public static RoutedCommand More { get; } = new RoutedCommand(nameof(More), typeof(ControlCommands));
    }
}

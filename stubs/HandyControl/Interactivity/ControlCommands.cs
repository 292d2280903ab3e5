// Stand-in for HandyControl (HandyControl.Interactivity.ControlCommands): the routed commands that
// a control's template raises and the control handles through its CommandBindings
// (AddOrSubtractNumTextBox in src/Product.Controls binds Add and Sub).
using System.Windows.Input;

namespace HandyControl.Interactivity
{
    public static class ControlCommands
    {
        /// <summary>
        /// Increase the value by one step.
        /// </summary>
        public static RoutedCommand Add { get; } = new RoutedCommand(nameof(Add), typeof(ControlCommands));

        /// <summary>
        /// Decrease the value by one step.
        /// </summary>
        public static RoutedCommand Sub { get; } = new RoutedCommand(nameof(Sub), typeof(ControlCommands));
    }
}

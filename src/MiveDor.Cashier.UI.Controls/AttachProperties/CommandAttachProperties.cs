/*
 * Lets any element carry a command and a command parameter as attached properties. No change
 * callback is registered, so storing a command here does nothing until something reads and
 * executes it.
 */
using System.Windows;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls.AttachProperties
{
    public class CommandAttachProperties
    {
        /// <summary>
        /// Returns null when no command has been attached.
        /// </summary>
        public static ICommand GetClick(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(ClickProperty);
        }

        /// <summary>
        /// Only stores the command. Nothing in this class subscribes to clicks or runs the command.
        /// </summary>
        public static void SetClick(DependencyObject obj, ICommand value)
        {
            obj.SetValue(ClickProperty, value);
        }

        // 定义一个ICommand依赖属性
        public static readonly DependencyProperty ClickProperty =
            DependencyProperty.RegisterAttached("Click", typeof(ICommand), typeof(ButtonAttachProperties), new PropertyMetadata(null));

        /// <summary>
        /// The parameter is typed as object, so any value can be stored. Its default is null.
        /// </summary>
        public static object GetCommandParm(DependencyObject obj)
        {
            return obj.GetValue(CommandParmProperty);
        }

        /// <summary>
        /// Stores the parameter independently of the command. Setting one does not affect the
        /// other.
        /// </summary>
        public static void SetCommandParm(DependencyObject obj, object value)
        {
            obj.SetValue(CommandParmProperty, value);
        }

        // 定义一个命令参数依赖属性
        public static readonly DependencyProperty CommandParmProperty =
            DependencyProperty.RegisterAttached("CommandParm", typeof(object), typeof(ButtonAttachProperties), new PropertyMetadata(default(object)));

      
    }
}

// Stand-in for Microsoft.Xaml.Behaviors.Wpf (InvokeCommandAction): when its trigger fires, runs
// Command with CommandParameter (or, when that is unset and PassEventArgsToCommand is true, with the
// trigger's event arguments), if the command can execute with it.
using System.Windows;
using System.Windows.Input;

namespace Microsoft.Xaml.Behaviors
{
    public sealed class InvokeCommandAction : TriggerAction
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            nameof(Command), typeof(ICommand), typeof(InvokeCommandAction), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            nameof(CommandParameter), typeof(object), typeof(InvokeCommandAction), new PropertyMetadata(null));

        public static readonly DependencyProperty PassEventArgsToCommandProperty = DependencyProperty.Register(
            nameof(PassEventArgsToCommand), typeof(bool), typeof(InvokeCommandAction), new PropertyMetadata(false));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public bool PassEventArgsToCommand
        {
            get => (bool)GetValue(PassEventArgsToCommandProperty);
            set => SetValue(PassEventArgsToCommandProperty, value);
        }

        protected override void Invoke(object parameter)
        {
            var command = Command;
            var commandParameter = CommandParameter;
            // Only Command, CommandParameter and the raw event arguments are used. The library can
            // also find the command by CommandName, and it tries EventArgsParameterPath and
            // EventArgsConverter before falling back to the raw arguments.
            if (commandParameter == null && PassEventArgsToCommand)
            {
                commandParameter = parameter;
            }
            if (command != null && command.CanExecute(commandParameter))
            {
                command.Execute(commandParameter);
            }
        }
    }
}

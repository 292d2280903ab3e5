// Stand-in for Prism (Prism.Core): Prism.Commands, commands that call delegates. They need no WPF:
// CanExecuteChanged is raised on the synchronization context the command was built on, if any.
using System;
using System.Threading;
using System.Windows.Input;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Tells the bound controls to ask CanExecute again.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler == null)
            {
                return;
            }

            if (_synchronizationContext != null && _synchronizationContext != SynchronizationContext.Current)
            {
                _synchronizationContext.Post(_ => handler(this, EventArgs.Empty), null);
            }
            else
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected abstract void ExecuteCore(object parameter);

        protected abstract bool CanExecuteCore(object parameter);

        void ICommand.Execute(object parameter)
        {
            ExecuteCore(parameter);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecuteCore(parameter);
        }
    }

    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _executeMethod;
        private readonly Func<bool> _canExecuteMethod;

        public DelegateCommand(Action executeMethod)
            : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public void Execute()
        {
            _executeMethod();
        }

        public bool CanExecute()
        {
            return _canExecuteMethod();
        }

        protected override void ExecuteCore(object parameter)
        {
            Execute();
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return CanExecute();
        }
    }

    /// <summary>
    /// A command whose parameter is cast to <typeparamref name="T"/>.
    /// </summary>
    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _executeMethod;
        private readonly Func<T, bool> _canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, _ => true)
        {
        }

        /// <summary>
        /// Prism throws InvalidCastException here when T is a value type that is not nullable. This
        /// stub accepts any T.
        /// </summary>
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public void Execute(T parameter)
        {
            _executeMethod(parameter);
        }

        public bool CanExecute(T parameter)
        {
            return _canExecuteMethod(parameter);
        }

        protected override void ExecuteCore(object parameter)
        {
            Execute((T)parameter);
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return CanExecute((T)parameter);
        }
    }
}

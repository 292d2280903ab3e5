/*
 * Implements an ICommand that blocks re-entry while its task runs. ExecuteAsync checks CanExecute,
 * sets IsExecuting, awaits the delegate and clears the flag in a finally block. Each change to the
 * flag raises CanExecuteChanged, so bound controls disable and re-enable themselves.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MiveDor.Cashier.Common.CommandBase
{
    /// <summary>
    /// 异步命令：执行期间不可再次执行，避免重复点击重复提交
    /// </summary>
    public class DelegateCommandAsync : ICommand
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;
        private bool _isExecuting;

        public DelegateCommandAsync(Func<Task> execute, Func<bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// 是否正在执行
        /// </summary>
        public bool IsExecuting
        {
            get => _isExecuting;
            private set
            {
                _isExecuting = value;
                RaiseCanExecuteChanged();
            }
        }

        public bool CanExecute(object parameter)
        {
            // The busy state takes priority over the optional predicate; with no predicate the
            // command is enabled whenever it is idle.
            return !_isExecuting && (_canExecute == null || _canExecute());
        }

        /// <summary>
        /// This is async void because ICommand.Execute returns void. The parameter is ignored, and
        /// exceptions from the delegate surface on the caller's synchronization context.
        /// </summary>
        public async void Execute(object parameter)
        {
            await ExecuteAsync();
        }

        /// <summary>
        /// 执行命令，执行中再次调用直接返回
        /// </summary>
        public async Task ExecuteAsync()
        {
            if (!CanExecute(null))
            {
                return;
            }

            IsExecuting = true;
            try
            {
                await _execute();
            }
            finally
            {
                // This is inside finally, so a delegate that throws still re-enables the command.
                IsExecuting = false;
            }
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

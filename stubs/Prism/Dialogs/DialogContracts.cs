// Stand-in for Prism (Prism.Wpf): Prism.Services.Dialogs' contracts: the dialog service, the view
// model side of a dialog, its parameters and its result.
using System;
using System.Collections.Generic;
using Prism.Common;

namespace Prism.Services.Dialogs
{
    public enum ButtonResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        No = 7
    }

    public interface IDialogParameters
    {
        int Count { get; }

        IEnumerable<string> Keys { get; }

        void Add(string key, object value);

        bool ContainsKey(string key);

        T GetValue<T>(string key);

        IEnumerable<T> GetValues<T>(string key);

        bool TryGetValue<T>(string key, out T value);
    }

    public class DialogParameters : ParametersBase, IDialogParameters
    {
        public DialogParameters()
        {
        }

        /// <summary>
        /// Reads the pairs of a query string such as "key=value".
        /// </summary>
        public DialogParameters(string query)
            : base(query)
        {
        }
    }

    public interface IDialogResult
    {
        ButtonResult Result { get; }

        IDialogParameters Parameters { get; }
    }

    public class DialogResult : IDialogResult
    {
        public DialogResult()
            : this(ButtonResult.None)
        {
        }

        public DialogResult(ButtonResult result)
            : this(result, new DialogParameters())
        {
        }

        public DialogResult(ButtonResult result, IDialogParameters parameters)
        {
            Result = result;
            Parameters = parameters ?? new DialogParameters();
        }

        public ButtonResult Result { get; }

        public IDialogParameters Parameters { get; }
    }

    /// <summary>
    /// Implemented by the view model of a dialog's view.
    /// </summary>
    public interface IDialogAware
    {
        /// <summary>
        /// The title of the dialog window.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Raised by the view model to close its dialog with a result.
        /// </summary>
        event Action<IDialogResult> RequestClose;

        /// <summary>
        /// Asked before the dialog window closes; false keeps it open.
        /// </summary>
        bool CanCloseDialog();

        void OnDialogClosed();

        /// <summary>
        /// Called with the caller's parameters before the dialog window is shown.
        /// </summary>
        void OnDialogOpened(IDialogParameters parameters);
    }

    public interface IDialogService
    {
        /// <summary>
        /// Shows the view registered as <paramref name="name"/> in a window and returns at once;
        /// <paramref name="callback"/> gets the result when it closes.
        /// </summary>
        void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback);

        /// <summary>
        /// Shows the view registered as <paramref name="name"/> in a modal window; <paramref name="callback"/>
        /// gets the result when it closes, before this returns.
        /// </summary>
        void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback);
    }
}

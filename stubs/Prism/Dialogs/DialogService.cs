// Stand-in for Prism (Prism.Wpf): the dialog service, which hosts the view registered for a dialog
// in its own window, with the view's IDialogAware view model driving it.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Prism.Container.Extensions;
using Prism.Ioc;
using Prism.Mvvm;

namespace Prism.Services.Dialogs
{
    /// <summary>
    /// Resolves the view registered under the dialog name, auto-wires its IDialogAware view model
    /// and hosts it in a window built here, so Show and ShowDialog share one setup path. Unlike
    /// Prism, which resolves a registered IDialogWindow and applies the view's Dialog.WindowStyle,
    /// this stub always uses a plain Window sized to its content.
    /// </summary>
    internal sealed class DialogService : IDialogService
    {
        private readonly IContainerExtension _container;

        public DialogService(IContainerExtension container)
        {
            _container = container;
        }

        public void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            Open(name, parameters, callback).Show();
        }

        public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            Open(name, parameters, callback).ShowDialog();
        }

        /// <summary>
        /// Builds the dialog's view and window, wires its view model's closing and tells it that it
        /// is opened.
        /// </summary>
        private Window Open(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            var content = NamedResolution.Resolve(_container, name) as FrameworkElement
                ?? throw new InvalidOperationException($"The dialog '{name}' is not a WPF element.");
            ViewModelLocator.AutoWireIfNeeded(content);
            var dialogAware = content.DataContext as IDialogAware
                ?? throw new InvalidOperationException($"The view model of the dialog '{name}' does not implement IDialogAware.");

            var window = new Window
            {
                Content = content,
                DataContext = dialogAware,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            window.SetBinding(Window.TitleProperty, new Binding(nameof(IDialogAware.Title)));

            var owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? Application.Current?.MainWindow;
            if (owner != null && owner != window && owner.IsVisible)
            {
                window.Owner = owner;
            }
            else
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            IDialogResult result = null;
            Action<IDialogResult> requestClose = r =>
            {
                result = r;
                window.Close();
            };
            CancelEventHandler closing = (s, e) =>
            {
                if (!dialogAware.CanCloseDialog())
                {
                    e.Cancel = true;
                    result = null;
                }
            };
            EventHandler closed = null;
            closed = (s, e) =>
            {
                dialogAware.RequestClose -= requestClose;
                window.Closing -= closing;
                window.Closed -= closed;
                dialogAware.OnDialogClosed();
                window.Content = null;
                callback?.Invoke(result ?? new DialogResult());
            };

            dialogAware.RequestClose += requestClose;
            window.Closing += closing;
            window.Closed += closed;
            dialogAware.OnDialogOpened(parameters ?? new DialogParameters());
            return window;
        }
    }
}

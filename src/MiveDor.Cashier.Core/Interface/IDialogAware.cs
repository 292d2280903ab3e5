/*
 * Same shape as Prism's IDialogAware but a distinct type; dialogs close by raising RequestClose
 * with an IDialogResult.
 */
using System;

using Prism.Services.Dialogs;

namespace MiveDor.Cashier.Core.Interface
{
    public interface IDialogAware
    {
        string Title { get; set; }

        event Action<IDialogResult> RequestClose;

        bool CanCloseDialog();     

        void OnDialogClosed();

        void OnDialogOpened(IDialogParameters parameters);
    }
}

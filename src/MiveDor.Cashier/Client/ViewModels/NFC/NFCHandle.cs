/*
 * Starts NFC initialization through the container-resolved NfcCasher and reports whether it
 * succeeded. LoadNFC shows a topmost modal loading window whose tip follows the progress callback.
 * The completion callback records the outcome, raises a done flag and closes the window, and any
 * failure message is shown as a toast. LoginLoadNFC starts the same initialization without waiting
 * and writes the outcome into GlobalObject.SaleConfig.IsNFC when it arrives.
 */
using Prism.Ioc;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.UI.View.Extensions;
using System.Windows;

namespace MiveDor.Cashier.Client.ViewModels.NFC
{
    public class NFCHandle
    {
        public readonly IContainerProvider _containerProvider;

        public NFCHandle(IContainerProvider containerProvider)
        {
            _containerProvider = containerProvider;
        }

        public bool LoadNFC()
        {
            // Built on the UI thread because it is a WPF window; the completion and progress
            // callbacks reach it through this captured variable.
            LoadingWindow loadingWindow = null;

            Infrastructure.Invocation.InvocationHelper.DispatchInUiThread(() =>
            {
                loadingWindow = new LoadingWindow
                {
                    Tip = "加载中",
                };
            });

            var nfcCasher = _containerProvider.Resolve<Service.NFC.NfcCasher>();

            var result = false;
            // Set on the UI thread once initialization finishes, so the dialog below is skipped
            // when the result is already in.
            var done = false;

            nfcCasher.InitializeNfcAsync((isSuccess, message) =>
            {
                if (!isSuccess)
                {
                    Toast.Show(message);
                }

                result = isSuccess;

                Infrastructure.Invocation.InvocationHelper.DispatchInUiThread(() =>
                {
                    done = true;
                    if (loadingWindow.IsLoaded)
                    {
                        loadingWindow.Close();
                    }
                    else
                    {
                        // If the window is not shown yet, closing waits for its Loaded event, so
                        // the dialog closes as soon as it opens instead of staying up.
                        loadingWindow.Loaded += (s, e) => loadingWindow.Close();
                    }
                });
            }, posses =>
            {
                Infrastructure.Invocation.InvocationHelper.DispatchInUiThread(() =>
                {
                    loadingWindow.Tip = posses.ToString();
                });
            });

            Infrastructure.Invocation.InvocationHelper.DispatchInUiThread(() =>
            {
                // The modal dialog blocks here until the init callback closes it, so result is
                // read only after that. It is not shown if init has already finished.
                if (!done)
                {
                    loadingWindow.ShowDialogTopmost();
                }
            });

            return result;
        }

        public void LoginLoadNFC()
        {
            var nfcCasher = _containerProvider.Resolve<Service.NFC.NfcCasher>();

            // Returns at once; IsNFC is updated later by the callback, and progress reports are
            // ignored.
            nfcCasher.InitializeNfcAsync((isSuccess, message) =>
            {
                if (!isSuccess)
                {
                    Toast.Show(message);
                }

                GlobalObject.SaleConfig.IsNFC = isSuccess;
            }, posses =>
            {
            });
        }
    }
}

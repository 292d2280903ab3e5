/*
 * Runs actions on the WPF application's UI dispatcher. BeginInvoke queues the action without
 * waiting. Invoke runs it inline when already on the UI thread, and otherwise blocks until the
 * dispatcher has run it.
 */
using System;
using System.Windows;
using MiveDor.Cashier.Interfaces;

namespace MiveDor.Cashier.Service.Common
{
    public class DispatcherService : IDispatcherService
    {
        public void BeginInvoke(Action action)
        {
            Application.Current.Dispatcher.BeginInvoke(action);
        }

        public void Invoke(Action action)
        {
            if (Application.Current.Dispatcher.CheckAccess())
            {
                action.Invoke();
            }
            else
            {
                Application.Current.Dispatcher.Invoke(action);
            }
        }
    }
}

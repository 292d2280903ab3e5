/*
 * Pumps the current thread's queued dispatcher work in place, and returns the running
 * Application's dispatcher.
 */
using System.Windows;
using System.Windows.Threading;

namespace MiveDor.Cashier.Client
{
    internal class DispatcherHelper
    {
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            // At Background priority the callback runs after higher-priority queued work; setting
            // Continue to false then lets PushFrame return.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(delegate (object pa)
            {
                ((DispatcherFrame)pa).Continue = false;
                return null;
            }), frame);
            Dispatcher.PushFrame(frame);
        }

        public static class UiThread
        {
            public static Dispatcher GetDispatcher()
            {
                return Application.Current.Dispatcher;
            }
        }
    }
}

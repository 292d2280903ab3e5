/*
 * A Popup that closes itself a set time after each opening. The Opened handler starts a
 * cancellable delay and, when that delay runs to completion, sets IsOpen to false on the UI
 * dispatcher.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 打开后经过 DelayCloseMillisecond 毫秒自动关闭的弹出层；1000 及以下不自动关闭
    /// </summary>
    public class MiveDorPopup : Popup
    {
        private CancellationTokenSource _cts;

        public static readonly DependencyProperty DelayCloseMillisecondProperty =
            DependencyProperty.Register(nameof(DelayCloseMillisecond), typeof(int), typeof(MiveDorPopup), new PropertyMetadata(5000));

        public int DelayCloseMillisecond
        {
            get { return (int)GetValue(DelayCloseMillisecondProperty); }
            set { SetValue(DelayCloseMillisecondProperty, value); }
        }

        public MiveDorPopup()
        {
            Opened += MiveDorPopup_Opened;
        }

        /// <summary>
        /// 每次打开重新计时，之前未到时的关闭被取消
        /// </summary>
        private void MiveDorPopup_Opened(object sender, EventArgs e)
        {
            var ms = DelayCloseMillisecond;
            // A value of 1000 ms or less turns auto-close off. With the default of 5000, the popup
            // closes after five seconds.
            if (ms <= 1000)
            {
                return;
            }

            // Cancelling the previous source stops a timer from an earlier opening from closing
            // this one early.
            _cts?.Cancel();
            _cts = new CancellationTokenSource();
            var token = _cts.Token;
            // OnlyOnRanToCompletion, together with the same token, means a cancelled delay never
            // runs the continuation. Dispatcher.Invoke is needed because the continuation runs on
            // a thread-pool thread, and IsOpen may only be set on the popup's thread.
            Task.Delay(ms, token).ContinueWith(t =>
            {
                Dispatcher.Invoke(() => IsOpen = false);
            }, token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
        }
    }
}

/*
 * A Popup that closes itself a set time after each opening. Each Opened event with
 * DelayCloseMillisecond above 1000 cancels the previous opening's countdown and starts a new one
 * on the thread pool. Unless that countdown is cancelled in the meantime, it sets IsOpen to false
 * through the Dispatcher, since the popup belongs to the UI thread. A delay of 1000 or less starts
 * no countdown. Reopening restarts the full delay, which defaults to 5000 ms.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Product.Controls.Controls
{
    public class TimerPopup : Popup
    {
        CancellationTokenSource cts;
        public static readonly DependencyProperty DelayCloseMillisecondProperty =
            DependencyProperty.Register("DelayCloseMillisecond", typeof(int), typeof(TimerPopup), new PropertyMetadata(5000));

        public int DelayCloseMillisecond
        {
            get { return (int)GetValue(DelayCloseMillisecondProperty); }
            set { SetValue(DelayCloseMillisecondProperty, value); }
        }

        public TimerPopup()
        {
            this.Opened += MiveDorPopup_Opened;

        }

        private void MiveDorPopup_Opened(object sender, EventArgs e)
        {
            var ms = DelayCloseMillisecond;
            if (ms > 1000)
            {
               
                if (cts != null)
                    cts.Cancel();
                cts = new CancellationTokenSource();
                Task.Run(async () =>
                {
                    var token = cts.Token;
                    await Task.Delay(ms);
                    if (token.IsCancellationRequested)
                    {
                        // A superseded countdown ends here as a cancelled task, so it never closes
                        // the newer opening.
                        token.ThrowIfCancellationRequested();
                    }
                    this.Dispatcher.Invoke(() =>
                    {
                        this.IsOpen = false;
                    });
                }, cts.Token);
            }
       
        }
    }
}

/*
 * Shows a payment-failure result that dismisses itself: once loaded it starts a five-second timer
 * whose first tick calls Stop, which closes the result mask through NavManager and then publishes
 * a CloseMask message on the event aggregator.
 */
using Prism.Events;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.ViewModels.Pay;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Model.Enum;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MiveDor.Cashier.Client.Views.Pay.PayResult
{
    /// <summary>
    /// PayFailView.xaml 的交互逻辑
    /// </summary>
    public partial class PayFailView : UserControl
    {
        private DispatcherTimer dispatcherTimer;
        private int enterCount;
        public PayFailView()
        {
            this.InitializeComponent();

            this.Loaded += this.PayComplatedView_Loaded;
        }

        /// <summary>
        /// Runs on every Loaded event, so reloading the view creates and starts a fresh timer.
        /// </summary>
        private void PayComplatedView_Loaded(object sender, RoutedEventArgs e)
        {
            this.dispatcherTimer = new DispatcherTimer(DispatcherPriority.Background, App.Current.Dispatcher);//实例化相应的DispatcherTimer对象
            this.dispatcherTimer.Interval = TimeSpan.FromSeconds(5);//设置时间计数器的间隔为5s
            this.dispatcherTimer.Tick += this.Timer_Tick;//每隔5s执行一次timer_Tick方法
            this.dispatcherTimer.Start();
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            // Stop halts the timer, so the tick fires only once rather than every five seconds.
            this.Stop();
        }
        public void Stop()
        {
            // The timer is still null when Stop is called before the view has loaded.
            if (this.dispatcherTimer != null)
            {
                this.dispatcherTimer.Stop();
            }
            // Invoke runs the close synchronously on the view's UI thread.
            this.Dispatcher.Invoke(() =>
            {
                GlobalContainer.Resolve<NavManager>().CloseMask(Consts.SubRegionResult);
            });
            GlobalContainer.Resolve<IEventAggregator>().GetEvent<MainMessageEvent>().Publish(new MessageBase(MessageOpType.CloseMask));
        }
    }
}

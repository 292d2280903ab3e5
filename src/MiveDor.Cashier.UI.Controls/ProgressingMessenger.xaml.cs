/*
 * Shows progress of a long operation. Callers push ProgressingEventArgs into OnProgressing, which
 * moves the bar and appends state lines to a log box. On the first completed report it enables the
 * OK button and stops the timer. A one-second DispatcherTimer started in the constructor counts
 * elapsed seconds until then. Before completion Enter does nothing; afterwards Enter or OK closes
 * the window.
 */
using MiveDor.Cashier.Model.Common.Event;
using MiveDor.Cashier.Infrastructure.Extensions;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;


namespace MiveDor.Cashier.UI.Controls
{
    public partial class ProgressingMessenger : XWindow
    {
        private bool _isCompleted;
        private readonly DispatcherTimer _dispatcherTimer;
        private int _elapsedSeconds;


        public bool ShowProgressBar { get; set; } = true;


        #region Constructors

        public ProgressingMessenger()
        {
            InitializeComponent();

            KeyDown += ProgressingMessenger_KeyDown;

            Loaded += ProgressingMessenger_Loaded;

            ProgressBar.Value = 0;
            TxtState.Text = "";
            TxbElapsed.Text = "已用时间：0秒";
            // The timer starts at construction, not on Loaded, so elapsed time includes any delay
            // before the window is shown.
            _dispatcherTimer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(1) };
            _dispatcherTimer.Tick += _dispatcherTimer_Tick;
            _dispatcherTimer.Start();
        }

        private void _dispatcherTimer_Tick(object sender, EventArgs e)
        {
            _elapsedSeconds += 1;
            TxbElapsed.Text = $"已用时间：{_elapsedSeconds}秒";
        }

        private void ProgressingMessenger_Loaded(object sender, RoutedEventArgs e)
        {
            // ShowProgressBar is read only on Loaded, so it must be set before the window loads;
            // later changes are not applied.
            ProgressPanel.Visibility = ShowProgressBar ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion

        #region Event Method

        private void ProgressingMessenger_KeyDown(object sender, KeyEventArgs e)
        {
            if (!_isCompleted)
            {
                return;
            }
            switch (e.Key)
            {
                case Key.Return:
                    Close();
                    break;
            }

        }

        public void OnProgressing(ProgressingEventArgs args)
        {
            if (args == null)
            {
                return;
            }

            // A ProgressValue of -1 skips both the bar and its description, so state-only reports
            // keep the last progress shown.
            if (args.ProgressValue != -1)
            {
                ProgressBar.Value = args.ProgressValue;
                TxbProgress.Text = args.ProgressDescription;
            }

            if (args.State.IsNotNullAndEmpty())
            {
                ShowState(args.State);
            }


            // The _isCompleted check lets completion take effect once. Later completed reports
            // still update the bar and the log.
            if (args.IsCompleted && _isCompleted == false)
            {
                BtnOk.IsEnabled = true;
                _isCompleted = true;
                _dispatcherTimer.Tick -= _dispatcherTimer_Tick;
                _dispatcherTimer.Stop();
            }
        }

        private void ShowState(string state)
        {
            TxtState.AppendText(state + Environment.NewLine);
            TxtState.ScrollToEnd();
        }
        #endregion

        #region Others

        #endregion

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

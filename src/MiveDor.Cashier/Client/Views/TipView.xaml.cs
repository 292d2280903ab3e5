/*
 * Shows a transient tip whose width follows its text and which clears itself after three seconds.
 * The text-taking constructor and UpdateContent start a Windows Forms timer, and its tick stops
 * the timer and passes null to Pos.Instance.LoadSubTipContent. The parameterless constructor
 * starts no timer until UpdateContent is called.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// Interaction logic for TipView.xaml
    /// </summary>
    public partial class TipView : UserControl, INotifyPropertyChanged
    {
        private System.Windows.Forms.Timer timer;

        public event PropertyChangedEventHandler PropertyChanged;

        string tipContent;

        public string TipContent
        {
            get
            {
                return tipContent;
            }
            set
            {
                if (string.Equals(tipContent, value, StringComparison.Ordinal))
                {
                    return;
                }

                tipContent = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TipContent)));
            }
        }
        public TipView()
        {
            InitializeComponent();
            this.Loaded += TipView_Loaded;
        }

        private void TipView_Loaded(object sender, RoutedEventArgs e)
        {
            // Pads the measured text width by 100; text 250 wide gives a control 350 wide.
            this.Width = txtContent.ActualWidth + 100;
        }

        public TipView(string strContent, double width = 600)
        {
            TipContent = strContent;
            this.InitializeComponent();
            this.InitTimer();
            this.Loaded += TipView_Loaded;
        }

        void InitTimer()
        {
            timer = new System.Windows.Forms.Timer();
            // The interval is 3000 ms, and the Forms timer ticks on the UI thread's message loop.
            timer.Interval = 3000;
            timer.Tick += new System.EventHandler(this.Timer_Tick);
            timer.Start();
        }

        public void UpdateContent(string strContent)
        {
            this.TipContent = strContent;
            TipView_Loaded(null, null);
            // The old timer is stopped before a new one is made, so repeated updates restart the
            // three-second countdown instead of stacking ticks.
            timer?.Stop();
            InitTimer();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes each started timer tick only once.
            timer?.Stop();
            Pos.Instance.LoadSubTipContent(null);
        }
    }
}

/*
 * Sets this view's WPF edge-rendering mode after every layout pass. Edge mode is left unspecified
 * only on a 1920×1080 primary screen with the full-screen debug setting on, and is forced to
 * aliased otherwise.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MiveDor.Cashier.Common.Config;

namespace MiveDor.Cashier.Client.Views.FreshWeight
{
    /// <summary>
    /// FW_MorePayView.xaml 的交互逻辑
    /// </summary>
    public partial class FW_MorePayView : UserControl
    {
        public FW_MorePayView()
        {
            InitializeComponent();

            this.LayoutUpdated += FW_MorePayView_LayoutUpdated;
        }

        private void FW_MorePayView_LayoutUpdated(object sender, EventArgs e)
        {
            int Big_Width = (int)SystemParameters.PrimaryScreenWidth;
            int Height = (int)SystemParameters.PrimaryScreenHeight;
            // All three conditions must hold. For example, a 1366×768 screen gets Aliased even
            // with full-screen mode on.
            if (Big_Width == 1920 && Height == 1080 && ApplicationConfig.Debug.ShowFullScreen)
            {
                RenderOptions.SetEdgeMode(this, EdgeMode.Unspecified);
            }
            else
            {
                RenderOptions.SetEdgeMode(this, EdgeMode.Aliased);
            }
        }



    }
}

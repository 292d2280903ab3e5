/*
 * Loading window exposing a Tip dependency property; the code-behind otherwise only loads its
 * XAML.
 */
using System.Windows;
using MiveDor.Cashier.Infrastructure.Extensions;


namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// LoadingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingWindow : XWindow
    {
        #region Properties

        /// <summary>
        /// Tip defaults to a non-empty loading message, so a window that never sets it still has
        /// text.
        /// </summary>
        public static readonly DependencyProperty TipProperty =
            DependencyProperty.Register("Tip", typeof(string), typeof(LoadingWindow), new PropertyMetadata("加载中…"));

        public string Tip
        {
            get => (string)GetValue(TipProperty);
            set => SetValue(TipProperty, value);
        }

        #endregion

        #region Constructors

        public LoadingWindow()
        {
            InitializeComponent();
        }

        #endregion
    }
}

/*
 * Label printer settings window that hands its canvas to LabelPrintViewModel on Loaded, so the
 * view model can show a preview of the selected template. Whenever the window becomes hidden, it
 * wipes that canvas.
 */
using MiveDor.Cashier.Client.ViewModels;
using System.Windows;
using System.Windows.Media;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// LabelPrinterSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class LabelPrinterSettingView
    {
        /// <summary>
        /// Registered without metadata, so LabelTitle is null until it is bound or set.
        /// </summary>
        public static readonly DependencyProperty LabelTitleProperty =
          DependencyProperty.Register("LabelTitle", typeof(string), typeof(LabelPrinterSettingView));
        public string LabelTitle
        {
            get { return (string)GetValue(LabelTitleProperty); }
            set { this.SetValue(LabelTitleProperty, value); }
        }
        public LabelPrinterSettingView()
        {
            InitializeComponent();
            this.IsVisibleChanged += LabelPrinterSettingView_IsVisibleChanged;
            this.Loaded += LabelPrinterSettingView_Loaded;
        }

        private void LabelPrinterSettingView_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext!=null)
            {
                LabelPrintViewModel viewModel = this.DataContext as LabelPrintViewModel;
                if (viewModel!=null)
                {
                    // The canvas is handed over before ShowLabelPreview is called with the
                    // currently selected template mode.
                    viewModel.LabelShowCanvas = canvas;
                    viewModel.ShowLabelPreview(viewModel.selectedLabelTemplateMode);
                }
            }
        }

        private void LabelPrinterSettingView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is false when the window is hidden. Clearing the children and zeroing the
            // size means an old preview does not remain when the window is shown again.
            if (!(bool)e.NewValue)
            {
                canvas.Children.Clear();
                canvas.Width = 0;
                canvas.Height = 0;
                canvas.Background = new SolidColorBrush(Colors.Transparent);
            }
        }

        private void CustomButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

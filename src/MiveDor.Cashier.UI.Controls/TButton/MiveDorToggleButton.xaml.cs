/*
 * Code-behind for a toggle control that reports each change of IsOpen by executing the bound
 * CheckedCmd with the new boolean value. The command is read at the moment of change, so changes
 * made before it is assigned are not reported, and a null command is skipped.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Prism.Commands;

namespace MiveDor.Cashier.UI.Controls.TButton
{
    /// <summary>
    /// MiveDorToggleButton.xaml 的交互逻辑
    /// </summary>
    public partial class MiveDorToggleButton
    {
        /// <summary>
        /// The change callback fires only when the value actually differs, so the default false
        /// never triggers the command by itself.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(MiveDorToggleButton), new PropertyMetadata(false, OnIsOpenChanged));

        public static readonly DependencyProperty CheckedCmdProperty =
            DependencyProperty.Register("CheckedCmd", typeof(DelegateCommand<object>), typeof(MiveDorToggleButton), new PropertyMetadata(null));


        public MiveDorToggleButton()
        {
            InitializeComponent();
            // EdgeMode.Unspecified keeps WPF's default anti-aliased edge rendering for this
            // control.
            RenderOptions.SetEdgeMode(this, EdgeMode.Unspecified);
        }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var sb = d as MiveDorToggleButton;
            // The bool is boxed to object to match the command's type parameter.
            sb?.CheckedCmd?.Execute((bool)e.NewValue);
        }
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public DelegateCommand<object> CheckedCmd
        {
            get { return (DelegateCommand<object>)GetValue(CheckedCmdProperty); }
            set { SetValue(CheckedCmdProperty, value); }
        }
    }
}

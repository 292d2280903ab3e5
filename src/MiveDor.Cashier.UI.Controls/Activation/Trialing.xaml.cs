/*
 * Code-behind for a user control whose one bindable input is the activation status, registered on
 * this class with a NotActivation default.
 */
using MiveDor.Cashier.Common.Enums;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls.Activation
{
    /// <summary>
    /// Trialing.xaml 的交互逻辑
    /// </summary>
    public partial class Trialing : UserControl
    {
        /// <summary>
        /// Builds the visual content from the paired XAML file.
        /// </summary>
        public Trialing()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 激活(授权状态)
        /// </summary>
        public ActivationStatus ActivationStatus
        {
            get { return (ActivationStatus)GetValue(ActivationStatusProperty); }
            set { SetValue(ActivationStatusProperty, value); }
        }

        /// <summary>
        /// Owned by Trialing, so it is stored separately from ActivationControl's property of the
        /// same name and must be set or bound on each control on its own.
        /// </summary>
        public static readonly DependencyProperty ActivationStatusProperty =
            DependencyProperty.Register("ActivationStatus", typeof(ActivationStatus), typeof(Trialing), new PropertyMetadata(ActivationStatus.NotActivation));
    }
}

/*
 * Code-behind for a user control that exposes three bindable dependency properties: the remaining
 * trial time text, the command behind the activate button, and the activation status. The
 * constructor only builds the visual content, and the paired XAML and any parent view bind to
 * these properties.
 */
using MiveDor.Cashier.Common.Enums;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls.Activation
{
    /// <summary>
    /// ActivationControl.xaml 的交互逻辑
    /// </summary>
    public partial class ActivationControl : UserControl
    {
        /// <summary>
        /// Builds the visual content from the paired XAML file.
        /// </summary>
        public ActivationControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 加载版剩余时间 Trialing=3 TrialEnded =4 时出现
        /// </summary>
        public string RemainingTime
        {
            // The CLR wrapper only calls GetValue/SetValue, because bindings and styles write the
            // dependency property directly and skip any extra logic placed here.
            get { return (string)GetValue(RemainingTimeProperty); }
            set { SetValue(RemainingTimeProperty, value); }
        }

        /// <summary>
        /// Until a binding or setter supplies a value, the control shows this default text.
        /// </summary>
        public static readonly DependencyProperty RemainingTimeProperty =
            DependencyProperty.Register("RemainingTime", typeof(string), typeof(ActivationControl), new PropertyMetadata("剩余15天"));
        /// <summary>
        /// 激活按钮
        /// </summary>
        public ICommand ActivationCommand
        {
            get { return (ICommand)GetValue(ActivationCommandProperty); }
            set { SetValue(ActivationCommandProperty, value); }
        }
        /// <summary>
        /// Registered without metadata, so the command is null until something binds or sets it.
        /// </summary>
        public static readonly DependencyProperty ActivationCommandProperty =
            DependencyProperty.Register("ActivationCommand", typeof(ICommand), typeof(ActivationControl));

        /// <summary>
        /// 激活(授权状态)
        /// </summary>
        public ActivationStatus ActivationStatus
        {
            get { return (ActivationStatus)GetValue(ActivationStatusProperty); }
            set { SetValue(ActivationStatusProperty, value); }
        }
        /// <summary>
        /// Starts at NotActivation until a value is bound or set.
        /// </summary>
        public static readonly DependencyProperty ActivationStatusProperty =
            DependencyProperty.Register("ActivationStatus", typeof(ActivationStatus), typeof(ActivationControl), new PropertyMetadata(ActivationStatus.NotActivation));
    }
}

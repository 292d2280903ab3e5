/*
 * Modal activation-code dialog: the entered code is held in the Activation dependency property,
 * the host can supply a Prism region manager through TRegionManager, and the two button handlers
 * report the outcome through DialogResult. Pressing Enter in the code box triggers the activate
 * button's Click, and closing the window detaches the keyboard region host.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MiveDor.Cashier.UI.Controls;
using Prism.Regions;


namespace MiveDor.Cashier.Client.Views.AIRecognition
{
    /// <summary>
    /// AIActivation.xaml 的交互逻辑
    /// </summary>
    public partial class AIActivation : XWindow
    {
        public static readonly DependencyProperty ActivationProperty =
            DependencyProperty.Register(nameof(Activation), typeof(string), typeof(AIActivation));

        /// <summary>
        /// Registered under the wrapper's name TRegionManager rather than the field's name, so XAML
        /// and bindings that use TRegionManager reach this property.
        /// </summary>
        public static readonly DependencyProperty IRegionManagerProperty =
            DependencyProperty.Register("TRegionManager", typeof(IRegionManager), typeof(AIActivation));


        #region 公开 属性
        /// <summary>
        /// 激活码
        /// </summary>
        public string Activation
        {
            get { return (string)GetValue(ActivationProperty); }
            set { SetValue(ActivationProperty, value); }
        }

        public IRegionManager TRegionManager
        {
            get { return (IRegionManager)GetValue(IRegionManagerProperty); }
            set { SetValue(IRegionManagerProperty, value); }
        }


        #endregion

        public AIActivation()
        {
            InitializeComponent();

            this.Closed += ErrorOrderView_Closed;
        }

        /// <summary>
        /// Runs after the window has closed, so KeyboardRegionHost no longer carries the attached
        /// region manager.
        /// </summary>
        private void ErrorOrderView_Closed(object sender, EventArgs e)
        {
            //释放键盘区域
            RegionManager.SetRegionManager(KeyboardRegionHost, null);

        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ActivationTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // RaiseEvent runs only the Click handlers of ActivateButton; a Command bound to
                // the button is not executed this way.
                ActivateButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }
    }
}

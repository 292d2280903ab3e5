/*
 * A window where the cashier picks one of several alternative payment modes, checks the amount to
 * pay, and confirms or cancels, with the result reported through a callback that takes a success
 * flag and a mode key. The constructor builds one radio button per supplied tuple, and a click on
 * any button stores its label and key and switches to the confirmation panel. Confirming by click
 * or Enter sends (true, key) and closes the window, and Escape sends (false, "") and closes. The
 * two title-bar close commands send (false, "") without closing the window themselves.
 */
using Prism.Commands;
using MiveDor.Cashier.Assests;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.UI.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// MemberOtherPayView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberOtherPayView : CustomWindow
    {
        /// <summary>
        /// 支付完成回调方法
        /// </summary>
        private Action<bool,string> OtherPayModeCallBack;

        /// <summary>
        /// Key of the chosen mode, taken from the clicked button's Tag; it is set before the
        /// confirmation panel, which holds the confirm button, becomes visible.
        /// </summary>
        private string tag;
        private string title;
        /// <summary>
        /// Amount shown on the confirmation panel; it is only displayed and never changed here.
        /// </summary>
        private decimal _amount = 0.0M;


        #region Subtitlebar 方法
        /// <summary> 标题栏关闭按钮 </summary>
        public DelegateCommand SubTitleBarCloseCommand { get; set; }

        public DelegateCommand OtherSubTitleBarCloseCommand { get; set; }

        #endregion Subtitlebar 方法

        public MemberOtherPayView(List<Tuple<string, string>> tuples, Action<bool,string> otherPayModeCallBack,decimal amount)
        {
            InitializeComponent();
            // Binding to the window itself lets the XAML reach the close commands declared on this
            // class.
            this.DataContext = this;

            // The confirmation panel stays hidden until a mode is picked, so at first only the
            // mode list is usable.
            OtherBorder.Visibility = Visibility.Hidden;

            OtherPayModeCallBack = otherPayModeCallBack;
            _amount = amount;

            // Item1 becomes the button's Tag (the key sent back on confirm) and Item2 its visible
            // label; an empty list leaves the panel without buttons.
            foreach (var item in tuples)
            {
                //添加支付方式
                CustomRadionButton radioButton = new CustomRadionButton();
                radioButton.Content = item.Item2;
                radioButton.Template = (ControlTemplate)FindResource("TxtRadioBtnTemplate");
                radioButton.Tag = item.Item1;
                radioButton.Width = 200;
                radioButton.Height = 68;
                radioButton.BorderThickness = new Thickness(1);
                radioButton.Margin = new Thickness(6, 12, 6, 12);
                radioButton.RadioButonCR = new CornerRadius(4);
                radioButton.FontSize = 18;
                radioButton.BorderBrush = new SolidColorBrush(Colors.Transparent);
                radioButton.RadioButtonNomalBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F1F4FD"));
                radioButton.RadioButtonSelectedBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#EEFFFF"));
                radioButton.SelectedBorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#019BFE"));
                radioButton.Padding = new Thickness()
                {
                    Left = 10,
                    Right = 10
                };
                // All buttons share one handler, which tells them apart by the sender's Content
                // and Tag.
                radioButton.Click += CustomButton_Click;
                payModesPanel.Children.Add(radioButton);
            }

            this.Loaded += MemberOtherPayView_Loaded;
            //subtitlebar关闭按钮点击事件
            SubTitleBarCloseCommand = new DelegateCommand(() =>
            {
                // Only reports cancellation; closing is left to whoever handles the callback.
                OtherPayModeCallBack?.Invoke(false, "");
            });

            OtherSubTitleBarCloseCommand = new DelegateCommand(() =>
            {
                OtherPayModeCallBack?.Invoke(false, "");
            });

        }

        private void MemberOtherPayView_Loaded(object sender, RoutedEventArgs e)
        {
            // Focusing this element on load lets its PreviewKeyDown catch Escape at once.
            txtFocus.Focus();
        }

        private void CustomButton_Click(object sender, RoutedEventArgs e)
        {
            var customButton = sender as CustomRadionButton;
            title = customButton.Content.ToStringEx();

            tag =  customButton.Tag.ToStringEx();
            OtherPay();
        }


        /// <summary>
        /// 支付
        /// </summary>
        private void OtherPay()
        {
            try
            {
                // Swaps the mode list for the confirmation panel; decimal keeps its scale, so an
                // amount of 12.50M shows as "￥12.50".
                dockOtherPay.Visibility = Visibility.Hidden;
                subOtherTitle.Title = title;
                payAmount.Text = string.Format("￥{0}", _amount);

                OtherBorder.Visibility = Visibility.Visible;
                // Focusing the confirm button lets Enter reach RechargeButton_KeyDown without a
                // mouse click.
                RechargeButton.Focus();
            }
            catch (Exception ex)
            {
                //支付错误
                var view = new TipView(ex.Message, 600);
                // Any error while switching panels is shown as a tip, and the window stays open.
                Pos.Instance.LoadSubTipContent(view);

            }

        }




        /// <summary>
        /// 点击确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RechargeButton_Click(object sender, RoutedEventArgs e)
        {
            // Confirmation passes the stored key back, then closes this window.
            OtherPayModeCallBack?.Invoke(true,tag);
            this.Close();
        }

        private void RechargeButton_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter confirms; other keys fall through to default handling.
            if(e.Key == Key.Enter)
            {
                OtherPayModeCallBack?.Invoke(true, tag);
                this.Close();
            }
        }

        private void txtFocus_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape cancels with an empty key, the same result the title-bar close commands
                // send.
                OtherPayModeCallBack?.Invoke(false, "");
                this.Close();
            }
        }
    }
}

/*
 * Collects an amount for a payment method other than the default and reports it through a callback
 * that takes a success flag, a method code and an amount. The two-argument constructor keeps the
 * method panel as declared in markup. The three-argument one fills payModesPanel with one radio
 * button per tuple. Choosing a method hides the selector dock and shows the amount dock. Enter on
 * the on-screen keyboard, or Return in the amount box, validates the amount, reports success and
 * switches back to the selector. Escape or the subtitle-bar close command reports cancellation
 * with (false, "", 0).
 */
using MiveDor.Cashier.Assests;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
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
    /// OtherPayModeView.xaml 的交互逻辑
    /// </summary>
    public partial class OtherPayModeView : UserControl
    {
        /// <summary>
        /// Receives (true, method code, amount) when a payment is confirmed and (false, "", 0) on
        /// cancel; it may be null, so every call uses ?.Invoke.
        /// </summary>
        private Action<bool, string, decimal> OtherPayModeCallBack;
        /// <summary>
        /// Upper limit for an accepted amount, and also the value prefilled into both amount text
        /// boxes.
        /// </summary>
        private readonly decimal _unReceivedAmount;
        /// <summary>
        /// Method code copied from the chosen button's Tag by DoOtherPay; until that runs it is
        /// null, and OtherPay passes it on as it is.
        /// </summary>
        private string _payNo;
        public OtherPayModeView(Action<bool, string, decimal> otherPayModeCallBack, decimal amount)
        {
            InitializeComponent();
            subtitle.Focus();
            OtherPayModeCallBack = otherPayModeCallBack;
            payAmountTxt.Text = amount.ToString();
            amountTxt.Text = amount.ToString();
            _unReceivedAmount = amount;
            Loaded += OtherPayModeView_Loaded;
            // The on-screen keyboard's Enter runs the same validation and submission as pressing
            // Return in payAmountTxt.
            keyBoard.EnterCommand = new Prism.Commands.DelegateCommand(OtherPay);
        }

        public OtherPayModeView(List<Tuple<string, string>> tuples, Action<bool, string, decimal> otherPayModeCallBack, decimal amount)
        {
            InitializeComponent();
            subtitle.Focus();
            OtherPayModeCallBack = otherPayModeCallBack;
            payModesPanel.Children.Clear();
            foreach (var item in tuples)
            {
                // Item1 goes into Tag as the code that later becomes _payNo, and Item2 is the
                // visible label.
                var btn = new CustomRadionButton()
                {
                    Content = item.Item2,
                    Template = (ControlTemplate)FindResource("TxtRadioBtnTemplate"),

                    Tag = item.Item1,
                    Width = 200,
                    Height = 68,
                    BorderThickness = new Thickness(1),
                    Margin = new Thickness(6, 12, 6, 12),
                    RadioButonCR = new System.Windows.CornerRadius(4),
                    FontSize = 18,
                    BorderBrush = new SolidColorBrush(Colors.Transparent),
                    RadioButtonNomalBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F1F4FD")),
                    RadioButtonSelectedBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#EEFFFF")),
                    SelectedBorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#019BFE")),
                    Padding = new Thickness { Left = 10, Right = 10 }
                };
                btn.Click += CustomButton_Click;
                payModesPanel.Children.Add(btn);
            }
            Loaded += OtherPayModeView_Loaded;
            payAmountTxt.Text = amount.ToString();
            amountTxt.Text = amount.ToString();
            _unReceivedAmount = amount;
            keyBoard.EnterCommand = new Prism.Commands.DelegateCommand(OtherPay);
        }

        private void OtherPayModeView_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is MorePayViewModel viewmode)
            {
                // Replaces the shared view model's close command each time the view loads, so
                // closing the subtitle bar reports cancellation through this view's callback.
                viewmode.SubTitleBarCloseCommand = new Prism.Commands.DelegateCommand(() =>
                {
                    OtherPayModeCallBack?.Invoke(false, "", 0);
                });
            }
            txtFocus.Focus();
        }

        private void CustomButton_Click(object sender, RoutedEventArgs e)
        {
            var radionbtn = sender as CustomRadionButton;
            var content = radionbtn.Content.ToStringEx();
            var payMethodSign = radionbtn.Tag.ToStringEx();
            //添加提交
            DoOtherPay(content, payMethodSign);

        }

        /// <summary>
        /// Being public, it can also be called from outside the view to open amount entry for a
        /// given method; it stores the code and uses the label as the entry panel's title.
        /// </summary>
        public void DoOtherPay(string content, string payMethodSign)
        {
            dockPay.Visibility = Visibility.Visible;
            HidePaySelector();
            subPayTitle.Title = content;
            _payNo = payMethodSign;
            payAmountTxt.Focus();
        }

        private void HidePaySelector()
        {
            dockOtherPay.Visibility = Visibility.Collapsed;
        }

        private void payAmountTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                OtherPay();
                return;
            }
            if (e.Key == Key.Escape)
            {
                OtherPayModeCallBack?.Invoke(false, "", 0);
            }
        }

        private void OtherPay()
        {
            // Text that does not parse leaves amount at 0, which is rejected below along with any
            // other amount that is not positive.
            decimal.TryParse(payAmountTxt.Text, out decimal amount);
            // This runs after parsing, so empty text raises the required-amount error rather than
            // the invalid-amount one.
            if (string.IsNullOrEmpty(payAmountTxt.Text))
            {
                throw new ServiceException("请输入金额");
            }

            if (amount <= 0)
            {
                throw new ServiceException("请输入有效金额");
            }

            // Example: with 100 unreceived, an entry of 120 is rejected here, while 100 or 50 is
            // accepted.
            if (amount > _unReceivedAmount)
            {
                throw new ServiceException("输入金额不能大于未收金额");
            }

            // The callback runs before the docks swap back, so if it throws, the amount entry
            // panel stays visible.
            OtherPayModeCallBack?.Invoke(true, _payNo, amount);
            dockPay.Visibility = Visibility.Collapsed;
            dockOtherPay.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Escape on txtFocus, which gets focus on load, cancels the same way as Escape in the
        /// amount box.
        /// </summary>
        private void txtFocus_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                OtherPayModeCallBack?.Invoke(false, "", 0);
            }
        }
    }
}

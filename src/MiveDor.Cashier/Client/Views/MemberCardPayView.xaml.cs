/*
 * A window that pays from a member card balance and asks for the card password only when one is
 * needed. PayDirect pays at once through the MorePayViewModel in DataContext unless the identify
 * type is Pay and that view model reports that a password is required. In that case it shows
 * itself as a topmost masked dialog. Confirming with a non-empty password closes the dialog with
 * DialogResult true and pays with that password, while Cancel closes it with false.
 */
using System.Windows;
using MiveDor.Cashier.Business.Model.Enums;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.UI.View.Extensions;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// 会员卡支付：需要密码时先输入会员卡密码，再以会员卡余额支付
    /// </summary>
    public partial class MemberCardPayView : Window
    {
        private readonly MemberCardIdentifyType _identifyType;
        private readonly decimal _amount;
        private readonly QueryMemberModel _member;

        public MemberCardPayView(MemberCardIdentifyType identifyType, decimal amount, QueryMemberModel member)
        {
            _identifyType = identifyType;
            _amount = amount;
            _member = member;
            InitializeComponent();
        }

        /// <summary>
        /// 本次支付金额
        /// </summary>
        public decimal Amount => _amount;

        /// <summary>
        /// 支付的会员
        /// </summary>
        public QueryMemberModel Member => _member;

        private MorePayViewModel PayViewModel => DataContext as MorePayViewModel;

        /// <summary>
        /// 发起支付：不需要密码时直接支付，需要时弹出密码输入
        /// </summary>
        public void PayDirect()
        {
            // Any identify type other than Pay skips the password check entirely.
            if (_identifyType != MemberCardIdentifyType.Pay || !PayViewModel.IsCardPasswordRequired(_member, _amount))
            {
                PayViewModel.MemberCardPayDirect(_member, _amount);
                return;
            }

            this.ShowDialogTopmostMask();
        }

        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            var password = passwordBox.Password;
            // An empty password keeps the dialog open, and nothing is paid.
            if (string.IsNullOrEmpty(password))
            {
                return;
            }

            DialogResult = true;
            PayViewModel.MemberCardPayDirect(_member, _amount, password);
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}

/*
 * Backs a screen where a customer's code is scanned to buy once cards, and holds the amount, pay
 * code and member shown on it. A scanned code reaches MobileOnceCard through either
 * QrCodeOnceCardCommand or EnterClick. MobileOnceCard forwards the code to the
 * MemberBuyOnceCardViewModel in memberOnceCardViewModel, which must be set beforehand. PayCode is
 * cleared after every attempt, whether it succeeds or fails.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Prism.Commands;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 扫描次卡付款
    /// </summary>
    public class MobileOnceCardViewModel : MiveDorViewModelBase
    {
        private decimal _buyAmount;
        private string _payCode;
        private QueryMemberModel _memberInfo;
        private MemberBuyOnceCardViewModel _memberOnceCardViewModel;

        public decimal BuyAmount
        {
            get => _buyAmount;
            set
            {
                if (decimal.Equals(_buyAmount, value))
                {
                    return;
                }
                _buyAmount = value;
                OnPropertyChanged(nameof(BuyAmount));
            }
        }
        
        /// <summary>
        /// 付款码（顾客出示二维码）
        /// </summary>
        public string PayCode
        {
            get => _payCode;
            set
            {
                if (string.Equals(_payCode, value, StringComparison.Ordinal))
                {
                    return;
                }
                _payCode = value;
                OnPropertyChanged(nameof(PayCode));
            }
        }
        /// <summary>
        /// 会员信息
        /// </summary>
        public QueryMemberModel memberInfo
        {
            get=>_memberInfo;
            set
            {
                if (Equals(_memberInfo, value))
                {
                    return;
                }
                _memberInfo = value;
                OnPropertyChanged(nameof(memberInfo));
            }
        }

        public MemberBuyOnceCardViewModel memberOnceCardViewModel
        {
            get => _memberOnceCardViewModel;
            set
            {
                if (Equals(_memberOnceCardViewModel, value))
                {
                    return;
                }

                _memberOnceCardViewModel = value;
                OnPropertyChanged(nameof(memberOnceCardViewModel));
                // Swapping the inner view model also raises notices for TotalPrice and
                // DeductionAmount, so bindings under those names re-read against the new instance.
                OnPropertyChanged("TotalPrice");
                OnPropertyChanged("DeductionAmount");
            }
        }

        /// <summary>
        /// 购买项目
        /// </summary>
        public DelegateCommand<string> QrCodeOnceCardCommand => new DelegateCommand<string>(MobileOnceCard);

        public void MobileOnceCard(string code)
        {
            try
            {
                // The purchase itself is done by the inner view model. An exception from it still
                // propagates after the finally block runs.
                memberOnceCardViewModel.MobileOnceCard(code);
            }
            finally
            {
                // Empties the code box so the next scan starts clean, even when the purchase
                // threw.
                PayCode = "";
            }
        }

        /// <summary>
        /// EnterClick is built once and cached in this field. QrCodeOnceCardCommand, by contrast,
        /// returns a new command on each read.
        /// </summary>
        private DelegateCommand<string> enterClick;
        public ICommand EnterClick =>
            enterClick ?? (enterClick = new DelegateCommand<string>(PerformEnterClick));

        private void PerformEnterClick(string code)
        {
            MobileOnceCard(code);
        }

        public MobileOnceCardViewModel() : base(null)
        {
        }
    }
}

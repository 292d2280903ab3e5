/*
 * Holds the state for a stored-value card payment screen: the purchase amount, the member being
 * charged and whether the password field is shown. Each setter returns early when the new value
 * equals the current one; otherwise it raises a change notice under its own name. Bindings
 * therefore refresh only on real changes.
 */
using System;
using System.Windows;
using Prism.Commands;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.UI;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 储值卡消费
    /// </summary>
    public class StoreCardPayViewModel : MiveDorViewModelBase
    {
        private decimal _buyAmount;
        private QueryMemberModel _memberInfo;
        /// <summary>
        /// The password field starts collapsed and stays so until something sets PwdVisibility.
        /// </summary>
        private Visibility _pwdVisibility = Visibility.Collapsed;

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

        public QueryMemberModel memberInfo
        {
            get => _memberInfo;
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

        public Visibility PwdVisibility
        {
            get => _pwdVisibility;
            set
            {
                if (_pwdVisibility == value)
                {
                    return;
                }
                _pwdVisibility = value;
                OnPropertyChanged(nameof(PwdVisibility));
            }
        }

        public StoreCardPayViewModel() : base(null)
        {
        }
    }
}

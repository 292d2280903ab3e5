/*
 * Bindable payment figures. Each setter compares the new value with the stored one and calls
 * OnPropertyChanged only when they differ. Decimals use decimal.Equals, which compares numeric
 * value: changing 1.0 to 1.00 stores nothing and raises no event. Strings use ordinal,
 * case-sensitive comparison.
 */
using System;
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model
{
	public class OrderPayModel : BaseModel
    {
		private decimal _paidAmount;
        public decimal PaidAmount
        {
            get { return _paidAmount; }
		    set
            {
                if (!decimal.Equals(_paidAmount, value))
                {
                    _paidAmount = value;
                    OnPropertyChanged(nameof(PaidAmount));
                }
            }
        }


		private decimal _changeAmount;
        public decimal ChangeAmount
        {
            get { return _changeAmount; }
		    set
            {
                if (!decimal.Equals(_changeAmount, value))
                {
                    _changeAmount = value;
                    OnPropertyChanged(nameof(ChangeAmount));
                }
            }
        }


		private string _name;
        public string Name
        {
            get { return _name; }
		    set
            {
                // Changing "a" to "A" counts as a change and raises the event. Setting null when
                // the value is already null does not.
                if (!String.Equals(_name, value, StringComparison.Ordinal))
                {
                    _name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }
        }

		private string _no;
        public string No
        {
            get { return _no; }
		    set
            {
                if (!String.Equals(_no, value, StringComparison.Ordinal))
                {
                    _no = value;
                    OnPropertyChanged(nameof(No));
                }
            }
        }

		/// <summary>
		/// WalletAmount is stored independently and is not derived from PaidAmount or ChangeAmount.
		/// </summary>
		private decimal _walletAmount;
        public decimal WalletAmount
        {
            get { return _walletAmount; }
		    set
            {
                if (!decimal.Equals(_walletAmount, value))
                {
                    _walletAmount = value;
                    OnPropertyChanged(nameof(WalletAmount));
                }
            }
        }
	}
}

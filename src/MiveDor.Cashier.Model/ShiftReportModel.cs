/*
 * Bindable fields for a shift report: the shift and worker, store and POS ids, sale times, coupon
 * and fraction amounts, sale totals and two include flags. Each setter writes its backing field
 * and calls OnPropertyChanged only when the value changes. Strings are compared ordinally,
 * decimals with decimal.Equals and bools with !=. No value is calculated from another, so each
 * field has to be set on its own.
 */
using System;
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model
{
	public class ShiftReportModel : BaseModel
    {
        /// <summary>
        /// Starts as null; assigning null again counts as no change and raises nothing.
        /// </summary>
        private string _shiftID;
        public string ShiftID
        {
            get { return _shiftID; }
            set
            {
                if (!String.Equals(_shiftID, value, StringComparison.Ordinal))
                {
                    _shiftID = value;
                    OnPropertyChanged(nameof(ShiftID));
                }
            }
        }


		/// <summary>
		/// LoginTime is stored as text exactly as given; no date parsing happens here.
		/// </summary>
		private string _loginTime;
        public string LoginTime
        {
            get { return _loginTime; }
            set
            {
                if (!String.Equals(_loginTime, value, StringComparison.Ordinal))
                {
                    _loginTime = value;
                    OnPropertyChanged(nameof(LoginTime));
                }
            }
        }


        /// <summary>
        /// FirstSaleTime and LastSaleTime are set separately, and nothing here keeps the first
        /// earlier than the last.
        /// </summary>
        private string _firstSaleTime;
        public string FirstSaleTime
        {
            get { return _firstSaleTime; }
            set
            {
                if (!String.Equals(_firstSaleTime, value, StringComparison.Ordinal))
                {
                    _firstSaleTime = value;
                    OnPropertyChanged(nameof(FirstSaleTime));
                }
            }
        }

        private string _lastSaleTime;
        public string LastSaleTime
        {
            get { return _lastSaleTime; }
            set
            {
                if (!String.Equals(_lastSaleTime, value, StringComparison.Ordinal))
                {
                    _lastSaleTime = value;
                    OnPropertyChanged(nameof(LastSaleTime));
                }
            }
        }


		/// <summary>
		/// ShiftTime is also free text, with no link to LoginTime.
		/// </summary>
		private string _shiftTime;
        public string ShiftTime
        {
            get { return _shiftTime; }
            set
            {
                if (!String.Equals(_shiftTime, value, StringComparison.Ordinal))
                {
                    _shiftTime = value;
                    OnPropertyChanged(nameof(ShiftTime));
                }
            }
        }


		/// <summary>
		/// WorkerNo and WorkerName each raise their own notification. Changing one does not change
		/// the other.
		/// </summary>
		private string _workerNo;
        public string WorkerNo
        {
            get { return _workerNo; }
            set
            {
                if (!String.Equals(_workerNo, value, StringComparison.Ordinal))
                {
                    _workerNo = value;
                    OnPropertyChanged(nameof(WorkerNo));
                }
            }
        }

		private string _workerName;
        public string WorkerName
        {
            get { return _workerName; }
            set
            {
                if (!String.Equals(_workerName, value, StringComparison.Ordinal))
                {
                    _workerName = value;
                    OnPropertyChanged(nameof(WorkerName));
                }
            }
        }

		/// <summary>
		/// decimal.Equals compares numeric value, so changing 0 to 0.00 raises no event.
		/// </summary>
		private decimal _coupon;
        public decimal Coupon
        {
            get { return _coupon; }
            set
            {
                if (!decimal.Equals(_coupon, value))
                {
                    _coupon = value;
                    OnPropertyChanged(nameof(Coupon));
                }
            }
        }

		/// <summary>
		/// MaLing is held as given and not summed into SaleTotalAmount.
		/// </summary>
		private decimal _maLing;
        public decimal MaLing
        {
            get { return _maLing; }
            set
            {
                if (!decimal.Equals(_maLing, value))
                {
                    _maLing = value;
                    OnPropertyChanged(nameof(MaLing));
                }
            }
        }

		/// <summary>
		/// PosNo, StoreNo and StoreName are independent strings compared case-sensitively.
		/// </summary>
		private string _posNo;
        public string PosNo
        {
            get { return _posNo; }
            set
            {
                if (!String.Equals(_posNo, value, StringComparison.Ordinal))
                {
                    _posNo = value;
                    OnPropertyChanged(nameof(PosNo));
                }
            }
        }

		private string _storeNo;
        public string StoreNo
        {
            get { return _storeNo; }
            set
            {
                if (!String.Equals(_storeNo, value, StringComparison.Ordinal))
                {
                    _storeNo = value;
                    OnPropertyChanged(nameof(StoreNo));
                }
            }
        }

		private string _storeName;
        public string StoreName
        {
            get { return _storeName; }
            set
            {
                if (!String.Equals(_storeName, value, StringComparison.Ordinal))
                {
                    _storeName = value;
                    OnPropertyChanged(nameof(StoreName));
                }
            }
        }

		/// <summary>
		/// OrderId is a string here.
		/// </summary>
		private string _orderId;
        public string OrderId
        {
            get { return _orderId; }
            set
            {
                if (!String.Equals(_orderId, value, StringComparison.Ordinal))
                {
                    _orderId = value;
                    OnPropertyChanged(nameof(OrderId));
                }
            }
        }


		/// <summary>
		/// Mark starts as null and accepts any text.
		/// </summary>
		private string _mark;

        public string Mark
        {
            get { return _mark; }
            set
            {
                if (!String.Equals(_mark, value, StringComparison.Ordinal))
                {
                    _mark = value;
                    OnPropertyChanged(nameof(Mark));
                }
            }
        }


		/// <summary>
		/// StoreInfo is a separate string and is not built from StoreNo or StoreName.
		/// </summary>
		private string _storeInfo;
        public string StoreInfo
        {
            get { return _storeInfo; }
            set
            {
                if (!String.Equals(_storeInfo, value, StringComparison.Ordinal))
                {
                    _storeInfo = value;
                    OnPropertyChanged(nameof(StoreInfo));
                }
            }
        }


		/// <summary>
		/// SaleTotalAmount is set directly and is not computed from Coupon or MaLing.
		/// </summary>
		private decimal _saleTotalAmount;
        public decimal SaleTotalAmount
        {
            get { return _saleTotalAmount; }
            set
            {
                if (!decimal.Equals(_saleTotalAmount, value))
                {
                    _saleTotalAmount = value;
                    OnPropertyChanged(nameof(SaleTotalAmount));
                }
            }
        }


		/// <summary>
		/// Starts as "-" rather than null, so a reader gets a dash until a real value is assigned.
		/// Setting "-" again raises nothing.
		/// </summary>
		private string _actualAmount = "-";
        public string ActualAmount
        {
            get { return _actualAmount; }
            set
            {
                if (!String.Equals(_actualAmount, value, StringComparison.Ordinal))
                {
                    _actualAmount = value;
                    OnPropertyChanged(nameof(ActualAmount));
                }
            }
        }

		/// <summary>
		/// ImprestAmount is text with the same "-" default. The caller must format any number
		/// before setting it.
		/// </summary>
		private string _imprestAmount = "-";
        public string ImprestAmount
        {
            get { return _imprestAmount; }
            set
            {
                if (!String.Equals(_imprestAmount, value, StringComparison.Ordinal))
                {
                    _imprestAmount = value;
                    OnPropertyChanged(nameof(ImprestAmount));
                }
            }
        }

		/// <summary>
		/// Ext1 is a free-text field with no checks.
		/// </summary>
		private string _ext1;
        public string Ext1
        {
            get { return _ext1; }
            set
            {
                if (!String.Equals(_ext1, value, StringComparison.Ordinal))
                {
                    _ext1 = value;
                    OnPropertyChanged(nameof(Ext1));
                }
            }
        }

		/// <summary>
		/// Both flags start false, so setting false on a new instance raises no event.
		/// </summary>
		private bool _mallIncluded;
        public bool MallIncluded
        {
            get { return _mallIncluded; }
            set
            {
                if (_mallIncluded != value)
                {
                    _mallIncluded = value;
                    OnPropertyChanged(nameof(MallIncluded));
                }
            }
        }

		/// <summary>
		/// ProductIncluded is separate from MallIncluded; one setter never changes the other.
		/// </summary>
		private bool _productIncluded;
        public bool ProductIncluded
        {
            get { return _productIncluded; }
            set
            {
                if (_productIncluded != value)
                {
                    _productIncluded = value;
                    OnPropertyChanged(nameof(ProductIncluded));
                }
            }
        }
	}
}

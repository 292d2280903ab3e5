/*
 * Bindable set of order-search conditions. Each setter stores the value and raises
 * OnPropertyChanged only when it differs from the current one: strings are compared ordinally and
 * ints with !=. The times are kept as raw strings, and no check ties StartTime to EndTime.
 */
using System;
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model
{
	public class SearchConditionModel : BaseModel
    {
		private string _orderNo;
        public string OrderNo
        {
            get { return _orderNo; }
            set
            {
                if (!String.Equals(_orderNo, value, StringComparison.Ordinal))
                {
                    _orderNo = value;
                    OnPropertyChanged(nameof(OrderNo));
                }
            }
        }


        /// <summary>
        /// Any text is accepted here; no parsing or format check is done.
        /// </summary>
        private string _startTime;
        public string StartTime
        {
            get { return _startTime; }
            set
            {
                if (!String.Equals(_startTime, value, StringComparison.Ordinal))
                {
                    _startTime = value;
                    OnPropertyChanged(nameof(StartTime));
                }
            }
        }


		private string _endTime;
        public string EndTime
        {
            get { return _endTime; }
            set
            {
                if (!String.Equals(_endTime, value, StringComparison.Ordinal))
                {
                    _endTime = value;
                    OnPropertyChanged(nameof(EndTime));
                }
            }
        }


		/// <summary>
		/// The int fields default to 0, so setting 0 on a new instance raises no notification.
		/// Listeners see only values that differ from 0.
		/// </summary>
		private int _postWay;
        public int PostWay
        {
            get { return _postWay; }
            set
            {
                if (_postWay != value)
                {
                    _postWay = value;
                    OnPropertyChanged(nameof(PostWay));
                }
            }
        }


		private int _orderState;
        public int OrderState
        {
            get { return _orderState; }
            set
            {
                if (_orderState != value)
                {
                    _orderState = value;
                    OnPropertyChanged(nameof(OrderState));
                }
            }
        }


		/// <summary>
		/// OrderSource, OrderState and PostWay are independent; setting one never changes or
		/// notifies the others.
		/// </summary>
		private int _orderSource;
        public int OrderSource
        {
            get { return _orderSource; }
            set
            {
                if (_orderSource != value)
                {
                    _orderSource = value;
                    OnPropertyChanged(nameof(OrderSource));
                }
            }
        }
	}
}

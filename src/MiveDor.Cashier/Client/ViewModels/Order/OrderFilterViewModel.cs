/*
 * Holds the order-list search conditions and builds them into an OrderSearchOption. SearchCommand
 * raises SearchRequested with a fresh option built from the current values. OrderFlowViewModel
 * subscribes to that event and also calls BuildOption directly each time it is shown. ResetCommand
 * only restores the defaults (today, all order types, all sources) and does not start a search.
 */
using System;
using Prism.Commands;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Model.SaleOrder.Search;

namespace MiveDor.Cashier.Client.ViewModels.Order
{
    /// <summary>
    /// 订单流水的筛选条件：时间段、单号、单据类型、订单来源。确认后通知订单流水重新查询
    /// </summary>
    public class OrderFilterViewModel : MiveDorViewModelBase
    {
        public OrderFilterViewModel()
        {
            ResetCommand = new DelegateCommand(Reset);
            SearchCommand = new DelegateCommand(() => SearchRequested?.Invoke(BuildOption()));
            // Called after the commands exist, so the filter starts at today's range and not at
            // DateTime's default value.
            Reset();
        }

        /// <summary>
        /// 按当前条件查询
        /// </summary>
        public event Action<OrderSearchOption> SearchRequested;

        private DateTime _startTime;

        public DateTime StartTime
        {
            get { return _startTime; }
            set { SetProperty(ref _startTime, value); }
        }

        private DateTime _endTime;

        public DateTime EndTime
        {
            get { return _endTime; }
            set { SetProperty(ref _endTime, value); }
        }

        private string _orderNo;

        /// <summary>
        /// 单号
        /// </summary>
        public string OrderNo
        {
            get { return _orderNo; }
            set { SetProperty(ref _orderNo, value); }
        }

        private SaleOrderType _orderType = SaleOrderType.All;

        /// <summary>
        /// 单据类型
        /// </summary>
        public SaleOrderType OrderType
        {
            get { return _orderType; }
            set { SetProperty(ref _orderType, value); }
        }

        private OrderSource _source = OrderSource.All;

        /// <summary>
        /// 订单来源
        /// </summary>
        public OrderSource Source
        {
            get { return _source; }
            set { SetProperty(ref _source, value); }
        }

        public DelegateCommand ResetCommand { get; }

        public DelegateCommand SearchCommand { get; }

        /// <summary>
        /// 当前条件
        /// </summary>
        public OrderSearchOption BuildOption()
        {
            // Each call builds a new option, so later edits to the filter do not change an option
            // already handed out.
            return new OrderSearchOption
            {
                StartTime = StartTime,
                EndTime = EndTime,
                OrderNo = OrderNo?.Trim(),
                OrderType = OrderType,
                Source = Source
            };
        }

        /// <summary>
        /// 恢复为今天的全部订单
        /// </summary>
        private void Reset()
        {
            StartTime = DateTime.Today;
            // End of the day to the second: today's midnight plus one day minus one second is
            // 23:59:59 today, so the range covers the whole day inclusively.
            EndTime = DateTime.Today.AddDays(1).AddSeconds(-1);
            // Empty rather than null, so after a reset BuildOption yields an empty string.
            OrderNo = "";
            OrderType = SaleOrderType.All;
            Source = OrderSource.All;
        }
    }
}

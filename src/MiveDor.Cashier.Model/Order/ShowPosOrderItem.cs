/*
 * View data for showing POS orders on screen. Each ShowPosOrderItem groups header text, a font
 * size and two WPF Visibility flags with its OrderItem lines. TodayStatisticsInfo holds a day's
 * order count and a decimal total.
 */
using MiveDor.Cashier.Model;
using System;
using System.Collections.Generic;
using System.Windows;

namespace MiveDor.Cashier.Model.Order
{
    public class ShowPosOrderItem
    {
        public int Index { get; set; }
        public string Date { get; set; }
        public string Person { get; set; }
        public string TotalMoney { get; set; }
        public int FontSize { get; set; }
        public string TotalNum { get; set; }
        public Visibility TotalVisibility { get; set; }
        public string Phone { get; set; }
        public Visibility MemberVisibility { get; set; }
        /// <summary>
        /// Starts as an empty list, so it stays non-null unless something assigns null to it.
        /// </summary>
        public List<OrderItem> OrderItems { get; set; } = new List<OrderItem>();
    }
    public class OrderItem
    {
        public string Name { get; set; }
        public string Unit { get; set; }
        public Visibility EllipsisVisibility { get; set; }
    }
    public class TodayStatisticsInfo
    {
        public int TotalCount { get; set; }
        public decimal TotalMoney { get; set; }
    }

}

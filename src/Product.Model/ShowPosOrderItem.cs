/*
 * Plain display data for a point-of-sale order and its lines; with no change notification, later
 * edits to these properties are not pushed to WPF bindings.
 */
using System.Collections.Generic;
using System.Windows;

namespace Product.Model
{
    public class ShowPosOrderItem
    {
        public ShowPosOrderItem() { }

        public long Id { get; set; }
        public string Date { get; set; }
        /// <summary>
        /// Starts as an empty list, so it is not null unless null is assigned.
        /// </summary>
        public List<OrderItem> OrderItems { get; set; } = new List<OrderItem>();
        public string Person { get; set; }
        public decimal TotalCount { get; set; }

        public string TotalPrice { get; set; }

        /// <summary>
        /// Not initialized, so it starts at the enum default, Visible, as does EllipsisVisibility,
        /// while PriceVisibility starts Collapsed.
        /// </summary>
        public Visibility TotalVisibility { get; set; }
    }

    public class OrderItem
    {
        public string Name { get; set; }
        public string Price { get; set; }

        public Visibility PriceVisibility { get; set; } = Visibility.Collapsed;
        public string Count { get; set; }

        public Visibility EllipsisVisibility { get; set; }
    }
}

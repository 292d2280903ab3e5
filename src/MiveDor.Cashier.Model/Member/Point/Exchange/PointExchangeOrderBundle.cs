/*
 * Groups one point exchange order with its item rows. Both properties start null, since neither
 * has an initializer.
 */
using MiveDor.Cashier.Model.DbEntity;
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.Member.Point.Exchange
{
    public class PointExchangeOrderBundle
    {
        public PointExchangeOrder Order { get; set; }
        public List<PointExchangeOrderItem> OrderItems { get; set; }
    }
}

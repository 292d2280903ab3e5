/*
 * Price-tag contract that holds a PriceTagSetting and syncs a list of ExtProduct items. It also
 * inherits IProgressingEventHandler.
 */
using MiveDor.Cashier.Model.Common.Event;
using MiveDor.Cashier.Model.Product.Item;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.ElectronicPriceTag
{
    public interface IPriceTagApi : IProgressingEventHandler
    {
        MiveDor.Cashier.Model.PriceTagSetting Setting { get; set; }
        void SyncProducts(List<ExtProduct> products);
    }
}

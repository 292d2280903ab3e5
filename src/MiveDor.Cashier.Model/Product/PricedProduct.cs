/*
 * Data holder pairing a product spec and category with its priced result; no setter checks or
 * derives anything, so Price, Discount and OriginalPrice may disagree.
 */
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.Product;

public class PricedProduct
{
    public long ItemId { get; set; }

    public long SpecId { get; set; }

    public long CategoryId { get; set; }

    public string CategoryPath { get; set; }

    public decimal OriginalPrice { get; set; }

    public decimal Price { get; set; }

    public decimal Discount { get; set; }

    public OutlinePriceType PricingType { get; set; }

    public string PromotionDateDescription { get; set; }
}

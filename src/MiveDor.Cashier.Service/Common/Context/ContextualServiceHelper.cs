/*
 * Applies active special-price promotions to product lists. GetProductSpecials builds a
 * SpecId-keyed dictionary of special items from the externally loaded promotions.
 * IsSpecialPriceValid then decides for each product whether an item lowers its price. The public
 * methods either build ExtProduct models that carry the item or overwrite the unit or sale price
 * in place. The dictionary is rebuilt on every public call, so each call sees the promotions
 * current at that moment.
 */
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Common.Converter;
using MiveDor.Cashier.Model.Product.Item;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.Common.Context
{
    public static class ContextualServiceHelper
    {
        public static List<ExtProduct> ConvertToExtProductsWithSpecialPrice(List<ProductInfoDto> sources)
        {
            if (sources == null)
            {
                return null;
            }
            // Products are looked up by their Id. A product without a valid special still yields
            // an ExtProduct, with a null promotion item.
            var specialDictionary = GetProductSpecials();
            var products = new List<ExtProduct>();
            foreach (var source in sources)
            {
                var isValid = IsSpecialPriceValid(specialDictionary, source.Id, source.SalePrice, out var promotionItem);
                var product = EntityConverter.ToExtProduct(source, isValid ? promotionItem : null);
                products.Add(product);
            }
            return products;
        }

        /// <summary>
        /// 称重商品设为特价模式
        /// </summary>
        /// <param name="products"></param>
        public static void SetFinalSalePriceWithSpecial(this List<ScaleProduct> products)
        {
            // Changes the list's items in place. Products without a valid special keep their
            // price.
            var specialDictionary = GetProductSpecials();
            foreach (var product in products)
            {
                if (IsSpecialPriceValid(specialDictionary, product.SpecId, product.UnitPrice, out var promotionItem))
                {
                    product.UnitPrice = promotionItem.SpecialPrice;
                }
            }
        }

        public static void SetFinalSalePriceWithSpecial(this List<Model.DbEntity.pos_product_InBalance> products)
        {
            var specialDictionary = GetProductSpecials();
            foreach (var product in products)
            {
                if (IsSpecialPriceValid(specialDictionary, product.SpecId, product.salePrice, out var promotionItem))
                {
                    product.salePrice = promotionItem.SpecialPrice;
                }
            }
        }

        /// <summary>
        /// A special counts only when it is above zero and strictly below the current price.
        /// Example: with a sale price of 10, a special of 8 applies, but a special of 10 or 0 does
        /// not. A null dictionary rejects every product, so prices stay as they are.
        /// </summary>
        private static bool IsSpecialPriceValid(Dictionary<long, PromotionItem> specialDictionary, long specId, decimal salePrice, out PromotionItem promotionItem)
        {
            promotionItem = null;
            return specialDictionary != null && specialDictionary.TryGetValue(specId, out promotionItem) && promotionItem != null && promotionItem.SpecialPrice > 0 && promotionItem.SpecialPrice < salePrice;
        }

        public static void SetFinalSalePriceWithSpecial(this System.Collections.ObjectModel.ObservableCollection<Model.SelectProductModel> products)
        {
            var specialDictionary = GetProductSpecials();
            foreach (var product in products)
            {
                if (IsSpecialPriceValid(specialDictionary, product.specId, product.salePrice, out var promotionItem))
                {
                    product.salePrice = promotionItem.SpecialPrice;
                }
            }
        }
        private static Dictionary<long, PromotionItem> GetProductSpecials()
        {
            Dictionary<long, PromotionItem> specialDictionary = null;
            // PromotionLoader is assigned from outside. If it is unset, the null-conditional call
            // yields null.
            var allPromotionSchemes = ServiceConfig.PromotionLoader?.Invoke();
            if (allPromotionSchemes.IsNotNullAndEmpty())
            {
                // Keeps only price-device promotions in Special mode, then passes them through
                // FindAndSortAvailablePromotions. The items of every remaining scheme are pooled
                // and keyed by SpecId through ToDictionaryUnique.
                var promotionSchemes = PromotionApplyHelper.FindAndSortAvailablePromotions(PromotionApplyHelper.FindPromotionsForPriceDevice(allPromotionSchemes).FindAll(o => o.Mode == Model.Enums.PromotionMode.Special), 0L, null);
                List<PromotionItem> allItems = new List<PromotionItem>();
                foreach (var promotionScheme in promotionSchemes)
                {
                    allItems.AddRange(promotionScheme.AllItems);
                }

                specialDictionary = allItems.ToDictionaryUnique(o => o.SpecId);
            }

            return specialDictionary;
        }
    }
}

/*
 * Computes promotional display prices for printing by running products through the order promotion
 * executors. Each product becomes a one-unit order item at its original price. Promotions of the
 * allowed modes are then applied in the order the helper sorts them, and each promotion passes on
 * only the items it did not consume. The first promotion applied to a spec sets that spec's
 * printed price and date text. Promotions come from GetPromotions when it returns a non-null list,
 * otherwise from InitPromotions.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Service.SaleOrder
{
    public class PrintingPriceMaker
    {
        /// <summary>
        /// Fallback list, used only when GetPromotions is unset or returns null.
        /// </summary>
        private List<PromotionScheme> _promotions;

        /// <summary>
        /// Only promotions whose Mode is in this list are considered; setting it to null means no
        /// promotion applies.
        /// </summary>
        public List<PromotionMode> IncludedPromotionModes { get; set; } = new List<PromotionMode>
        {
            PromotionMode.Allowance,
            PromotionMode.Combined
        };


        /// <summary>
        /// Invoked on every Make call, so it can supply the current promotions each time.
        /// </summary>
        public Func<List<PromotionScheme>> GetPromotions;


        public void InitPromotions(List<PromotionScheme> promotions)
        {
            _promotions = promotions;
        }

        public List<PricedProduct> Make(List<PricedProduct> sourceProducts)
        {
            // Every product is treated as quantity one at OriginalPrice, so executors price a
            // single unit from list price.
            var remainingOrderItems = ConvertPricedProductsToOrderItems(sourceProducts);
            var pricedProductMap = new Dictionary<long, PricedProduct>();

            foreach (var promotionScheme in FindAvailablePromotions(remainingOrderItems))
            {
                var executor = PreferentialExecutorFactory.CreatePreferentialExecutor(promotionScheme.PreferentialType);
                var context = PreferentialExecutingContext.FromPromotion(promotionScheme);
                var executingResult = executor.Execute(remainingOrderItems, context);

                foreach (var appliedOrderItem in executingResult.AppliedOrderItems)
                {
                    // Keyed by SpecID, so the first promotion to price a spec wins and input
                    // products sharing a spec collapse into one result.
                    if (!pricedProductMap.ContainsKey(appliedOrderItem.SpecID))
                    {
                        PromotionItem promotionItem = null;
                        // Only the first shared preferential is used to find the promotion item
                        // that supplies the date text.
                        var itemPreferential = appliedOrderItem.PreferentialShareds.FirstOrDefault();
                        if (itemPreferential != null)
                        {
                            promotionItem = promotionScheme.AllItems.Find(o => o.Id == itemPreferential.PromotionItemId);
                        }

                        var pricedProduct = ConvertOrderItemToPricedProduct(appliedOrderItem, promotionItem);
                        pricedProductMap.Add(pricedProduct.SpecId, pricedProduct);
                    }
                }

                // The next promotion sees only what this one left, and the loop ends early once
                // nothing remains.
                remainingOrderItems = executingResult.RemainingOrderItems;
                if (remainingOrderItems.IsNullOrEmpty())
                {
                    break;
                }
            }

            // Products that no promotion applied to are not included, so the result can be shorter
            // than the input.
            return pricedProductMap.ToList().Select(o => o.Value).ToList();
        }

        private List<PromotionScheme> FindAvailablePromotions(List<PosOrderItem> pendingOrderItems)
        {
            var promotions = GetPromotions?.Invoke();
            if (promotions == null)
            {
                promotions = _promotions ?? new List<PromotionScheme>();
            }

            var includedModes = IncludedPromotionModes ?? new List<PromotionMode>();
            var allowedPromotions = promotions.FindAll(o => includedModes.Contains(o.Mode));
            return PromotionApplyHelper.FindAndSortAvailablePromotions(allowedPromotions, 0, pendingOrderItems);
        }

        public PricedProduct Make(PricedProduct sourceProduct)
        {
            // Yields null when no promotion applies to the product.
            return Make(new List<PricedProduct>{sourceProduct}).FirstOrDefault();
        }

        private static PricedProduct ConvertOrderItemToPricedProduct(PosOrderItem orderItem, PromotionItem promotionItem)
        {
            return new PricedProduct
            {
                ItemId = orderItem.Id,
                SpecId = orderItem.SpecID,
                CategoryId = orderItem.CategoryID,
                CategoryPath = orderItem.CategoryPath,
                OriginalPrice = orderItem.Saleprice,
                Price = orderItem.Price,
                PricingType = OutlinePriceType.ProductUnitPrice,
                PromotionDateDescription = GetPromotionDateDescription(promotionItem)
            };
        }

        private static List<PosOrderItem> ConvertPricedProductsToOrderItems(List<PricedProduct> sourceProducts)
        {
            // Amount and Totalamount are both the original price times one, matching an unpromoted
            // single unit.
            return sourceProducts.Select(o => new PosOrderItem
            {
                SpecID = o.SpecId,
                Id = o.ItemId,
                CategoryID = o.CategoryId,
                CategoryPath = o.CategoryPath,
                Saleprice = o.OriginalPrice,
                Price = o.OriginalPrice,
                Quantity = Decimal.One,
                Amount = PriceHelper.ComputeAmount(o.OriginalPrice, Decimal.One),
                Totalamount = PriceHelper.ComputeAmount(o.OriginalPrice, Decimal.One)
            }).ToList();
        }

        private static string GetPromotionDateDescription(PromotionItem promotionItem)
        {
            if (promotionItem == null)
            {
                // With no matching promotion item, the printed date text is empty.
                return "";
            }

            string result;
            // A one-day promotion prints a single date; otherwise start and end are joined with 至.
            if (promotionItem.PromotionStartDate == promotionItem.PromotionEndDate)
            {
                result = promotionItem.PromotionStartDate.ToDateString();
            }
            else
            {
                result = $"{promotionItem.PromotionStartDate.ToDateString()}至{promotionItem.PromotionEndDate.ToDateString()}";
            }

            return result;
        }
    }
}

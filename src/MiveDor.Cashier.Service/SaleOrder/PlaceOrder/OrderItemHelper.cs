/*
 * Static helpers that the order-placing code uses to copy, split, filter and re-price order lines
 * (PosOrderItem) and to roll them up into a PosOrder. Cloning either gives an item and its
 * shared-preferential records new Ids from IdWorker or keeps the Ids. Keeping Ids matters because
 * the list helpers add, remove and compare items only by Id. Amount fields are kept consistent
 * through one chain: quantity or price changes go through RenewAllAmountsByPrice or
 * RenewReceivableAndDiscountAmountsByCurrentPrice. These set Totalamount from Saleprice, set
 * Amount and Receivableamount from Price, and set Discountamount as their difference.
 * SummarizeOrderAmounts then sums those item fields into the order.
 */
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Member;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Validation;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 订单里商品项处理逻辑辅助类
    /// </summary>
    public static class OrderItemHelper
    {
        /// <summary>
        /// 克隆一个新的商品，ID全部重新生成，而且Quantity和数量都等于所传的quantity，
        /// 金额依据现有价格重算
        /// </summary>
        /// <param name="rawItem"></param>
        /// <param name="quantity"></param>
        /// <returns></returns>
        public static PosOrderItem CloneNewOrderItemByQuantity(PosOrderItem rawItem, decimal quantity)
        {
            // Cloning first gives the copy fresh Ids. ChangeOrderItemQuantity then sets the
            // quantity fields and recomputes every amount from the copy's current Saleprice and
            // Price.
            var cloned = CloneNewOrderItem(rawItem);
            ChangeOrderItemQuantity(cloned, quantity);
            return cloned;
        }

        public static PosOrderItem CloneNewOrderItem(PosOrderItem source)
        {
            // The copy gets new Ids, so Id-based helpers such as AddNotExistsById or
            // RemoveRangeById treat it as a separate line from the source.
            return CloneOrderItemInternal(source, true);
        }

        public static PosOrderItem DuplicateOrderItem(PosOrderItem source)
        {
            // The copy keeps the source's Ids, so Id-based lookups still match the copy to the
            // source item.
            return CloneOrderItemInternal(source, false);
        }

        public static List<PosOrderItem> DuplicateOrderItems(List<PosOrderItem> source)
        {
            // Each element is copied with its Ids kept, and the result is a new list.
            return source.Select(o => DuplicateOrderItem(o)).ToList();
        }

        private static PosOrderItem CloneOrderItemInternal(PosOrderItem source, bool renewId = true)
        {
            // The shared-preferential list is rebuilt from per-element AdaptClone results, so the
            // copy holds its own list object. Adding or removing preferentials on the copy does
            // not change the source's list.
            var cloned = source.AdaptClone();
            cloned.PreferentialShareds = source.PreferentialShareds.Select(o => o.AdaptClone()).ToList();
            //特殊处理cloned的Id属性
            if (renewId)
            {
                // When renewing, the item and every shared-preferential record get new Ids. The
                // preferential Ids are renewed too, so two lines never carry the same preferential
                // Id.
                cloned.Id = IdWorker.Instance.nextId();
                //对应的PreferentialShareds中的Id属性也需要重新生成
                if (cloned.PreferentialShareds != null && cloned.PreferentialShareds.Count > 0)
                {
                    cloned.PreferentialShareds.ForEach(o => o.Id = IdWorker.Instance.nextId());
                }
            }
            return cloned;
        }

        public static EntireOrder DuplicateEntireOrder(EntireOrder source)
        {
            // Items are duplicated with their Ids kept. Pays and discounts are rebuilt per
            // element, so the copy gets its own list objects for all three collections.
            var orderCloned = source.AdaptClone();
            orderCloned.OrderItems = source.OrderItems.Select(item => DuplicateOrderItem(item)).ToList();
            orderCloned.OrderPays = source.OrderPays.Select(o => o.AdaptClone()).ToList();
            orderCloned.OrderDiscount = source.OrderDiscount.Select(o => o.AdaptClone()).ToList();
            return orderCloned;
        }

        public static void FillOrderInfoToItem(PosOrderItem orderItem, PosOrder order)
        {
            // Copies the order's Id, number, type, worker, dates and creator onto the item. Call
            // this after the order has its Id, or the item will carry the old Id.
            orderItem.OrderID = order.Id;
            orderItem.Orderno = order.Orderno;
            orderItem.OrderType = order.OrderType;
            orderItem.WorkerId = order.WorkerId;
            orderItem.Saledate = order.Saledate;
            orderItem.Finishdate = order.Finishdate;
            orderItem.Createuser = order.Createuser;
            orderItem.Createdate = order.Createdate;
        }


        /// <summary>
        /// 将一项商品根据一定的要求，拆分成两项：left和right
        /// 剩余的数量部分拆分成一项找零部分
        /// </summary>
        /// <param name="source"></param>
        /// <param name="leftQuantity"></param>
        /// <param name="leftOrderItem"></param>
        /// <param name="rightOrderItem"></param>
        public static void SplitIntoTwo(PosOrderItem source, decimal leftQuantity, out PosOrderItem leftOrderItem, out PosOrderItem rightOrderItem)
        {
            // The right part takes the source's total quantity minus leftQuantity, so for a
            // weighed line this is its remaining weight.
            var oldCount = source.TotalQuantity;
            // Both parts are fresh clones with new Ids, and the source is left unchanged. For
            // example, a source with TotalQuantity 5 and leftQuantity 2 gives a left line of 2 and
            // a right line of 3. Each line's amounts are recomputed from its own price.
            leftOrderItem = CloneNewOrderItem(source);
            ChangeOrderItemQuantity(leftOrderItem, leftQuantity);

            rightOrderItem = CloneNewOrderItem(source);
            ChangeOrderItemQuantity(rightOrderItem, oldCount - leftQuantity);
        }

        /// <summary>
        /// 将一个列表的所有项都添加进【目标列表】，除了【目标列表】已经存在相同ID的项
        /// </summary>
        /// <param name="target"></param>
        /// <param name="itemsToAdd"></param>
        public static void AddNotExistsById(List<PosOrderItem> target, List<PosOrderItem> itemsToAdd)
        {
            // Each candidate is checked against the target as it grows. So if itemsToAdd holds two
            // items with the same Id, only the first one is added.
            if (itemsToAdd.IsNullOrEmpty()) { return; }
            foreach (var item in itemsToAdd)
            {
                //不存在时再添加
                var existsSomeOne = target.Exists(o => o.Id == item.Id);
                if (!existsSomeOne)
                {
                    target.Add(item);
                }
            }
        }

        public static void RemoveRangeById(this List<PosOrderItem> source, List<PosOrderItem> itemsToRemove)
        {
            // Removes every item in source whose Id appears in itemsToRemove, matching by Id
            // rather than by reference. A clone with a renewed Id is therefore not removed.
            if (source.IsNullOrEmpty() || itemsToRemove.IsNullOrEmpty()) { return; }
            source.RemoveAll(o => itemsToRemove.Exists(p => p.Id == o.Id));
        }

        public static void RemoveRangeById(this List<PosOrderItem> source, PosOrderItem toRemove)
        {
            if (source.IsNullOrEmpty() || toRemove == null) { return; }
            // Removes all items sharing the given Id, not only the first match.
            source.RemoveAll(o => o.Id == toRemove.Id);
        }

        /// <summary>
        /// 查找当前列表中所有的不存在于另一个列表中的项，在这种情况下，查找依据是它们的ID属性
        /// </summary>
        /// <param name="source"></param>
        /// <param name="inItems"></param>
        /// <returns></returns>
        public static List<PosOrderItem> FindNotInOrderItemsById(this IList<PosOrderItem> source, List<PosOrderItem> inItems)
        {
            // Matches by Id only. An item with a renewed Id counts as not in inItems even if its
            // other fields are identical.
            return source.FindAll(o => !inItems.Exists(p => p.Id == o.Id)).ToList();
        }

        /// <summary>
        /// 查找并返回orderItems中所有的有手工优惠的商品
        /// </summary>
        /// <param name="orderItems"></param>
        /// <returns></returns>
        public static List<PosOrderItem> FindManualPreferentialOrderItems(List<PosOrderItem> orderItems)
        {
            // Selects items counted as manual preferential by IsManualPreferentialType: gifts,
            // plus items, or items with a manual item preferential type set.
            return orderItems.FindAll(o => IsManualPreferentialType(o));
        }

        /// <summary>
        /// 将一个商品的列表拆分成优惠商品和非优惠商品
        /// </summary>
        /// <param name="orderItems"></param>
        /// <param name="preferentials"></param>
        /// <param name="nonPreferentials"></param>
        public static void SplitIntoPreferentialsAndNot(List<PosOrderItem> orderItems,
            out List<PosOrderItem> preferentials, out List<PosOrderItem> nonPreferentials)
        {
            preferentials = orderItems.FindAll(o => o.IsPreferential);
            // Except works on the items' default equality and returns distinct elements. An item
            // that appears twice among the non-preferential items appears once in
            // nonPreferentials.
            nonPreferentials = orderItems.Except(preferentials).ToList();
        }

        /// <summary>
        /// 查找整单商品列表中的根级商品项，即ParentID等于0的项
        /// </summary>
        /// <param name="orderItems"></param>
        /// <returns></returns>
        public static List<PosOrderItem> FindRootOrderItems(List<PosOrderItem> orderItems)
        {
            // Root items are those with ParentID 0. Child items point at their parent through
            // ParentID.
            return orderItems.GetListWithEmptyDefault(items => items.ToList().FindAll(o => o.ParentID == 0));
        }

        /// <summary>
        /// 查找依赖于某一个父商品项的所有子商品项
        /// </summary>
        /// <param name="orderItems"></param>
        /// <param name="parentOrderItemId"></param>
        /// <returns></returns>
        public static List<PosOrderItem> FindChildOrderItems(List<PosOrderItem> orderItems, long parentOrderItemId)
        {
            // Returns the direct children of the given parent Id only. Grandchildren point at
            // their own parent and are not included.
            return orderItems.GetListWithEmptyDefault(items => items.ToList().FindAll(o => o.ParentID == parentOrderItemId));
        }

        /// <summary>
        /// 查找分类路径是所要求分类路径的子分类的商品项的列表。如果未找到匹配，将返回空列表。
        /// </summary>
        /// <param name="source"></param>
        /// <param name="requireCategoryPath"></param>
        /// <returns></returns>
        public static List<PosOrderItem> FindCategoryDescendantOrderItems(this List<PosOrderItem> source, string requireCategoryPath)
        {
            // Uses the prefix test in IsCategoryDescendant for each item, so items in the required
            // category itself also match.
            return source.FindAll(o => IsCategoryDescendant(o, requireCategoryPath));
        }

        /// <summary>
        /// 判断当前商品的分类路径是不是指定分类路径的子分类
        /// </summary>
        /// <param name="orderItem"></param>
        /// <param name="requireCategoryPath"></param>
        /// <returns></returns>
        public static bool IsCategoryDescendant(PosOrderItem orderItem, string requireCategoryPath)
        {
            // Uses a plain prefix match. For example, an item path "01.02.03" matches a required
            // path "01.02". It also matches when the two paths are equal. An empty path on either
            // side always gives false.
            return orderItem.CategoryPath.IsNotNullAndEmpty() && requireCategoryPath.IsNotNullAndEmpty()
                && orderItem.CategoryPath.StartsWith(requireCategoryPath);
        }

        public static bool IsCategoryDescendantInPromotion(PosOrderItem orderItem, List<PromotionItem> promotionItems)
        {
            if (promotionItems.IsNullOrEmpty()) { return false; }
            // True if the item falls under any promotion item's category path. A null or empty
            // promotion list gives false.
            return promotionItems.Exists(o => IsCategoryDescendant(orderItem, o.CategoryPath));
        }

        public static bool IsBrandItem(PosOrderItem orderItem, long brandId)
        {
            // The positive-Id check means brandId 0 never matches, even for items with BrandID 0.
            return orderItem.BrandID > 0 && orderItem.BrandID == brandId;
        }

        public static bool IsBrandInPromotion(PosOrderItem orderItem, List<PromotionItem> promotionItems)
        {
            if (promotionItems.IsNullOrEmpty()) { return false; }
            // True if any promotion item's BrandId passes IsBrandItem for this item. A null or
            // empty list gives false.
            return promotionItems.Exists(o => IsBrandItem(orderItem, o.BrandId));
        }

        public static bool IsNoneBarcode(PosOrderItem orderItem)
        {
            // Matches only these two exact barcode strings.
            return orderItem.Barcode == "999999" || orderItem.Barcode == "999998";
        }

        /// <summary>
        /// 查找并返回整单所有指定品牌的商品
        /// </summary>
        /// <param name="source"></param>
        /// <param name="brandId"></param>
        /// <returns></returns>
        public static List<PosOrderItem> FindOrderItemsByBrand(this List<PosOrderItem> source, long brandId)
        {
            return source.FindAll(o => o.BrandID == brandId);
        }

        /// <summary>
        /// 判断当前商品项是否是手工优惠的商品
        /// </summary>
        /// <param name="orderItem"></param>
        /// <returns></returns>
        public static bool IsManualPreferentialType(PosOrderItem orderItem)
        {
            // Any one of the three conditions is enough: the gift flag, the isPlus flag, or a
            // manual item preferential type other than None.
            return orderItem.IsGive || orderItem.isPlus || orderItem.ManualItemPreferentialType != PreferentialType.None;
        }

        public static bool IsMemberPreferential(this PosOrderItem orderItem)
        {
            // True for member price, plus price or plus special price. The same test is repeated
            // in IsMemberPreferentialNew, which is not an extension method.
            return orderItem.IsMemberPrice || orderItem.IsPlusPrice || orderItem.IsPlusSepcialPrice;
        }

        public static bool IsMemberPreferentialNew(PosOrderItem orderItem)
        {
            return orderItem.IsMemberPrice || orderItem.IsPlusPrice || orderItem.IsPlusSepcialPrice;
        }

        public static bool IsPackagedAmount(PosOrderItem orderItem)
        {
            // True only for the two 13-digit weight and amount packing code types.
            // SetRightPackingAmount checks the same pair.
            return orderItem.PackingCodeType == BarCodeType.CODE_13_WEIGHT || orderItem.PackingCodeType == BarCodeType.CODE_13_AMOUNT;
        }

        /// <summary>
        /// 统计数量
        /// </summary>
        /// <param name="orderItems"></param>
        /// <returns></returns>
        public static decimal GetIntegralCount(this List<PosOrderItem> orderItems)
        {
            // Sums the per-item counts from the single-item overload below.
            return orderItems.Sum(o => GetIntegralCount(o));
        }

        public static decimal GetIntegralCount(this PosOrderItem orderItem)
        {
            // A line with Weightway other than 0 counts as one unit, whatever its weight. A
            // non-weighed line with TotalQuantity 0 also counts as 1. For example, a line of
            // quantity 3 counts as 3, and a weighed line of 2.5 counts as 1.
            var totalQuantity = orderItem.Weightway == 0 ? orderItem.TotalQuantity : 1;
            return totalQuantity == 0 ? 1 : totalQuantity;
        }

        public static decimal CountTotalQuantity(List<PosOrderItem> orderItems)
        {
            // Returns 0 for a null or empty list. Lines with Weightway 1 add half their
            // TotalQuantity, rounded per line by RoundQuantity. Other lines add their full
            // TotalQuantity.
            if (!orderItems.IsNotNullAndEmpty()) { return 0; }
            return orderItems.Sum(o => o.Weightway == 1 ? PriceHelper.RoundQuantity(o.TotalQuantity / 2) : o.TotalQuantity);
        }

        /// <summary>
        /// 新的计算方式
        /// </summary>
        /// <param name="orderItems"></param>
        /// <returns></returns>
        public static decimal CountTotalQuantityNew(this List<PosOrderItem> orderItems)
        {
            if (orderItems.IsNotNullAndEmpty())
            {
                decimal totalQuantity = 0M;
                // The halving applies only when the shared product display settings exist and
                // IsCheckShowWeightUnit is set. Without them, every TotalQuantity is summed
                // unchanged.
                if (ShareData.ProductShowInfo != null && ShareData.ProductShowInfo.IsCheckShowWeightUnit)
                {
                    // Here the Weightway 1 quantities are summed first and then halved and rounded
                    // once. For example, weighed lines of 1.5 and 2.5 add 2, and a counted line of
                    // 3 brings the total to 5.
                    totalQuantity = PriceHelper.RoundQuantity(orderItems.Where(o => o.Weightway == 1).ToList().Sum(o => o.TotalQuantity) / 2);
                    totalQuantity += orderItems.Where(o => o.Weightway != 1).ToList().Sum(o => o.TotalQuantity);
                }
                else
                {
                    totalQuantity = orderItems.Sum(o => o.TotalQuantity);
                }
                return totalQuantity;
            }
            return 0;
        }

        /// <summary>
        /// 判断是否存在有优惠但不是整单优惠的商品
        /// </summary>
        /// <param name="orderItems"></param>
        /// <returns></returns>
        public static bool ExistsAnyNoneWholePreferential(List<PosOrderItem> orderItems)
        {
            // Returns true at the first shared preferential whose type is neither of the two
            // whole-order types. Items with no shared preferentials add nothing, so an empty list
            // gives false.
            foreach (var posOrderItem in orderItems)
            {
                foreach (var preferential in posOrderItem.PreferentialShareds)
                {
                    if (preferential.PreferentialType != PreferentialType.合计打折优惠 &&
                        preferential.PreferentialType != PreferentialType.合计折扣优惠)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static void ClearItemAllPreferentials(PosOrderItem orderItem)
        {
            // The reset must come first because it puts Price back to Saleprice. Both recompute
            // branches below read that price.
            ClearPosOrderItemPreferential(orderItem);

            // An item sold by amount keeps its current Totalamount. Its quantity is re-derived
            // from that amount at Saleprice, so the customer still pays the amount entered.
            if (orderItem.IsPricedByAmount)
            {
                //如果使用金额出售的方式改变了数量和价格，现在还原成之前的金额状态
                ChangeOrderItemQuantityByOriginalAmount(orderItem, orderItem.Totalamount);
            }
            else
            {
                // Otherwise Totalamount, Amount and Discountamount are rebuilt from Saleprice, the
                // restored Price and the current TotalQuantity.
                RenewAllAmountsByPrice(orderItem);
            }
        }

        public static void ClearPosOrderItemPreferential(PosOrderItem orderItem)
        {
            // Only flags and preferential fields are reset here, and no amount is recomputed.
            // Callers must follow with RenewAllAmountsByPrice or a similar call, as
            // ClearItemAllPreferentials does.
            orderItem.FirstPreferentialType = PreferentialType.None;
            orderItem.Price = orderItem.Saleprice;
            orderItem.IsPreferential = false;
            orderItem.IsImplicitPreferential = false;
            orderItem.IsPreferentialAffiliated = false;
            orderItem.PreferentialCount = 0;
            orderItem.Promotioninfo = "";

            orderItem.IsMemberPrice = false;
            orderItem.MemberPriceType = MemberLevelPriceType.None;
            orderItem.MemberDiscount = 0;

            orderItem.IsPlusPrice = false;
            orderItem.PlusPriceType = PlusVipPriceType.None;
            orderItem.PlusDiscount = 0;
            orderItem.PlusDiscountAmount = 0;

            orderItem.Ext1 = "";
            orderItem.ActivityId = 0;
            orderItem.ActivityType = MarketingActivityType.None;
            orderItem.ActivityProductId = 0;
            // Clearing restores coupon use and point rewards. It also replaces the
            // shared-preferential list with a new empty list instead of leaving null.
            orderItem.CanUseCoupon = true;
            orderItem.CanRewardPoint = true;

            orderItem.ManualWholePreferentialType = PreferentialType.None;
            orderItem.ManualItemPreferentialType = PreferentialType.None;
            orderItem.WholePromotionType = PreferentialType.None;
            orderItem.PreferentialShareds = new List<OrderItemPreferential>();

            orderItem.IsPromotion = false;
            orderItem.PromotionMode = PromotionMode.None;
            orderItem.IsActivity = false;

            orderItem.IsManualPrice = false;
            orderItem.ManualItemPreferentialValue = 0;
            orderItem.EquivalentDiscount = 0;
            orderItem.ManualWholePreferentialValue = 0;
        }

        /// <summary>
        /// 改变商品项的数量
        /// </summary>
        /// <param name="orderItem">要改变的商品项</param>
        /// <param name="newQuantity">新的数量</param>
        public static void ChangeOrderItemQuantity(PosOrderItem orderItem, decimal newQuantity)
        {
            // A gift line stores the quantity in Giftquantity, and other lines store it in
            // Quantity. The other field is left as it was; SetRightQuantity is the method that
            // zeroes it.
            if (orderItem.IsGive)
            {
                orderItem.Giftquantity = newQuantity;
            }
            else
            {
                orderItem.Quantity = newQuantity;
            }
            orderItem.TotalQuantity = newQuantity;
            // Recomputing after the quantity change keeps Totalamount, Amount and Discountamount
            // in step with the new TotalQuantity. It also clears IsPricedByAmount.
            RenewAllAmountsByPrice(orderItem);
        }

        private static void SetRightPackingAmount(PosOrderItem orderItem)
        {
            // Runs last in the amount refresh. It overrides the computed amounts only when the
            // line covers the whole package at the packing price.
            if (orderItem.PackingCodeType == BarCodeType.CODE_13_WEIGHT || orderItem.PackingCodeType == BarCodeType.CODE_13_AMOUNT)
            {
                if (orderItem.Quantity == orderItem.PackingQuantity && orderItem.Price == orderItem.PackingPrice)
                {
                    //整个包装都在计算范围里优惠，需要把amount都设置成包装后的包装数量（都不含重量）
                    orderItem.Amount = orderItem.Receivableamount = orderItem.PackingAmount;
                    // Totalamount takes the packing amount only when no price preferential
                    // applies. Otherwise it keeps the value computed from Saleprice, and the
                    // difference shows up as Discountamount.
                    if (orderItem.Saleprice == orderItem.Price)
                    {
                        orderItem.Totalamount = orderItem.Amount;
                    }
                    //计重包装条码下可以将当前品种中的部分或者整件设置为赠品，剩余部分正常按照包装的价格计价
                    orderItem.Discountamount = orderItem.Totalamount - orderItem.Amount;
                }
            }
        }

        public static void SetRightQuantity(PosOrderItem orderItem, bool isGive, decimal newQuantity)
        {
            // Sets the gift flag and puts the quantity into the matching field, zeroing the other.
            // Amounts are not recomputed here.
            orderItem.IsGive = isGive;
            if (orderItem.IsGive)
            {
                orderItem.Giftquantity = newQuantity;
                orderItem.Quantity = 0;
            }
            else
            {
                orderItem.Quantity = newQuantity;
                orderItem.Giftquantity = 0;
            }
            orderItem.TotalQuantity = newQuantity;
        }

        /// <summary>
        /// 按原来的总金额改变商品的数量
        /// </summary>
        /// <param name="orderItem"></param>
        /// <param name="originalTotalAmount">不会因为拆单等优惠等变化而改变的总金额</param>
        public static void ChangeOrderItemQuantityByOriginalAmount(PosOrderItem orderItem, decimal originalTotalAmount)
        {
            // The entered amount becomes the total, receivable and paid amount at once, so
            // Discountamount comes out 0.
            orderItem.Totalamount = originalTotalAmount;

            if (orderItem.Weightway == 1)//重量
            {
                // Weighed lines round the derived quantity with RoundQuantity, and other lines use
                // RoundPrice. For example, an amount of 15 at Saleprice 6 gives 2.5. A Saleprice
                // of 0 forces quantity 1 and avoids dividing by zero.
                orderItem.Quantity = orderItem.Saleprice == 0 ? 1 : PriceHelper.RoundQuantity(originalTotalAmount / orderItem.Saleprice);
            }
            else//数量
            {
                orderItem.Quantity = orderItem.Saleprice == 0 ? 1 : PriceHelper.RoundPrice(originalTotalAmount / orderItem.Saleprice);
            }
            orderItem.TotalQuantity = orderItem.Quantity;

            orderItem.Receivableamount = originalTotalAmount;
            orderItem.Amount = originalTotalAmount;
            orderItem.Discountamount = orderItem.Totalamount - orderItem.Receivableamount;

            // This flag tells ClearItemAllPreferentials to restore the line by amount.
            // RenewAllAmountsByPrice sets it back to false.
            orderItem.IsPricedByAmount = true;
        }

        /// <summary>
        /// 改变商品项的实收金额
        /// </summary>
        /// <param name="orderItem"></param>
        /// <param name="newReceivableAmount"></param>
        public static void ChangeOrderItemReceivableAmount(this PosOrderItem orderItem, decimal newReceivableAmount, bool isRefund = false)
        {
            orderItem.Amount = newReceivableAmount;
            orderItem.Receivableamount = newReceivableAmount;
            // For refunds the unit Price is left as it was. Only the amount fields and the
            // discount change.
            if (!isRefund)
            {
                //计算并修改优惠后的价格；orderItem_Item.Price
                decimal price = PriceHelper.ComputePriceByAmount(newReceivableAmount, orderItem.TotalQuantity);
                orderItem.Price = price;
            }
            // Discountamount is measured against the unchanged Totalamount. The sale-price display
            // flag is refreshed because Price may now differ from Saleprice.
            orderItem.Discountamount = orderItem.Totalamount - orderItem.Amount;
            orderItem.IsShowSalePrice = ShouldShowSalePrice(orderItem);
        }

        /// <summary>
        /// 依据当前价格、数量和是否取消优惠的状态，更新当前商品的所有金额属性
        /// </summary>
        /// <param name="orderItem"></param>
        public static void RenewAllAmountsByPrice(PosOrderItem orderItem)
        {
            // Totalamount always uses Saleprice, the price before preferentials, while the step
            // below uses the current Price. For example, if ComputeAmount gives 30 for Saleprice
            // 10 times 3 and 24 for Price 8 times 3, Discountamount becomes 6.
            orderItem.Totalamount = PriceHelper.ComputeAmount(orderItem.Saleprice, orderItem.TotalQuantity);
            RenewReceivableAndDiscountAmountsByCurrentPrice(orderItem);
            orderItem.IsPricedByAmount = false;
        }

        /// <summary>
        /// 依据当前价格、数量和是否取消优惠的状态，更新实收金额和优惠金额
        /// </summary>
        /// <param name="orderItem"></param>
        public static void RenewReceivableAndDiscountAmountsByCurrentPrice(PosOrderItem orderItem, bool isPlusPrice = false)
        {
            // Amount and Receivableamount are set equal here, and packing lines may then override
            // them in SetRightPackingAmount. The display flag is computed last so it sees the
            // final Price.
            orderItem.Amount = PriceHelper.ComputeAmount(orderItem.Price, orderItem.TotalQuantity);
            orderItem.Receivableamount = orderItem.Amount;
            orderItem.Discountamount = orderItem.Totalamount - orderItem.Amount;
            // PlusDiscountAmount is updated only when the item is already marked plus-priced and
            // the caller passes isPlusPrice. Otherwise it keeps its previous value.
            if (orderItem.IsPlusPrice & isPlusPrice)
            {
                orderItem.PlusDiscountAmount = orderItem.Totalamount - orderItem.Amount;
            }
            
            SetRightPackingAmount(orderItem);

            orderItem.IsShowSalePrice = ShouldShowSalePrice(orderItem);
        }

        private static bool ShouldShowSalePrice(PosOrderItem orderItem)
        {
            // The sale price is shown only when the line is sold at a different price and has a
            // nonzero sale price.
            return orderItem.Price != orderItem.Saleprice && orderItem.Saleprice != 0;
        }

        public static void ChangeOrderItemPrice(this PosOrderItem orderItem, decimal price, bool isPlusPrice = false)
        {
            // Only Totalamount is left untouched. Amount, Receivableamount, Discountamount and the
            // display flag follow from the new Price.
            orderItem.Price = price;
            RenewReceivableAndDiscountAmountsByCurrentPrice(orderItem, isPlusPrice);
        }

        /// <summary>
        /// 汇总指定订单的一些重要的金额信息
        /// </summary>
        /// <param name="order">要汇总的订单</param>
        /// <param name="items">订单的商品列表</param>
        /// <returns></returns>
        public static PosOrder SummarizeOrderAmounts(PosOrder order, List<PosOrderItem> items)
        {
            // Totalquantity uses the integral count, so each weighed line adds 1 rather than its
            // weight.
            order.Totalquantity = GetIntegralCount(items);
            order.Amount = items.Sum(o => o.Totalamount);
            // When discount sharing is on, the order's Discountamount is left as it was rather
            // than summed from the items.
            if (!GlobalObject.IsDiscountSharing)
            {
                order.Discountamount = items.Sum(o => o.Discountamount);
            }
            order.Receivableamount = items.Sum(o => o.Receivableamount);
            // Paidamount and ActualReceivable both start equal to the summed receivable.
            // TotalAmount adds the order's freight to the item total. The order object passed in
            // is modified and returned.
            order.Paidamount = order.Receivableamount;
            order.ActualReceivable = order.Receivableamount;
            order.TotalAmount = order.Amount + order.OriginalFreightAmount;
            order.PlusDiscountAmount = items.Sum(o => o.PlusDiscountAmount);
            return order;
        }

        /// <summary>
        /// 获取指定订单项的加权值，即对应的商品金额
        /// </summary>
        /// <param name="orderItem"></param>
        /// <returns></returns>
        public static decimal GetWeightedValue(PosOrderItem orderItem)
        {
            // Lines are weighted by their current Amount, the value after preferentials.
            return orderItem.Amount;
        }

        public static List<PosOrderItem> SortByWorth(IList<PosOrderItem> source)
        {
            // Orders by Saleprice with the highest first. Lines with equal Saleprice are ordered
            // by Barcode.
            return source.OrderByDescending(o => o.Saleprice).ThenBy(o => o.Barcode).ToList();
        }

        public static string GetLogTag(PosOrderItem orderItem)
        {
            // The spec name is added in parentheses only when present, so a line without one shows
            // just barcode and name before specId.
            var specname = orderItem.Specname.IsNullOrEmpty() ? "" : "(" + orderItem.Specname + ")";
            return string.Format("商品[{0} {1}{2} specId={3}]", orderItem.Barcode, orderItem.Productname, specname, orderItem.SpecID);
        }

        #region 按斤计价单位的转换

        /// <summary>
        /// 将商品的计价单位从按斤改为按公斤（１公斤＝２斤）
        /// </summary>
        /// <param name="orderItem"></param>
        public static void ConvertPricingUnitJinToKilo(PosOrderItem orderItem)
        {
            Assert.NotNull(orderItem, "PosOrderItem不能为空");
            // The IsJinPrice check makes repeated calls harmless, since an item already priced per
            // kilo is left unchanged.
            if (!orderItem.IsJinPrice) { return; }
            // All three prices are doubled and both quantities halved, so price times quantity
            // stays about the same apart from rounding. For example, 3 jin at 5 becomes 1.5 kilo
            // at 10. Amount fields are not touched.
            orderItem.Price = PriceHelper.RoundPrice(orderItem.Price * 2);
            orderItem.Saleprice = PriceHelper.RoundPrice(orderItem.Saleprice * 2);
            orderItem.RawSalePrice = PriceHelper.RoundPrice(orderItem.RawSalePrice * 2);
            orderItem.Giftquantity = PriceHelper.RoundQuantity(orderItem.Giftquantity / 2);
            orderItem.Quantity = PriceHelper.RoundQuantity(orderItem.Quantity / 2);
            // TotalQuantity is rebuilt from the two converted parts rather than converted on its
            // own, so it matches their sum after rounding.
            orderItem.TotalQuantity = orderItem.Quantity + orderItem.Giftquantity;
            orderItem.IsJinPrice = false;
        }

        /// <summary>
        /// 将商品的计价单位从公斤改为按斤（１公斤＝２斤）
        /// </summary>
        /// <param name="orderItem"></param>
        public static void ConvertPricingUnitKiloToJin(PosOrderItem orderItem)
        {
            Assert.NotNull(orderItem, "PosOrderItem不能为空");
            // This is the reverse of the conversion above and is skipped if the item is already
            // per jin. For example, 1.5 kilo at 10 becomes 3 jin at 5.
            if (orderItem.IsJinPrice) { return; }
            orderItem.Price = PriceHelper.RoundPrice(orderItem.Price / 2);
            orderItem.Saleprice = PriceHelper.RoundPrice(orderItem.Saleprice / 2);
            orderItem.RawSalePrice = PriceHelper.RoundPrice(orderItem.RawSalePrice / 2);
            orderItem.Quantity = PriceHelper.RoundQuantity(orderItem.Quantity * 2);
            orderItem.Giftquantity = PriceHelper.RoundQuantity(orderItem.Giftquantity * 2);
            // As in the kilo conversion, the total is re-derived from the converted quantity and
            // gift quantity.
            orderItem.TotalQuantity = orderItem.Quantity + orderItem.Giftquantity;
            orderItem.IsJinPrice = true;
        }

        #endregion
    }
}

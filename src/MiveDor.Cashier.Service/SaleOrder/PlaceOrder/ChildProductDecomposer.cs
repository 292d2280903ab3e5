/*
 * Splits parent order items into child order items, using parent-child link records fetched in one
 * batch by spec ID. Each child's quantity is the parent quantity times the link's SlaveNum. The
 * parent's total and receivable amounts are split across the children in proportion to sale price
 * times SlaveNum. The last child takes whatever remains, so the children's amounts add up exactly
 * to the parent's. The children from all parents are then numbered with consecutive sort orders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using NLog;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Service.SaleOrder;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    public class ChildProductDecomposer
    {
        /// <summary>
        /// Each decomposer instance creates its own lookup service.
        /// </summary>
        private readonly ProductContactService _productContactService = new ProductContactService();

        /// <summary>
        /// Returns only the generated children, not the parents. A parent that is not a parent
        /// type, has zero quantity or has no link record produces no children.
        /// </summary>
        public List<PosOrderItem> DecomposeParentToChildren(PosOrder order, List<PosOrderItem> parentItems)
        {
            var resultList = new List<PosOrderItem>();
            // A single batched lookup for all parents; each parent is later matched to its record
            // by ParentId equal to its SpecID.
            var parentWithChildrens = _productContactService.GetContactedProductsBySpecIds(parentItems.Select(o => o.SpecID));
            foreach (var parentItem in parentItems)
            {
                if (!ProductHelper.IsParentType((ProductType) parentItem.Producttype))
                {
                    _logger.Warn("数据错误，分解子商品时发现了非父子类型的商品，该条目为：" + JsonConvert.SerializeObject(parentItem));
                    continue;
                }

              if (parentItem.TotalQuantity == 0) continue;

                // Find takes the first matching record, so if several records share a ParentId,
                // only the first is used.
                var parentWithChildren = parentWithChildrens.Find(o => o.ParentId == parentItem.SpecID);
                if (parentWithChildren == null)
                {
                    _logger.Warn("数据错误，找不到子商品信息，当前订单条目：" + parentItem.ToJson());
                    continue;
                }

                // Example: child A has salePrice 10 and SlaveNum 2, giving 20, and child B has
                // salePrice 5 and SlaveNum 4, giving 20. The sum is 40, so each child gets half of
                // the parent's amounts.
                var weightedSum = parentWithChildren.Children.Sum(o => ComputeWeightedValue(o));
                var appliedAmount = 0m;
                var appliedReceivableamount = 0m;
                foreach (var childrenProduct in parentWithChildren.Children)
                {
                    var child = OrderBuilder.BuildOrderItem(order, childrenProduct.Product, OrderItemAddSource.Decompose);
                    // Links the child to the parent order item's Id, not to its SpecID.
                    child.ParentID = parentItem.Id;
                    child.OrderType = parentItem.OrderType;
                    // In the default case the error is only logged; the child keeps whatever
                    // Producttype BuildOrderItem gave it and is still added.
                    switch ((ProductType) parentItem.Producttype)
                    {
                        case ProductType.WeightedMeatParent:
                            child.Producttype = (int)ProductType.WeightedMeatChildren;
                            break;
                        case ProductType.ComplexProductParent:
                            child.Producttype = (int)ProductType.ComplexProductChildren;
                            break;
                        default:
                            _logger.Error("数据错误，待分解的父商品非父子商品类型，分解的条目为：" + parentItem.ToJson());
                            break;
                    }

                    // The last child is found by its position in the list, because it receives the
                    // remainder instead of a weighted share.
                    var isNotLastChild = parentWithChildren.Children.IndexOf(childrenProduct) !=
                                         parentWithChildren.Children.Count - 1;
                    // Example: a parent quantity of 1.5 with SlaveNum 2 gives the child a quantity
                    // of 3 before rounding.
                    var totalQuantity = PriceHelper.RoundQuantity(parentItem.TotalQuantity * childrenProduct.Contact.SlaveNum);
                    decimal quantity = 0m, giftQuantity = 0m;
                    // For a gift parent the whole quantity goes to gift quantity, otherwise to
                    // normal quantity, never to both.
                    if (parentItem.IsGive)
                    {
                        giftQuantity = totalQuantity;
                    }
                    else
                    {
                        quantity = totalQuantity;
                    }

                    decimal newTotalamount, newReceivableamount;
                    if (isNotLastChild)
                    {
                        // If every child has a sale price of zero, the weighted sum is zero and
                        // the children share the amounts equally.
                        var weight = weightedSum == 0
                            ? 1m / parentWithChildren.Children.Count
                            : ComputeWeightedValue(childrenProduct)/weightedSum;
                        // Each share is rounded on its own, and the rounded values build the
                        // running totals that the last child subtracts from.
                        newTotalamount = PriceHelper.RoundAmount(parentItem.Totalamount*weight);
                        newReceivableamount = PriceHelper.RoundAmount(parentItem.Amount*weight);

                        appliedAmount += newTotalamount;
                        appliedReceivableamount += newReceivableamount;
                    }
                    else
                    {
                        // Example: if two children were each rounded to 33.33 out of 100, the last
                        // child gets 100 − 66.66 = 33.34, so no rounding drift is lost.
                        newTotalamount = parentItem.Totalamount - appliedAmount;
                        newReceivableamount = parentItem.Amount - appliedReceivableamount;
                    }

                    // Unit prices are derived back from the split amounts and the child quantity,
                    // not taken from the product.
                    var newSalePrice = PriceHelper.ComputePriceByAmount(newTotalamount, totalQuantity);
                    var newPrice = PriceHelper.ComputePriceByAmount(newReceivableamount, totalQuantity);

                    //总金额
                    child.Totalamount = newTotalamount;
                    //原价
                    child.Saleprice = newSalePrice;
                    //总数量
                    child.TotalQuantity = totalQuantity;

                    //赠品数量
                    child.Giftquantity = giftQuantity;
                    //普通数量
                    child.Quantity = quantity;
                    //非金额单价
                    child.IsJinPrice = false;
                    //优惠后总金额
                    child.Amount = newReceivableamount;
                    //应收金额
                    child.Receivableamount = newReceivableamount;
                    //优惠后单价
                    child.Price = newPrice;
                    //优惠金额
                    child.Discountamount = child.Totalamount - child.Amount;
                    resultList.Add(child);
                }
            }

            // Numbering starts at 1000 and runs across all parents in output order, so the first
            // child is 1000 and the next is 1001.
            var sortOrder = 1000;
            resultList.ForEach(o => o.SortOrder = sortOrder++);
            return resultList;
        }

        /// <summary>
        /// A child's weight is its sale price times how many of it one parent contains.
        /// </summary>
        private static decimal ComputeWeightedValue(ContactedProductDto o)
        {
            return o.Product.salePrice*o.Contact.SlaveNum;
        }

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    }
}

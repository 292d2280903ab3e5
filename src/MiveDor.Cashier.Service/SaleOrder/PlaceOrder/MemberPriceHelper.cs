/*
 * Works out an order item's member or Plus price in two steps. First one of VipPrice1–5, Vipprice
 * or Saleprice is picked according to the member level's Discountmode or the member's Plus price
 * type. Then the level's Discountrate or the member's plusDiscount is applied when it lies
 * strictly between 0 and 100. A price recorded as changed on the item is used instead when
 * PriceVolatile is set, FinalVolatileMemberPrice is not -1 and the stored level matches. The
 * PosProductModelDto overloads copy the product's prices into a temporary PosOrderItem and reuse
 * the item-based path.
 */
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Product;
using DbEntity = MiveDor.Cashier.Model.DbEntity;
namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 会员价辅助类
    /// </summary>
    public static class MemberPriceHelper
    {
        /// <summary>
        /// Follows the order described above: the recorded price for a matching level wins;
        /// otherwise the extracted price is discounted only when 0 &lt; Discountrate &lt; 100.
        /// </summary>
        public static decimal ComputeMemberPriceByMemberLevel(DbEntity.PosMemberLevel memberLevel, DbEntity.PosOrderItem orderItem)
        {
            //如果商品task（主要是商品信息和会员价格）已经发生过变化，则以变化后的为准
            if (orderItem.PriceVolatile &&
                orderItem.FinalVolatileMemberPrice != -1 &&
                orderItem.VolatileMemberLevelId == memberLevel.ID) //会员等级相同
            {
                // All three conditions must hold; for example, if VolatileMemberLevelId is for
                // another level, the recorded price is ignored and the price is recomputed from
                // this level's settings.
                return orderItem.FinalVolatileMemberPrice;
            }

            // Already falls back to Saleprice when the chosen VIP price is 0 or below, so the
            // discount below is applied to a positive value whenever Saleprice is positive.
            decimal memberPrice = ExtractMemberPriceByMemberLevel(memberLevel, orderItem);

            //在终端后台会员等级中的折扣比例大于0，小于100
            if (memberLevel.Discountrate > 0 && memberLevel.Discountrate < 100)
            {
                // A Discountrate of 0 or below, or of 100 or more, skips this step and leaves the
                // extracted price unchanged; for example, a rate of 100 returns the VIP price as
                // is.
                memberPrice = PriceHelper.ComputeDiscountedPrice(memberPrice, memberLevel.Discountrate);
            }
            return memberPrice;
        }

        /// <summary>
        /// 计算Plus价格
        /// </summary>
        /// <param name="memberLevel"></param>
        /// <param name="member"></param>
        /// <returns></returns>
        public static decimal ComputePlusMemberPriceByMemberLevel(DbEntity.PosMemberLevel memberLevel, QueryMemberModel member, DbEntity.PosOrderItem orderItem)
        {
            // The Plus price comes from the member's plusMemberPriceType, not from the level's
            // Discountmode; memberLevel is used here only for the recorded-price check below.
            decimal plusMemberPrice = ExtractPlusPriceByPlusVipPriceType(member.plusMemberPriceType, orderItem);

            //如果商品task（主要是商品信息和会员价格）已经发生过变化，则以变化后的为准
            if (orderItem.PriceVolatile &&
                orderItem.FinalVolatileMemberPrice != -1 &&
                orderItem.VolatileMemberLevelId == memberLevel.ID) //会员等级相同
            {
                // The changed price is returned as is, so the plus discount is not applied
                // to it a second time.
                return orderItem.FinalVolatileMemberPrice;
            }

            //Plus会员折扣比例大于0，小于100
            if (member.plusDiscount > 0 && member.plusDiscount < 100)
            {
                // Only plusDiscount values strictly between 0 and 100 are applied;
                // memberLevel.Discountrate plays no part in the Plus price.
                plusMemberPrice = PriceHelper.ComputeDiscountedPrice(plusMemberPrice, member.plusDiscount);
            }
            return plusMemberPrice;
        }
        /// <summary>
        /// Allows a price to be computed for a product that is not yet on an order; the temporary
        /// item carries prices only, so the result comes from the VIP and sale prices copied onto
        /// it.
        /// </summary>
        public static decimal ComputeMemberPriceByMemberLevel(DbEntity.PosMemberLevel memberLevel, PosProductModelDto product)
        {
            var item = ConvertToPosOrderItemPricesOnly(product);
            return ComputeMemberPriceByMemberLevel(memberLevel, item);
        }

        /// <summary>
        /// 根据商品价格，取对应的会员价格
        /// 获取会员等级对应的商品会员价，如果没有或会员价等于0则取售价
        /// </summary>
        /// <param name="memberLevel"></param>
        /// <param name="orderItem"></param>
        /// <returns></returns>
        public static decimal ExtractMemberPriceByMemberLevel(DbEntity.PosMemberLevel memberLevel, DbEntity.PosOrderItem orderItem)
        {
            decimal memberPrice;
            // Discountmode is parsed into MemberLevelPriceType; any value that does not match a
            // listed case falls to the default branch and yields Saleprice.
            var memberLevelPriceType = Infrastructure.Helper.EnumUtil.Parse<Model.Enums.Member.MemberLevelPriceType>(memberLevel.Discountmode);

            switch (memberLevelPriceType)
            {
                case Model.Enums.Member.MemberLevelPriceType.VipPrice:
                    // For example, with VipPrice1 = 0 and Saleprice = 12.5 this yields 12.5; with
                    // VipPrice1 = 9 it yields 9.
                    memberPrice = GetValidVipPrice(orderItem.VipPrice1, orderItem);
                    break;
                case Model.Enums.Member.MemberLevelPriceType.SalePrice:
                    // The SalePrice mode reads Saleprice directly, with no GetValidVipPrice check.
                    memberPrice = orderItem.Saleprice;
                    break;
                case Model.Enums.Member.MemberLevelPriceType.VipPrice2:
                    memberPrice = GetValidVipPrice(orderItem.VipPrice2, orderItem);
                    break;
                case Model.Enums.Member.MemberLevelPriceType.VipPric3:
                    memberPrice = GetValidVipPrice(orderItem.VipPrice3, orderItem);
                    break;
                case Model.Enums.Member.MemberLevelPriceType.VipPric4:
                    memberPrice = GetValidVipPrice(orderItem.VipPrice4, orderItem);
                    break;
                case Model.Enums.Member.MemberLevelPriceType.VipPrice5:
                    memberPrice = GetValidVipPrice(orderItem.VipPrice5, orderItem);
                    break;
                default:
                    // Unmatched types price at Saleprice, the same result as the SalePrice case.
                    memberPrice = orderItem.Saleprice;
                    break;
            }

            return memberPrice;
        }

        /// <summary>
        /// 根据PlusVip价格策略取对应的会员价格
        /// </summary>
        /// <param name="plusVipPriceType"></param>
        /// <param name="orderItem"></param>
        /// <returns></returns>
        public static decimal ExtractPlusPriceByPlusVipPriceType(Model.Enums.PlusVipPriceType plusVipPriceType, DbEntity.PosOrderItem orderItem)
        {
            decimal memberPrice;

            switch (plusVipPriceType)
            {
                case Model.Enums.PlusVipPriceType.VIP:
                    // The VIP case reads orderItem.Vipprice, a field separate from the VipPrice1
                    // used by the member-level VipPrice case and not filled by
                    // ConvertToPosOrderItemPricesOnly.
                    memberPrice = GetValidVipPrice(orderItem.Vipprice, orderItem);
                    break;
                case Model.Enums.PlusVipPriceType.VIP2:
                    memberPrice = GetValidVipPrice(orderItem.VipPrice2, orderItem);
                    break;
                case Model.Enums.PlusVipPriceType.VIP3:
                    memberPrice = GetValidVipPrice(orderItem.VipPrice3, orderItem);
                    break;
                case Model.Enums.PlusVipPriceType.VIP4:
                    memberPrice = GetValidVipPrice(orderItem.VipPrice4, orderItem);
                    break;
                case Model.Enums.PlusVipPriceType.VIP5:
                    memberPrice = GetValidVipPrice(orderItem.VipPrice5, orderItem);
                    break;
                default:
                    // Any other Plus price type prices the item at Saleprice.
                    memberPrice = orderItem.Saleprice;
                    break;
            }

            return memberPrice;
        }
        public static decimal ExtractMemberPriceByMemberLevel(DbEntity.PosMemberLevel memberLevel, PosProductModelDto product)
        {
            // Extracts the raw level price for a product without applying Discountrate or a
            // recorded price.
            var item = ConvertToPosOrderItemPricesOnly(product);
            return ExtractMemberPriceByMemberLevel(memberLevel, item);
        }

        /// <summary>
        /// 将商品价格信息字段转换到订单商品对象，使得订单商品信息足以达到在订单项维度自动折扣计价的目的.
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        private static DbEntity.PosOrderItem ConvertToPosOrderItemPricesOnly(
            PosProductModelDto product)
        {
            //销售价AKA会员价1, 会员价2
            var item = new DbEntity.PosOrderItem()
            {
                VipPrice1 = product.vipPrice,
                VipPrice2 = product.vipPrice2,
                VipPrice3 = product.vipPrice3,
                VipPrice4 = product.vipPrice4,
                VipPrice5 = product.vipPrice5,
                Saleprice = product.salePrice
            };
            // Only VipPrice1–5 and Saleprice are set; every other member of the item keeps
            // whatever PosOrderItem's constructor gives it.
            return item;
        }

        /// <summary>
        /// 当会员价小于等于0时，以零售价填充，
        /// </summary>
        /// <param name="memberPrice"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private static decimal GetValidVipPrice(decimal memberPrice, DbEntity.PosOrderItem item)
        {
            // Zero and negative prices both count as missing: -1 or 0 becomes Saleprice, while
            // 0.01 is kept.
            return memberPrice <= 0 ? item.Saleprice : memberPrice;
        }
    }
}

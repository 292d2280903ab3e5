/*
 * Records audit entries for unusual cashier actions. Each entry is a PosOrderAbnormal header, and
 * whole-order actions also get one PosOrderAbnormalDetail row per order line. The three build
 * methods take an order and the session's user and store from UserInfo, stamp new ids from
 * IdWorker, and write through SaveOrder and SaveOrderItems. Cancel, remove and return-cancel write
 * detail rows and then the header, and cancel or remove also clears pending DeleteProduct entries.
 * Item-level and discount actions write a header alone. Discount paths map PreferentialType to
 * EnumAbnormalType first and record nothing for types with no mapping. Each build method passes
 * any exception to ExceptionHandler.Handle instead of letting it propagate from here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using static MiveDor.Cashier.Common.Global.Global;

namespace MiveDor.Cashier.Service.SaleOrder
{
    /// <summary>
    /// 异常订单服务
    /// </summary>
    public class AbnormalOrderService
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Header table access, shared by every build method through SaveOrder.
        /// </summary>
        private readonly EntityBaseDAL<PosOrderAbnormal> _orderDal = new EntityBaseDAL<PosOrderAbnormal>();

        /// <summary>
        /// Detail table access, used only by SaveOrderItems for batch writes.
        /// </summary>
        private readonly EntityBaseDAL<PosOrderAbnormalDetail> _orderItemDal =
            new EntityBaseDAL<PosOrderAbnormalDetail>();

        /// <summary>
        /// 构建异常订单数据
        /// </summary>
        /// <param name="CurrentEntireOrder"></param>
        /// <param name="enumAbnormalType"></param>
        /// <param name="SelectedOrderItem"></param>
        /// <param name="posWorker"></param>
        /// <param name="isNoOrderReturn"></param>
        /// <param name="deviceId"></param>
        public void BuildPosOrderAbnormal(EntireOrder CurrentEntireOrder, EnumAbnormalType enumAbnormalType,
            PosOrderItem SelectedOrderItem = null, PosWorker posWorker = null, bool isNoOrderReturn = false,
            string deviceId = null)
        {
            try
            {
                // One timestamp is taken per call, so the header and all of its detail rows carry
                // the same createDate.
                var orderDate = DateTime.Now.ToDateTimeString();
                string accreditUser = "";
                if (posWorker != null)
                {
                    // The authorizer's name is kept only when it differs from the logged-in
                    // account. For example, worker "a" authorizing while "a" is logged in leaves
                    // accreditUser empty.
                    accreditUser = posWorker.Uname == UserInfo.accountName ? "" : posWorker.Uname;
                }

                // Admin sessions record "-" as the authorizer. accreditUserId falls back to the
                // current user's id when no worker is given. A deviceId argument overrides the
                // order's device only when it is non-empty. uploadstatus starts at 0, the value
                // ClearDeleteData filters on.
                PosOrderAbnormal order = new PosOrderAbnormal()
                {
                    id = IdWorker.Instance.nextId(),
                    orderNo = CurrentEntireOrder.OrderNo,
                    orderId = CurrentEntireOrder.OrderID,
                    systemType = EnumSystemType.POS,
                    abnormalType = enumAbnormalType,
                    accreditUser = UserInfo.IsAdmin() ? "-" : accreditUser,
                    accreditUserId =posWorker==null? UserInfo.userId.ToLong():posWorker.ID,
                    createDate = orderDate,
                    workUser = UserInfo.accountName,
                    workUserId = UserInfo.userId.ToLong(),
                    tenantId = UserInfo.user_info.tenantId,
                    storeId = UserInfo.user_info.storeId,
                    posNo = UserInfo.user_info.posNo,
                    deviceId = string.IsNullOrEmpty(deviceId) ? CurrentEntireOrder.OrderInfo.DeviceId : deviceId,
                    clientVersion = PosInfo.Version.ToString(),
                    uploadstatus = 0,
                    uploadmessage = "",
                    trycount = 0
                };
                // Whole-order actions take their totals from the entire order, not from one line.
                if (enumAbnormalType == EnumAbnormalType.CancleOrder ||
                    enumAbnormalType == EnumAbnormalType.RemoveOrder ||
                    enumAbnormalType == EnumAbnormalType.ReturnCancleOrder)
                {
                    // For isNoOrderReturn, each total is passed through NumberUtil.Opposite
                    // instead of being stored as it is. The same rule applies to the three totals
                    // below and to the detail rows.
                    order.amount = isNoOrderReturn
                        ? NumberUtil.Opposite(CurrentEntireOrder.ReceivableAmount)
                        : CurrentEntireOrder.ReceivableAmount;
                    order.discountAmount = isNoOrderReturn
                        ? NumberUtil.Opposite(CurrentEntireOrder.DiscountAmount)
                        : CurrentEntireOrder.DiscountAmount;
                    order.originalAmount = isNoOrderReturn
                        ? NumberUtil.Opposite(CurrentEntireOrder.OrderInfo.Amount)
                        : CurrentEntireOrder.OrderInfo.Amount;
                    order.quantity = isNoOrderReturn
                        ? NumberUtil.Opposite(CurrentEntireOrder.OrderInfo.Totalquantity)
                        : CurrentEntireOrder.OrderInfo.Totalquantity;
                }
                else
                {
                    // Item-level actions copy the selected line's figures and product identity.
                    // UpdateOrder, or a missing selected item, leaves these fields at their
                    // defaults, so the header carries only order and user identity.
                    if (enumAbnormalType != EnumAbnormalType.UpdateOrder && SelectedOrderItem!=null)
                    {
                        order.amount = SelectedOrderItem.Receivableamount;
                        order.discountAmount = SelectedOrderItem.Discountamount;
                        order.originalAmount = SelectedOrderItem.Totalamount;
                        order.quantity = SelectedOrderItem.TotalQuantity;
                        order.originalPrice = SelectedOrderItem.RawSalePrice;
                        // The VIP-price replacement records the line's Saleprice. Every other
                        // item-level type records Price.
                        order.price = enumAbnormalType == EnumAbnormalType.DiscountReplaceVipP
                            ? SelectedOrderItem.Saleprice
                            : SelectedOrderItem.Price;
                        order.productId = SelectedOrderItem.ProductID;
                        order.productName = SelectedOrderItem.Productname;
                        order.specId = SelectedOrderItem.SpecID;
                        order.specName = SelectedOrderItem.Specname;
                        order.barCode = SelectedOrderItem.Barcode;
                    }
                }

                // Item-level headers are saved here at once. Whole-order headers wait until their
                // details are built and are saved further down.
                if (enumAbnormalType != EnumAbnormalType.CancleOrder &&
                    enumAbnormalType != EnumAbnormalType.RemoveOrder &&
                    enumAbnormalType != EnumAbnormalType.ReturnCancleOrder)
                {
                    SaveOrder(order);
                }

                // Only cancel and remove clear earlier DeleteProduct entries. A return-cancel
                // keeps them.
                if (enumAbnormalType == EnumAbnormalType.CancleOrder ||
                    enumAbnormalType == EnumAbnormalType.RemoveOrder)
                {
                    ClearDeleteData(CurrentEntireOrder);
                }

                if (enumAbnormalType == EnumAbnormalType.CancleOrder ||
                    enumAbnormalType == EnumAbnormalType.RemoveOrder ||
                    enumAbnormalType == EnumAbnormalType.ReturnCancleOrder)
                {
                    // An order with no lines gets neither details nor a header for these three
                    // types, because both saves sit inside this check.
                    if (CurrentEntireOrder.OrderItems != null && CurrentEntireOrder.OrderItems.Count > 0)
                    {
                        List<PosOrderAbnormalDetail> itemList = new List<PosOrderAbnormalDetail>();
                        foreach (var orderItem in CurrentEntireOrder.OrderItems)
                        {
                            // Each detail row links to the header through abnormalId. Amounts and
                            // quantity follow the same negation as the header, but originalPrice
                            // and price are stored unchanged. memo copies the line's Ext1.
                            itemList.Add(new PosOrderAbnormalDetail()
                            {
                                amount = isNoOrderReturn
                                    ? NumberUtil.Opposite(orderItem.Receivableamount)
                                    : orderItem.Receivableamount,
                                discountAmount = isNoOrderReturn
                                    ? NumberUtil.Opposite(orderItem.Discountamount)
                                    : orderItem.Discountamount,
                                originalAmount = isNoOrderReturn
                                    ? NumberUtil.Opposite(orderItem.Totalamount)
                                    : orderItem.Totalamount,
                                originalPrice = orderItem.RawSalePrice,
                                price = orderItem.Price,
                                productId = orderItem.ProductID,
                                productName = orderItem.Productname,
                                quantity = isNoOrderReturn
                                    ? NumberUtil.Opposite(orderItem.TotalQuantity)
                                    : orderItem.TotalQuantity,
                                specId = orderItem.SpecID,
                                specName = orderItem.Specname,
                                abnormalId = order.id,
                                barCode = orderItem.Barcode,
                                createDate = orderDate,
                                tenantId = UserInfo.user_info.tenantId,
                                storeId = UserInfo.user_info.storeId,
                                id = IdWorker.Instance.nextId(),
                                createUserId = UserInfo.userId.ToLong(),
                                createUser = UserInfo.accountName,
                                memo = orderItem.Ext1,
                            });
                        }

                        // Details are inserted before their header in this path.
                        SaveOrderItems(itemList);
                        SaveOrder(order);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "收银异常监控数据保存失败！");
            }
        }

        /// <summary>
        /// SpecialItemDiscount and PriceChangeDiscount both map to DiscountUpdatePrice. Any
        /// unlisted type yields None, which both callers treat as "do not record".
        /// </summary>
        private EnumAbnormalType ConvertEnumAbnormalType(PreferentialType preferentialType)
        {
            switch (preferentialType)
            {
                case PreferentialType.FullDiscount:
                    return EnumAbnormalType.UseDiscount;
                case PreferentialType.SpecialItemDiscount:
                    return EnumAbnormalType.DiscountUpdatePrice;
                case PreferentialType.PriceChangeDiscount:
                    return EnumAbnormalType.DiscountUpdatePrice;
                case PreferentialType.UpdateDiscount:
                    return EnumAbnormalType.DiscountReplace;
                case PreferentialType.CombinationDiscount:
                    return EnumAbnormalType.DiscountReplaceCombination;
                case PreferentialType.VipPriceDiscount:
                    return EnumAbnormalType.DiscountReplaceVipP;
                default:
                    return EnumAbnormalType.None;
            }
        }

        /// <summary>
        /// 构建折扣异常订单数据
        /// </summary>
        /// <param name="CurrentEntireOrder"></param>
        /// <param name="itemPreferentials"></param>
        public void BuildCheckOutPosOrderAbnormal(MiveDor.Cashier.Model.EntireOrder CurrentEntireOrder,
            List<OrderItemPreferential> itemPreferentials)
        {
            try
            {
                // Each mapped preferential entry produces its own header with no detail rows.
                foreach (var preferential in itemPreferentials)
                {
                    var enumAbnormalType = ConvertEnumAbnormalType(preferential.PreferentialType);
                    // An entry whose type has no audit mapping is skipped. Later entries in the
                    // list are still recorded.
                    if (enumAbnormalType == EnumAbnormalType.None) continue;
                    // The timestamp is taken per entry, so headers from one call can differ in
                    // createDate.
                    var orderDate = DateTime.Now.ToDateTimeString();
                    var order = new PosOrderAbnormal()
                    {
                        id = IdWorker.Instance.nextId(),
                        orderNo = CurrentEntireOrder.OrderNo,
                        orderId = CurrentEntireOrder.OrderID,
                        systemType = EnumSystemType.POS,
                        abnormalType = enumAbnormalType,
                        accreditUser = preferential.AccreditUser,
                        accreditUserId = preferential.AccreditUserId,
                        createDate = orderDate,
                        workUser = UserInfo.accountName,
                        workUserId = UserInfo.userId.ToLong(),
                        tenantId = UserInfo.user_info.tenantId,
                        storeId = UserInfo.user_info.storeId,
                        posNo = UserInfo.user_info.posNo,
                        deviceId = CurrentEntireOrder.OrderInfo.DeviceId,
                        clientVersion = PosInfo.Version.ToString(),
                        uploadstatus = 0,
                        uploadmessage = "",
                        trycount = 0,
                        memo = preferential.LastPreferentialBrief,
                    };
                    // The line is found by ProductId alone. When a product appears on several
                    // lines, the first line's quantity and names are used.
                    var orderItem =
                        CurrentEntireOrder.OrderItems.FirstOrDefault(o => o.ProductID == preferential.ProductId);
                    // PreAmount is the amount before the discount, PostAmount is the amount after,
                    // and PreferentialAmount is the discount itself.
                    order.amount = preferential.PostAmount;
                    order.discountAmount = preferential.PreferentialAmount;
                    order.originalAmount = preferential.PreAmount;
                    order.quantity = orderItem.TotalQuantity;
                    order.originalPrice =preferential.PrePrice;
                    // Gift lines record the pre-discount price as price, so price and
                    // originalPrice match.
                    order.price = orderItem.IsGive ? preferential.PrePrice : preferential.PostPrice;
                    order.productId = orderItem.ProductID;
                    order.productName = orderItem.Productname;
                    order.specId = orderItem.SpecID;
                    order.specName = orderItem.Specname;
                    order.barCode = orderItem.Barcode;
                    // Headers are saved one at a time. An exception on a later entry leaves the
                    // earlier ones stored and skips the rest.
                    SaveOrder(order);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "收银异常监控数据保存失败！");
            }
        }

        /// <summary>
        /// 构建异常订单数据
        /// </summary>
        /// <param name="CurrentEntireOrder"></param>
        /// <param name="preferentialType"></param>
        public void BuildPosOrderAbnormal(MiveDor.Cashier.Model.EntireOrder CurrentEntireOrder,
            PreferentialType preferentialType)
        {
            try
            {
                // Shared preferentials from every line are gathered, then narrowed to combination
                // and manual-update discounts. Only these feed the totals and the detail matching
                // below.
                List<OrderItemPreferential> itemPreferentials = new List<OrderItemPreferential>();
                CurrentEntireOrder.OrderItems.ForEach(o =>
                {
                    itemPreferentials.AddRange(o.PreferentialShareds);
                });
                itemPreferentials = itemPreferentials
                    .Where(o => o.PreferentialType == PreferentialType.CombinationDiscount ||
                                o.PreferentialType == PreferentialType.UpdateDiscount).ToList();
                // The audit type comes from the preferentialType argument, not from the filtered
                // entries. An unmapped type returns before anything is written.
                var enumAbnormalType = ConvertEnumAbnormalType(preferentialType);
                if (enumAbnormalType == EnumAbnormalType.None) return;
                var orderDate = DateTime.Now.ToDateTimeString();
                var order = new PosOrderAbnormal()
                {
                    id = IdWorker.Instance.nextId(),
                    orderNo = CurrentEntireOrder.OrderNo,
                    orderId = CurrentEntireOrder.OrderID,
                    systemType = EnumSystemType.POS,
                    abnormalType = enumAbnormalType,
                    createDate = orderDate,
                    workUser = UserInfo.accountName,
                    workUserId = UserInfo.userId.ToLong(),
                    tenantId = UserInfo.user_info.tenantId,
                    storeId = UserInfo.user_info.storeId,
                    posNo = UserInfo.user_info.posNo,
                    deviceId = CurrentEntireOrder.OrderInfo.DeviceId,
                    clientVersion = PosInfo.Version.ToString(),
                    uploadstatus = 0,
                    uploadmessage = "",
                    trycount = 0
                };
                // When combination or update entries exist, the totals are their sums and the
                // authorizer is the first entry's. For example, PreAmount 10 and 20,
                // PreferentialAmount 2 and 3, and PostAmount 8 and 17 give originalAmount 30,
                // discountAmount 5 and amount 25.
                if (itemPreferentials != null && itemPreferentials.Count > 0)
                {
                    var OrderItemsPrice = itemPreferentials.Sum(o => o.PreAmount);
                    var OrderItemsDiscount = itemPreferentials.Sum(o => o.PreferentialAmount);
                    order.amount = itemPreferentials.Sum(o => o.PostAmount);
                    order.discountAmount = OrderItemsDiscount;
                    order.originalAmount = OrderItemsPrice;
                    order.accreditUser = itemPreferentials.FirstOrDefault().AccreditUser;
                    order.accreditUserId = itemPreferentials.FirstOrDefault().AccreditUserId;
                }
                else
                {
                    // Without such entries, the totals come from the order lines and no authorizer
                    // is set. amount sums Amount, while originalAmount sums Totalamount.
                    var OrderItemsPrice = CurrentEntireOrder.OrderItems.Sum(o => o.Totalamount);
                    var OrderItemsDiscount = CurrentEntireOrder.OrderItems.Sum(o => o.Discountamount);
                    order.amount = CurrentEntireOrder.OrderItems.Sum(o => o.Amount);
                    order.discountAmount = OrderItemsDiscount;
                    order.originalAmount = OrderItemsPrice;
                }

                // Unlike the cancel path, the header is saved before its details here.
                SaveOrder(order);
                List<PosOrderAbnormalDetail> itemList = new List<PosOrderAbnormalDetail>();
                foreach (var orderItem in CurrentEntireOrder.OrderItems)
                {
                    string orderItemExt1="";
                    if (!string.IsNullOrEmpty(orderItem.Ext1))
                    {
                        // Only the last segment of Ext1 split on '、' is kept. For example, "x、y"
                        // gives "y".
                        orderItemExt1 = orderItem.Ext1.Split('、').LastOrDefault();
                    }
                    // Matching uses both ProductId and OrderItemId, so each preferential applies
                    // to one specific line.
                    var itemPrefer = itemPreferentials.FirstOrDefault(o =>
                        o.ProductId == orderItem.ProductID && o.OrderItemId == orderItem.Id);
                    // A line without a matching preferential records discount 0, uses its
                    // receivable amount as both amount and originalAmount, and uses Price for both
                    // prices.
                    itemList.Add(new PosOrderAbnormalDetail()
                    {
                        amount = itemPrefer == null ? orderItem.Receivableamount : itemPrefer.PostAmount,
                        discountAmount = itemPrefer == null ? 0 : itemPrefer.PreferentialAmount,
                        originalAmount = itemPrefer == null ? orderItem.Receivableamount : itemPrefer.PreAmount,
                        originalPrice = itemPrefer == null ? orderItem.Price : itemPrefer.PrePrice,
                        price = itemPrefer == null ? orderItem.Price : itemPrefer.PostPrice,
                        productId = orderItem.ProductID,
                        productName = orderItem.Productname,
                        quantity = orderItem.TotalQuantity,
                        specId = orderItem.SpecID,
                        specName = orderItem.Specname,
                        abnormalId = order.id,
                        barCode = orderItem.Barcode,
                        createDate = orderDate,
                        tenantId = UserInfo.user_info.tenantId,
                        storeId = UserInfo.user_info.storeId,
                        id = IdWorker.Instance.nextId(),
                        createUserId = UserInfo.userId.ToLong(),
                        createUser = UserInfo.accountName,
                        memo = itemPrefer == null ? orderItemExt1 : itemPrefer.LastPreferentialBrief,
                    });
                }

                SaveOrderItems(itemList);
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "收银异常监控数据保存失败！");
            }
        }

        /// <summary>
        /// DeleteById runs before Insert, so saving a header with an existing id replaces it
        /// instead of inserting a second copy.
        /// </summary>
        public void SaveOrder(PosOrderAbnormal order)
        {
            _orderDal.DeleteById(order);
            _orderDal.Insert(order);
        }


        /// <summary>
        /// Unlike SaveOrder, nothing is deleted before the batch insert.
        /// </summary>
        public void SaveOrderItems(List<PosOrderAbnormalDetail> orderItems)
        {
            _orderItemDal.BatchInsert(orderItems);
        }


        /// <summary>
        /// Removes headers for this order number and store that are of type DeleteProduct and still
        /// have uploadStatus 0. The type is written as its integer value, and the string values go
        /// through EscapeSql.
        /// </summary>
        private void ClearDeleteData(MiveDor.Cashier.Model.EntireOrder order)
        {
            var enumAbnormalType = EnumAbnormalType.DeleteProduct;
            var dal = new EntityBaseDAL<PosOrderAbnormal>();
            dal.DeleteByWhere(string.Format(" orderNo='{0}' and storeId='{1}' and uploadStatus=0 and abnormalType='{2}'",
                EscapeSql(order.OrderNo), EscapeSql(ShareData.StoreId.ToString()), (int) enumAbnormalType));
        }

        private static string EscapeSql(string value)
        {
            // Each single quote is doubled so that a value stays inside its quoted SQL literal.
            // For example, O'1 becomes O''1. Null stays null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}

/*
 * Static conversions between database entities, DTOs and view or upload models, written mostly as
 * extension methods. Each method builds a new object from its inputs: single-item mappers copy
 * fields directly, list versions run the single mapper over every element, and aggregating helpers
 * group or weight rows. None of them keep state between calls, so they can be called in any order.
 * Several helpers turn a null input into an empty list or a neutral result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mapster;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Model.Algorithm;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Peripheral.BarcodeScales;
using MiveDor.Cashier.Model.Peripherals.BarcodeScales;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Product.Item;
using MiveDor.Cashier.Model.Promotion;

namespace MiveDor.Cashier.Model.Common.Converter
{
    /// <summary>
    /// 实体之间的转换
    /// </summary>
    public static class EntityConverter
    {
        /// <summary>
        /// 付款方式标识（Pmsign）转为支付方式：按MiveDorPaymentMethod上EnumMeta的Code匹配。
        /// 空标识为None，匹配不到的（如自建付款方式）为Other。
        /// </summary>
        public static MiveDorPaymentMethod ConvertToPaymentMethod(this string paymentSign)
        {
            // Null and empty signs are handled before the enum scan, so an empty sign can never
            // match a member whose Code is empty.
            if (string.IsNullOrEmpty(paymentSign))
            {
                return MiveDorPaymentMethod.None;
            }

            // Enum.GetValues returns members in ascending numeric order, so if two members share
            // the same Code, the one with the lower value wins.
            foreach (MiveDorPaymentMethod method in System.Enum.GetValues(typeof(MiveDorPaymentMethod)))
            {
                // The comparison is ordinal and case-sensitive, so a sign that differs only in
                // letter case falls through to Other. Members without meta give a null Code and
                // never match a non-empty sign.
                if (string.Equals(method.GetMeta()?.Code, paymentSign, StringComparison.Ordinal))
                {
                    return method;
                }
            }

            // This is reached only when no member's Code equals the sign.
            return MiveDorPaymentMethod.Other;
        }

        /// <summary>
        /// 把商品级优惠汇总为单据级优惠：同一优惠类型、促销（活动）及其单项的优惠金额相加
        /// </summary>
        public static List<OrderPreferential> ToOrderPreferentials(List<OrderItemPreferential> itemPreferentials)
        {
            // A null input gives an empty list rather than null, so callers can enumerate the
            // result directly.
            if (itemPreferentials == null)
            {
                return new List<OrderPreferential>();
            }

            // The anonymous-type key compares all seven fields by value. Two item rows merge only
            // when order, type, promotion, promotion item, activity, activity product and member
            // are all equal. Groups keep the order in which their keys first appear.
            return itemPreferentials
                .GroupBy(o => new
                {
                    o.OrderId,
                    o.PreferentialType,
                    o.PromotionId,
                    o.PromotionItemId,
                    o.ActivityId,
                    o.ActivityProductId,
                    o.MemberId
                })
                .Select(g =>
                {
                    // Every field except PreferentialAmount is taken from the group's first row.
                    // For example, rows with amounts 1.50 and 2.30 under the same key give one row
                    // of 3.80 that carries the first row's OrderNo, CreateDate and the rest.
                    var first = g.First();
                    return new OrderPreferential
                    {
                        TenantId = first.TenantId,
                        StoreId = first.StoreId,
                        OrderId = first.OrderId,
                        OrderNo = first.OrderNo,
                        OrderType = first.OrderType,
                        Finishdate = first.Finishdate,
                        PreferentialType = first.PreferentialType,
                        PreferentialAmount = g.Sum(o => o.PreferentialAmount),
                        PromotionId = first.PromotionId,
                        PromotionMode = first.PromotionMode,
                        PromotionItemId = first.PromotionItemId,
                        ActivityId = first.ActivityId,
                        ActivityType = first.ActivityType,
                        ActivityProductId = first.ActivityProductId,
                        MemberId = first.MemberId,
                        MemberNo = first.MemberNo,
                        CreateUserId = first.CreateUserId,
                        CreateUser = first.CreateUser,
                        CreateDate = first.CreateDate
                    };
                })
                .ToList();
        }

        /// <summary>
        /// 以应收金额为权重的分配项，Id为订单项Id
        /// </summary>
        public static List<WeightedItem> ToWeightedItemsReceivableAmountBased(List<PosOrderItem> orderItems)
        {
            // Produces one weighted item per order item, in the same order. The order item Id
            // becomes the string key, so a later allocation result can be matched back to the
            // item.
            return orderItems.Select(o => new WeightedItem
            {
                Id = o.Id.ToString(),
                WeightedValue = o.Receivableamount
            }).ToList();
        }

        /// <summary>
        /// 以原价金额（售价×数量）为权重的分配项，Id为订单项Id
        /// </summary>
        public static List<WeightedItem> ToWeightedItemsOriginalAmountBased(this List<PosOrderItem> orderItems)
        {
            // Same shape as the receivable-based list, but the weights come from Totalamount.
            // Shares allocated this way follow pre-discount amounts rather than amounts due.
            return orderItems.Select(o => new WeightedItem
            {
                Id = o.Id.ToString(),
                WeightedValue = o.Totalamount
            }).ToList();
        }

        /// <summary>
        /// 商品信息转为带特价的商品；有特价促销时带上特价及其起止时间
        /// </summary>
        public static ExtProduct ToExtProduct(ProductInfoDto source, PromotionItem specialPromotionItem)
        {
            // Mapster creates a new ExtProduct and fills the members it can match from the source.
            var product = source.Adapt<ExtProduct>();
            // Without a special-price promotion, the three special fields keep whatever the
            // mapping produced.
            if (specialPromotionItem != null)
            {
                product.SpecialPrice = specialPromotionItem.SpecialPrice;
                product.SpecialStartTime = specialPromotionItem.PromotionStartDate;
                product.SpecialEndTime = specialPromotionItem.PromotionEndDate;
            }
            return product;
        }

        /// <summary>
        /// 交班记录及其付款项转为上传的交班小票
        /// </summary>
        public static ShiftTicketsUploadModelV2 ToShiftTicketsUploadModelV2(PosShiftLog shiftLog, List<ShiftItem> shiftItems)
        {
            // Shift log fields are copied one to one. A null shiftItems list is replaced with an
            // empty list, so the upload model always holds a list.
            return new ShiftTicketsUploadModelV2
            {
                id = shiftLog.ID,
                tenantId = shiftLog.TenantID,
                storeId = shiftLog.StoreID,
                storeNo = shiftLog.Storeno,
                workerId = shiftLog.WorkerID,
                workerNo = shiftLog.Workerno,
                workerName = shiftLog.Workername,
                shiftNo = shiftLog.No,
                shiftName = shiftLog.Name,
                startTime = shiftLog.Starttime,
                firstDealTime = shiftLog.Firstdealtime,
                endDealTime = shiftLog.Enddealtime,
                shiftTime = shiftLog.Shifttime,
                posNo = shiftLog.Posno,
                deviceId = shiftLog.DeviceId,
                deviceName = shiftLog.DeviceName,
                ip = shiftLog.Ip,
                imprest = shiftLog.Imprest,
                actualAmount = shiftLog.ActualAmount,
                shiftAmount = shiftLog.ShiftAmount,
                memo = shiftLog.Memo,
                mallIncluded = shiftLog.MallIncluded,
                productIncluded = shiftLog.ProductIncluded,
                shiftItems = shiftItems ?? new List<ShiftItem>()
            };
        }

        /// <summary>
        /// 商品信息转为可勾选的商品。开启称重单位显示时，计重商品的价格换算为该单位的单价，单位显示为该单位。
        /// </summary>
        public static SelectProductModel ToSelectProductModel(ProductInfoDto info, bool isCheckWeightUnit, EnumShowMode showMode, string weightUnitName, bool showSpec)
        {
            // All three conditions must hold. Example: isCheckWeightUnit true, a Weight product
            // and a unit name of "kg" switches unit and prices, while a Count product or an empty
            // unit name keeps puName and the stored prices.
            var useWeightUnit = isCheckWeightUnit && info.WeightWay == WeightWay.Weight && !string.IsNullOrEmpty(weightUnitName);
            // The row id is the spec id as a string, so each spec forms its own row. Sale and VIP
            // prices are converted together, so both follow the same unit. createDate uses a
            // 24-hour format, and inventoryNum drops trailing zeros, so 12.5000 gives "12.5" and 3
            // gives "3".
            return new SelectProductModel
            {
                id = info.SpecId.ToString(),
                specId = info.SpecId,
                specName = info.SpecName,
                productId = info.ProductId,
                subNo = info.SubNo,
                productBarCode = info.BarCode,
                prodtceName = ProductHelper.GetShowName(info.pName, info.SpecName, showSpec),
                mnemonicCode = info.MnemonicCode,
                steelyardCode = info.SteelyardCode,
                productUnit = useWeightUnit ? weightUnitName : info.puName,
                productUnitId = info.UnitId,
                salePrice = useWeightUnit ? PriceHelper.ComputeUnitPrice(info.WeightWay, info.SalePrice, weightUnitName) : info.SalePrice,
                vipPrice = useWeightUnit ? PriceHelper.ComputeUnitPrice(info.WeightWay, info.VipPrice, weightUnitName) : info.VipPrice,
                productCatorgryId = info.CategoryId.ToString(),
                CategoryPath = info.CategoryPath,
                CategoryName = info.CategoryName,
                weightWay = (int)info.WeightWay,
                Expire = info.Expire,
                expireDays = info.ExpireDays,
                ExpireDescription = ProductHelper.BuildExpireDescription(info.Expire, info.ExpireDays),
                productArea = info.ProductArea,
                createDate = info.CreateDate.ToString("yyyy-MM-dd HH:mm:ss"),
                BrandId = info.BrandId,
                BrandName = info.BrandName,
                SupplierId = info.SupplierId,
                SupplierCode = info.SupplierCode,
                SupplierName = info.SupplierName,
                PurchaseSpec = info.PurchaseSpec,
                labelNo = info.BarcodeLabel,
                coverImageAddress = info.CoverImageAddress,
                inventoryNum = info.invQuantity.ToString("0.###")
            };
        }

        /// <summary>
        /// 批量转为可勾选的商品
        /// </summary>
        public static List<SelectProductModel> ToSelectProductModels(List<ProductInfoDto> infos, bool isCheckWeightUnit, EnumShowMode showMode, string weightUnitName, bool showSpec)
        {
            // Output order matches input order, and the same flags apply to every element.
            return infos.Select(o => ToSelectProductModel(o, isCheckWeightUnit, showMode, weightUnitName, showSpec)).ToList();
        }

        /// <summary>
        /// 条码秤的失败操作结果，带上秤的标识信息（条码秤为null时只有失败状态）
        /// </summary>
        public static ScaleItemOperateResult ToScaleItemResultFailed(this BarcodeScaleItem scaleItem, string errorMessage = null)
        {
            // Success is always false here. When there is no scale item, only the message is set.
            var result = new ScaleItemOperateResult
            {
                Success = false,
                ErrorMessage = errorMessage
            };
            // Because this is an extension method, it can be called on a null scale item. In that
            // case the identity fields keep their defaults.
            if (scaleItem != null)
            {
                result.Id = scaleItem.Id;
                result.Name = scaleItem.Name;
                result.ScaleModel = scaleItem.ScaleModel;
                result.IpAddress = scaleItem.IpAddress;
                result.Port = scaleItem.Port;
                result.EnableHotKey = scaleItem.EnableHotKey;
            }
            return result;
        }

        /// <summary>
        /// 条码秤的失败操作结果，错误消息取自异常
        /// </summary>
        public static ScaleItemOperateResult ToScaleItemResultFailed(this BarcodeScaleItem scaleItem, Exception exception)
        {
            // A null exception passes a null message to the other overload.
            return scaleItem.ToScaleItemResultFailed(exception?.GetFriendlyMessage());
        }

        /// <summary>
        /// 分类商品数转为分类树节点（不含下级节点）
        /// </summary>
        public static TreeViewCategoryModel ToTreeViewCategoryModel(this CategoryProductCountItemDto countItem)
        {
            // Numeric ids become strings, and no child nodes are attached. Building the tree is
            // left to the caller.
            return new TreeViewCategoryModel
            {
                id = countItem.CategoryId.ToString(),
                parentId = countItem.ParentId.ToString(),
                pcName = countItem.CategoryName,
                pcNo = countItem.CategoryNo,
                pcLevel = countItem.Level,
                categoryPath = countItem.CategoryPath,
                productCount = countItem.ProductCount
            };
        }

        /// <summary>
        /// 数据字典的子项转为选项，按显示序号排序
        /// </summary>
        public static List<UploadSubjectInfoMode> ToUploadSubjectInfoModeList(this List<SystemSetting> settings)
        {
            // A null list gives an empty list.
            if (settings == null)
            {
                return new List<UploadSubjectInfoMode>();
            }

            // OrderBy is a stable sort, so entries with equal showNumber keep their input order.
            return settings.OrderBy(o => o.showNumber).Select(o => new UploadSubjectInfoMode
            {
                Id = o.ID,
                Key = o.baseKey,
                Name = o.baseName,
                Value = o.baseValue,
                ShowNumber = o.showNumber
            }).ToList();
        }
    }
}

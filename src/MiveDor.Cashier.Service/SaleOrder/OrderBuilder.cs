/*
 * Static factory methods that turn POS runtime data into the entities of a sale: an order header,
 * its line items, per-item preferential records, payment details and the order-pay rows made from
 * them, and error or pending-order records for payments that need follow-up. Each method creates a
 * new entity with a fresh IdWorker id and fills tenant, store and user data from Global.UserInfo
 * or ShareData at the moment it is called. The calls build on each other: BuildEntireOrder first
 * creates the header, BuildOrderItem copies the header's id, number, type and store into each
 * item, and BuildItemPreferential reads the item's current Price and Amount. The Build*PayDetail
 * methods produce a PayDetail that BuildOrderPay then turns into a PosOrderPay row for an order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Interop.SysHosting;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Common.Converter;
using MiveDor.Cashier.Model.Content;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Member;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Service.PayService;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Dtos.Enums;
using NLog;

namespace MiveDor.Cashier.Service.SaleOrder
{
    /// <summary>
    /// 订单构建器（OrderBuilder）
    /// </summary>
    public static class OrderBuilder
    {
        /// <summary>
        /// NLog 记录器
        /// </summary>
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Creates a new order header wrapped in an EntireOrder with empty item, pay and discount
        /// lists. Every amount, quantity and counter starts at zero, or at one for Trycount, so
        /// later steps fill them in. Member fields are a snapshot of the passed member; with a null
        /// member the numbers become 0 and the strings "", except Membermobileno, which stays null.
        /// The sale, create and modify dates share one timestamp string.
        /// </summary>
        public static EntireOrder BuildEntireOrder(
            PosWarehouseList warehouse,
            LocalInfo localInfo,
            PosShiftLog shift,
            QueryMemberModel member,
            SaleOrderType orderType,
            string queueNumber = "",
            PosOrder originalOrder = null)
        {
            // 使用当前仓库信息
            var warehouseId = warehouse.ID;
            // Stored on the order as Ismember 1 or 0, not as a bool.
            var isMember = member != null;
            // Read once so that Saledate, Createdate and Modifydate hold exactly the same string.
            var now = DateTime.Now.ToDateTimeString();
            // Only ReturnGoodsOrder takes the return numbering; every other SaleOrderType,
            // including any other non-sale type, takes SysOrderType.Sale numbering.
            var orderNo = OrderNoUtil.GetOrderNo(orderType == SaleOrderType.ReturnGoodsOrder ? SysOrderType.ReturnGoodsOrder : SysOrderType.Sale);
            // Pre and after values both start from the member's current state. Prepoint and
            // Aftpoint are both totalPoint, and PreCardAmount and Aftamount are both
            // totalBalanceAmount, so the order shows no point or balance change until payment
            // updates it. PlusDiscount is the member's plusDiscount converted by NumberUtil only
            // when isPlusMemberPrice is true; otherwise it is 1. CancelTime holds
            // Consts.NullDateTime formatted as a string instead of being left empty.
            var order = new PosOrder
            {
                Orderno = orderNo,
                ReversedOrderNo = orderNo.Reverse(),
                Id = IdWorker.Instance.nextId(),
                TenantID = Global.UserInfo.user_info.tenantId,

                // 门店信息
                StoreID = Global.UserInfo.user_info.storeId,
                Storeno = Global.UserInfo.user_info.storeCode,
                Storename = Global.UserInfo.user_info.storeName,
                Workername = Global.UserInfo.accountName,
                Workerno = Global.UserInfo.merchantName,
                Posno = Global.UserInfo.user_info.posNo,
                // 设备信息
                Devicename = localInfo.ComputerName,
                DeviceId = localInfo.DeviceId,
                Macaddress = localInfo.MacAddress,
                Ipaddress = localInfo.Ip,

                // 订单基本信息
                WorkerId = Global.UserInfo.userId.ToLong(),
                Salesname = Global.UserInfo.accountName,
                Saledate = now,
                ShiftID = shift.ID, //班次
                Shiftno = shift.No,
                Shiftname = shift.Name,

                // 会员
                Ismember = isMember ? 1 : 0,
                MemberID = member?.id ?? 0,
                MemberlevelId = member?.memberLevelId ?? 0,
                Memberno = member?.memberNo ?? "",
                Membername = member?.mname ?? "",
                Membermobileno = member?.mobile,
                Cardfaceno = member?.cardNo ?? "",
                Prepoint = member?.totalPoint ?? 0,
                Aftpoint = member?.totalPoint ?? 0,
                Addpoint = 0,
                PreCardAmount = member?.totalBalanceAmount ?? 0,
                Aftamount = member?.totalBalanceAmount ?? 0,
                Postway = OrderReceiveType.office,
                Ordersource = OrderSource.StoreReceive,
                OrderType = orderType,
                PaidCardAmount = 0,
                Refundpoint = 0,
                Printstatus = 0,
                Printtimes = 0,
                Uploadstatus = 0,
                Uploadmessage = "",
                Trycount = 1,
                Uploadtime = "",
                Remark = "",
                Freightamount = 0,
                Orgtradeno = "",
                OrgtradeID = 0,
                Refundcause = "",
                OrderPayNo = "",
                ChannelPayNo = "",
                OrderRefundNo = "",
                ChannelRefundNo = "",
                VerificationStatus = OrderVerificationStatus.AllVerified,
                WarehouseID = warehouseId,
                Createdate = now,
                ActualReceivable = 0,
                Amount = 0,
                Changeamount = 0,
                CouponAmount = 0,
                FreightAmountOff = 0,
                OriginalFreightAmount = 0,
                PlusDiscountAmount = 0,
                TotalAmount = 0,
                Discountamount = 0,
                Invoicedamount = 0,
                Malingamount = 0,
                Paidamount = 0,
                Receivableamount = 0,
                Receivedamount = 0,
                Createuser = Global.UserInfo.accountName,

                // 初始化其他字段
                Finishdate = "",
                Index = 0,
                IsChecked = false,
                Isplus = member?.isPlusMember ?? false,
                IsPlusPrice = false,
                PlusDiscount = member?.isPlusMemberPrice == true ? NumberUtil.ConvertPercentageToDecimal(member.plusDiscount) : 1,
                IsQuickOrder = false,
                MallOrderId = 0,
                MallOrderNo = "",
                Modifydate = now,
                Modifyuser = Global.UserInfo.accountName,
                Paymentstatus = TradeStatus.NotStart,
                SerialNo = 0,
                Totalquantity = 0,
                CancelUserId = 0,
                CancelTime = Consts.NullDateTime.ToString("yyyy-MM-dd HH:mm:ss"),
                BusinessStatus = OrderBusinessStatus.Unfinished,
                CancelReason = "",
                HasMobilePay = false,
                QueueNumber = queueNumber,
                ConsumeRewardState = TaskHandleStatus.UnCalculate,
                ConsumeRewardCouponsJson = "",
                MaskedMemberIdentity = "",
            };


            // 有上单	
            if (originalOrder != null)
            {
                // Only the three salesman fields carry over from the previous order; every other
                // field of the new order stays as set above.
                order.SalesmanId = originalOrder.SalesmanId;
                order.SalesmanName = originalOrder.SalesmanName;
                order.SalesmanNo = originalOrder.SalesmanNo;
            }

            // MemberInfo holds the same member object passed in, so later changes to it through
            // either reference are visible through both.
            var entireOrder = new EntireOrder
            {
                OrderInfo = order,
                OrderItems = new List<PosOrderItem>(),
                OrderPays = new List<PosOrderPay>(),
                OrderDiscount = new List<PosOrderDiscount>(),
                MemberInfo = member
            };

            // Logs the type description, the new order number and the shift id for each order
            // created.
            _logger.Info($"生成新订单，类型：{orderType.GetDescription()}，单号：{order.Orderno}，班次ID：{shift.ID}");

            return entireOrder;
        }

        /// <summary>
        /// Creates one line item for a product on the given order. The item gets its own id and
        /// copies OrderID, Orderno, OrderType, StoreId and Finishdate from the order as they are
        /// now. Price, Saleprice and RawSalePrice all start at the product's salePrice. Quantity,
        /// every amount, discount and point value start at zero, and every promotion flag starts as
        /// false or None, so the caller must set quantity and recalculate amounts before the item
        /// has any value. Saledate, Createdate and Modifydate each read DateTime.Now separately, so
        /// they can differ slightly. Createuser comes from ShareData.UserName while Modifyuser
        /// comes from Global.UserInfo.accountName.
        /// </summary>
        public static PosOrderItem BuildOrderItem(
            PosOrder order,
            PosProductModelDto product,
            OrderItemAddSource addSource)
        {
            //订单明细
            var orderItem = new PosOrderItem
            {
                showName = product.showName,

                // === 基本主键标识 ===
                Id = IdWorker.Instance.nextId(),

                // === 商品基本信息 ===
                Productname = product.name,
                RawSalePrice = product.salePrice,    //商品的原始售价，在保存订单后就属于历史遗留字段
                Saleprice = product.salePrice,       //等于 Price（商品单价）
                ProductID = product.id,
                Barcode = product.barCode,
                Vipprice = product.vipPrice,
                VipPrice1 = product.vipPrice,
                VipPrice2 = product.vipPrice2,
                VipPrice3 = product.vipPrice3,
                VipPrice4 = product.vipPrice4,
                VipPrice5 = product.vipPrice5,

                // === 租户与分类信息 ===
                TenantID = Global.UserInfo.user_info.tenantId,
                Producttype = product.ptype,
                Subno = product.subNo,
                SpecID = product.specId,
                Specname = product.specName,
                CategoryID = product.categoryId,
                Categoryname = product.categoryName,
                Categoryno = product.categoryNo,
                BrandID = product.brandId,
                Brandname = product.brandName,
                Weightway = product.weightWay,
                SupplierID = product.supplierId,
                Suppliername = product.supplierName,

                // === 操作员与销售人员 ===
                WorkerId = Global.UserInfo.userId.ToLong(),
                Salesname = Global.UserInfo.accountName,
                Saledate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                UID = product.unitId,
                UnitName = product.unitNameOld,
                SortOrder = 999,

                // === 定价相关 ===
                Managertype = (ManagerType)product.Managertype,
                Pointflag = product.pointFlag,
                Pointvalue = product.pointValue,
                CategoryPath = product.categoryPath,
                PriceVolatile = product.TimePriceFlag,


                // === 订单明细类型与来源 ===
                AddSource = addSource,
                ActivityId = 0,
                ActivityProductId = 0,
                ActivityType = MarketingActivityType.None,
                ActualReceivable = 0,
                Addpoint = 0,
                CanUseCoupon = true,
                CanRewardPoint = true,
                CouponAmount = 0,
                Createdate = DateTime.Now.ToDateTimeString(),
                Createuser = ShareData.UserName,

                // === 折扣 ===
                Discountamount = 0,
                Ext1 = "",
                Finishdate = order.Finishdate,
                FirstPreferentialType = PreferentialType.None,

                // === 数量与金额 ===
                TotalQuantity = 0,
                Quantity = 0,
                Giftquantity = 0,  //赠送数量
                Giftamount = 0,  //赠送金额
                Price = product.salePrice,
                Totalamount = 0,

                // === 营销活动与优惠标记 ===
                IsGive = false,
                IsMemberPrice = false,
                IsNoBarCodeProduct = product.barCode == "999999" || product.barCode == "999998",
                IsPlusPrice = false,
                IsPreferential = false,
                IsImplicitPreferential = false,
                IsPreferentialAffiliated = false,
                IsPromotion = false,
                IsActivity = false,
                IsManualPrice = false,
                PromotionMode = PromotionMode.None,
                EquivalentDiscount = 0,
                ManualItemPreferentialValue = 0,
                IsShowSalePrice = false,
                Malingamount = 0,

                // === 会员与状态 ===
                MallOrderItemId = 0,
                MemberDiscount = 0,
                MemberPriceType = MemberLevelPriceType.None,

                // === 修改信息 ===
                Modifydate = DateTime.Now.ToDateTimeString(),
                Modifyuser = Global.UserInfo.accountName,

                // === 关联与编码 ===
                OrderID = order.Id,
                Orderno = order.Orderno,
                OrderType = order.OrderType,
                OrgitemID = 0,
                PackingCode = "",
                PackingCodeType = BarCodeType.None,
                IsPricedByAmount = false,
                ParentID = 0,

                // === 优惠系统 ===
                PlusDiscount = 0,
                PlusDiscountAmount = 0,
                PlusPriceType = PlusVipPriceType.None,
                PreferentialCount = 0,
                Promotioninfo = "",

                // === 应收 / 积分 ===
                Receivableamount = 0,
                Amount = 0,
                Refundpoint = 0,
                Remark = "",
                Rquantity = 0,
                Ramount = 0,
                Stockflag = product.stockFlag,
                StoreId = order.StoreID,
                SubItemWeight = 0,
                UseCouponCode = "",
                UseCouponId = 0,
                ManualWholePreferentialType = PreferentialType.None,
                ManualItemPreferentialType = PreferentialType.None,
                PreferentialShareds = new List<OrderItemPreferential>(),
                ManualWholePreferentialValue = 0,
                WholePromotionType = PreferentialType.None,
                RemainingPayShareAmount = 0,

                FinalVolatileMemberPrice = product.FinalVolatileMemberPrice,
                VolatileMemberLevelId = product.VolatileMemberLevelId,
                minPrice = product.minPrice,
                maxPrice = product.maxPrice,
                allowDecimal = product.allowDecimal,
                IsJinPrice = product.IsJinPrice,
                StorageAddress = ResourceUtil.BuildOssmapImageUrl(product.storageAddress),
                StockQuantity = product.stockQuantity,
                OverSellFlag = product.overSellFlag,
                ChildProduct = product.ChildProduct,
                PackageType = product.packageType,
                SpecType = product.specType,

                MasterId = product.MasterId,
                MasterSpecId = product.MasterSpecId,
                MasterInvQuantity = product.MasterInvQuantity,
                MasterOverSellFlag = product.MasterOverSellFlag,
                MasterPuName = product.MasterPuName
            };
            // PreferentialShareds starts as an empty list, never null. IsNoBarCodeProduct is true
            // only for the two literal barcodes "999999" and "999998".
            return orderItem;
        }

        /// <summary>
        /// Records one price change on an order item. The caller passes the values from before the
        /// change (prePrice, preAmount), and the values after it are read from orderItem at call
        /// time, so the item must already hold its new Price and Amount. The optional arguments
        /// only fill the promotion, previous-preferential and authoriser fields, which default to
        /// 0, "", None or ProductScope.All when they are null.
        /// </summary>
        public static OrderItemPreferential BuildItemPreferential(
            PosOrderItem orderItem,
            PreferentialType preferentialType,
            decimal prePrice,
            decimal preAmount,
            decimal discount,
            string promotionInfo,
            string promotionBrief,
            string giveReason,
            PromotionItem promotionItem = null,
            OrderItemPreferential lastPreferential = null,
            PosWorker accreditor = null)
        {
            // The record gets its own id, while its tenant, store, order and product keys all come
            // from the item.
            var orderItemPreferential = new OrderItemPreferential();
            orderItemPreferential.Id = IdWorker.Instance.nextId();
            orderItemPreferential.TenantId = orderItem.TenantID;
            orderItemPreferential.StoreId = orderItem.StoreId;
            orderItemPreferential.OrderId = orderItem.OrderID;
            orderItemPreferential.OrderNo = orderItem.Orderno;
            orderItemPreferential.OrderItemId = orderItem.Id;
            orderItemPreferential.OrderType = orderItem.OrderType;
            // The item's Finishdate string is parsed into a DateTime. On a new order that string
            // is "", because BuildEntireOrder sets it that way and BuildOrderItem copies it.
            orderItemPreferential.Finishdate = orderItem.Finishdate.ToDateTime();
            orderItemPreferential.ProductId = orderItem.ProductID;
            orderItemPreferential.SpecId = orderItem.SpecID;
            // CategoryID is converted with ToLong because the record stores it as a long.
            orderItemPreferential.CategoryId = orderItem.CategoryID.ToLong();
            orderItemPreferential.CategoryPath = orderItem.CategoryPath;

            // 设置优惠策略基本信息

            orderItemPreferential.PreferentialType = preferentialType;

            // The pricing-way fields are always None here, whatever the preferential type.
            orderItemPreferential.PricingWay = PreferentialPricingWay.None;
            orderItemPreferential.PricingWayCategory = PreferentialPricingWayCategory.None;

            // The before and after pairs let the record show the effect of this one step on its
            // own.
            orderItemPreferential.PrePrice = prePrice;
            orderItemPreferential.PreAmount = preAmount;
            orderItemPreferential.DiscountValue = discount;
            // This is the before amount minus the item's amount now. For example, preAmount 20.00
            // with Amount 16.00 gives 4.00; if the amount went up instead, the result is negative.
            orderItemPreferential.PreferentialAmount = preAmount - orderItem.Amount;
            orderItemPreferential.PostPrice = orderItem.Price;
            orderItemPreferential.PostAmount = orderItem.Amount;

            // 关联促销活动
            orderItemPreferential.PromotionId = promotionItem?.PromotionId ?? 0;
            // With no promotion item, the id, mode and item id fields fall back to 0, None and 0.
            orderItemPreferential.PromotionMode = promotionItem?.Mode ?? PromotionMode.None;
            orderItemPreferential.PromotionItemId = promotionItem?.Id ?? 0;

            // 关联优惠活动的描述信息
            orderItemPreferential.PromotionInfo = promotionInfo;

            // 关联营销活动
            orderItemPreferential.ActivityId = 0;
            // The marketing-activity fields are always cleared here, even when the item itself
            // carries activity data.
            orderItemPreferential.ActivityProductId = 0;
            orderItemPreferential.ActivityType = MarketingActivityType.None;

            // 会员相关
            orderItemPreferential.MemberId = 0;
            // The member fields are always 0 and "", whatever member the order has.
            orderItemPreferential.MemberNo = "";

            // Stores a DateTime value, while the item and order keep their dates as strings.
            orderItemPreferential.CreateDate = DateTime.Now;
            // The creating user is copied from the item, so it matches the Createuser set in
            // BuildOrderItem.
            orderItemPreferential.CreateUser = orderItem.Createuser;
            orderItemPreferential.CreateUserId = 0;

            // The brief of this step becomes the LastPreferentialBrief of the next record when
            // this record is passed on as lastPreferential.
            orderItemPreferential.PreferentialBrief = promotionBrief;
            // Links this step to the previous preferential on the item. With none, the fields are
            // None and "".
            orderItemPreferential.LastPreferentialType = lastPreferential?.PreferentialType ?? PreferentialType.None;
            orderItemPreferential.LastPreferentialBrief = lastPreferential?.PreferentialBrief ?? "";

            // 授权员信息
            orderItemPreferential.AccreditUserId = accreditor?.ID ?? 0;
            // When no authorising worker is given, the id is 0 and the name is "".
            orderItemPreferential.AccreditUser = accreditor?.Uname ?? "";

            // 优惠受众信息
            orderItemPreferential.GiveReason = giveReason;
            // With no promotion item, the scope defaults to All products.
            orderItemPreferential.Scope = promotionItem?.Scope ?? ProductScope.All;
            return orderItemPreferential;
        }

        /// <summary>
        /// 构建订单支付明细
        /// 根据支付详情补充订单ID、订单号、支付时间等属性
        /// </summary>
        /// <param name="payDetail">支付详情</param>
        /// <param name="order">订单明细</param>
        /// <param name="payStatus">支付状态</param>
        /// <returns>完整的订单支付明细对象</returns>
        public static PosOrderPay BuildOrderPay(PayDetail payDetail, PosOrder order, PayStatus payStatus)
        {
            // One timestamp is shared by PayTime, FinishDate, Createdate and Modifydate.
            var now = DateTime.Now.ToDateTimeString();
            // PaidAmount is Amount plus ChangeAmount, which is the money actually handed over.
            // With the cash detail from BuildCashPayDetailFully for face 100 and receivable 86,
            // Amount is 86 and ChangeAmount is 14, so PaidAmount is 100. No and PayNo both take
            // PmSign. PointFlag is true only when PmSign is "08". OrderType is always Normal,
            // whatever the order's type. CardPreAmount and PreAmount both take the same value.
            // Null gift-card strings become "".
            var posOrderPay = new PosOrderPay
            {
                Id = IdWorker.Instance.nextId(),
                PaymentMethodId = payDetail.PaymentMethodId,
                PaymentMethod = payDetail.PaymentMethod,
                StoreId = order.StoreID,
                TenantId = order.TenantID,

                OrderID = order.Id,
                OrderNo = order.Orderno,
                PayCode = payDetail.PayCode,
                TerminalTime = payDetail.TerminalTime,
                TerminalTrace = payDetail.TerminalTrace,
                Name = payDetail.PmName,
                No = payDetail.PmSign,
                PayNo = payDetail.PmSign,
                PaidAmount = payDetail.Amount + payDetail.ChangeAmount,
                Amount = payDetail.Amount,
                Status = (int)payStatus,
                OrderType = SaleOrderType.Normal,
                PayTime = now,
                FinishDate = now,
                ChangeAmount = payDetail.ChangeAmount,
                WalletAmount = payDetail.WalletAmount,
                MemberId = payDetail.MemberId,
                MemberNo = payDetail.MemberNo,
                MemberMobileNo = payDetail.MemberMobileNo,
                MemberName = payDetail.MemberName,
                CardNo = payDetail.CardNo,
                AppId = payDetail.AppId,
                OpenId = payDetail.OpenId,
                CardPreAmount = payDetail.PreAmount,
                CardAftAmount = payDetail.PostAmount,

                PointFlag = payDetail.PmSign == "08",
                Cardprepoint = payDetail.Cardprepoint,
                CardChangePoint = payDetail.CardChangePoint,
                CardAftPoint = payDetail.CardAftPoint,
                PointExchangeRule = payDetail.PointExchangeRule,

                OrderPayNo = payDetail.OrderPayNo,
                ChannelPayNo = payDetail.ChannelPayNo,
                OrderRefundNo = payDetail.OrderRefundNo,
                ChannelRefundNo = payDetail.ChannelRefundNo,

                PayChannelAccount = payDetail.PayChannelAccount,
                PayChannelSign = payDetail.PayChannelSign,

                PreAmount = payDetail.PreAmount,
                PostAmount = payDetail.PostAmount,

                CouponId = payDetail.CouponId,
                CouponChannel = payDetail.CouponChannel,
                MasterCouponId = payDetail.MasterCouponId,
                CouponName = payDetail.CouponName,
                CouponNo = payDetail.CouponNo,

                SelfSuperposition = payDetail.SelfSuperposition,
                SuperpositionQuantity = payDetail.SuperpositionQuantity,
                OuterSuperposition = payDetail.OuterSuperposition,

                MaxAmount = payDetail.MaxAmount,
                FaceAmount = payDetail.FaceAmount,

                Createdate = now,
                Createuser = order.Createuser,
                Modifyuser = order.Modifyuser,
                Modifydate = now,

                MemberLevelId = payDetail.MemberLevelId,
                ShiftId = order.ShiftID,
                ShiftNo = order.Shiftno,
                ShiftName = order.Shiftname,
                Memo = "",
                OrgpayID = 0,
                Ramount = 0,
                SortOrder = 999,

                MemberCardPassword = payDetail.MemberCardPassword,
                GiftCardId = payDetail.GiftCardId,
                GiftCardNo = payDetail.GiftCardNo ?? "",
                GiftCardChipNo = payDetail.GiftCardChipNo ?? "",
                GiftCardName = payDetail.GiftCardName ?? "",
                pmIntegral = payDetail.pmIntegral,
                Tag = payDetail.Tag,
                CardDeductResult = payDetail.CardDeductResult,
                PaymentType = "",
                PaymentTypeCode = "",
                ThridPayContent = ""
            };

            // Only school payments get ThridPayContent, set to the JSON of
            // ShareData.SchoolTerminalPara, which is null when that is null. For every other
            // method it stays "".
            if (posOrderPay.PaymentMethod == MiveDorPaymentMethod.SchoolPay)
            {
                posOrderPay.ThridPayContent = ShareData.SchoolTerminalPara?.ToJson();
            }

            return posOrderPay;
        }

        /// <summary>
        /// For a scan payment, Amount is the amount actually paid in and FaceAmount is the
        /// receivable, so the two can differ. PayChannelSign is always "mivedor", and the code,
        /// type and terminal trace and time are copied from the pay context.
        /// </summary>
        public static PayDetail BuildScanPayDetail(MiveDorPosPayMode payModel, decimal receivableAmount, decimal paidinAmount, PayContext payContext)
        {
            var payDetail = BuildBasicPayDetail(payModel);
            payDetail.Amount = paidinAmount;
            payDetail.FaceAmount = receivableAmount;
            payDetail.PayChannelSign = "mivedor";
            payDetail.PayCode = payContext.PayCode;
            payDetail.PaymentType = payContext.PayType;
            payDetail.TerminalTime = payContext.TerminalTime;
            payDetail.TerminalTrace = payContext.TerminalTrace;
            return payDetail;
        }

        /// <summary>
        /// The card balance after payment is worked out here: a totalBalanceAmount of 200 and an
        /// amount of 50 give a PostAmount of 150. PreAmount is not set. CardAftPoint is the
        /// member's current total, so paying by card does not change points here. The member must
        /// be non-null, because it is dereferenced without a check.
        /// </summary>
        public static PayDetail BuildMemberCardPay(QueryMemberModel memberModel, PosPayMode payModel, decimal amount, string password = "")
        {
            var payDetail = BuildBasicPayDetail(payModel);
            payDetail.Amount = amount;
            payDetail.FaceAmount = amount;
            FillMemberOwningInfo(payDetail, memberModel);
            payDetail.PostAmount = memberModel.totalBalanceAmount - amount;
            payDetail.CardAftPoint = memberModel.totalPoint;
            payDetail.MemberCardPassword = password;
            return payDetail;
        }

        /// <summary>
        /// Copies the member's id, number, mobile, name and card number onto a pay detail. A null
        /// member throws.
        /// </summary>
        public static void FillMemberOwningInfo(PayDetail payDetail, QueryMemberModel member)
        {
            payDetail.MemberId = member.id;
            payDetail.MemberNo = member.memberNo;
            payDetail.MemberMobileNo = member.mobile;
            payDetail.MemberName = member.mname;
            payDetail.CardNo = member.cardNo;
        }

        /// <summary>
        /// Copies the same five member fields as the PayDetail overload, but onto a PosOrderPay row
        /// that already exists.
        /// </summary>
        public static void FillMemberOwningInfo(PosOrderPay pay, QueryMemberModel member)
        {
            pay.MemberId = member.id;
            pay.MemberNo = member.memberNo;
            pay.MemberMobileNo = member.mobile;
            pay.MemberName = member.mname;
            pay.CardNo = member.cardNo;
        }

        /// <summary>
        /// Throws through Assert when payModel is null, with the PaymentMethodMissing description
        /// as the message. Amount and FaceAmount are equal, so there is never any change.
        /// </summary>
        public static PayDetail BuildGeneralPayDetail(PosPayMode payModel, decimal amount)
        {
            Assert.NotNull(payModel, ErrorCode.PaymentMethodMissing.GetDescription());
            var payDetail = BuildBasicPayDetail(payModel);
            payDetail.Amount = amount;
            payDetail.FaceAmount = amount;
            return payDetail;
        }

        /// <summary>
        /// The whole face amount counts as paid, with no change. Use BuildCashPayDetailFully when
        /// the tendered cash can be more than the amount due.
        /// </summary>
        public static PayDetail BuildCashPayDetail(PosPayMode payMode, decimal faceAmount)
        {
            return BuildGeneralPayDetail(payMode, faceAmount);
        }

        /// <summary>
        /// Splits cash tendered into the paid amount and the change. Equal amounts pass the assert,
        /// so the message is only shown when the face amount is lower. With face 100 and receivable
        /// 86, Amount becomes 86 and ChangeAmount becomes 14. When they are equal, Amount stays the
        /// face amount and ChangeAmount is left at its default.
        /// </summary>
        public static PayDetail BuildCashPayDetailFully(PosPayMode payMode, decimal faceAmount, decimal receivableAmount)
        {
            Assert.True(faceAmount >= receivableAmount, "面额应大于应收金额");
            var payDetail = BuildCashPayDetail(payMode, faceAmount);
            if (faceAmount > receivableAmount)
            {
                payDetail.Amount = receivableAmount;
                payDetail.ChangeAmount = payDetail.FaceAmount - receivableAmount;
            }
            return payDetail;
        }

        /// <summary>
        /// Uses the same path as a general payment; the rounding name comes from the RoundType
        /// check in BuildBasicPayDetail.
        /// </summary>
        public static PayDetail BuildFractionTrimPayDetail(PosPayMode payMode, decimal amount)
        {
            return BuildGeneralPayDetail(payMode, amount);
        }

        /// <summary>
        /// Maps the payment sign to a method and copies the id, name, sign and Pmintegral.
        /// RoundType 1 replaces the display name with "抹角" and RoundType 2 with "抹分"; any other
        /// value keeps Pmname.
        /// </summary>
        private static PayDetail BuildBasicPayDetail(PosPayMode payModel)
        {
            var payDetail = new PayDetail
            {
                PaymentMethod = EntityConverter.ConvertToPaymentMethod(payModel.Pmsign),
                PaymentMethodId = payModel.ID,
                PmName = payModel.Pmname,
                PmSign = payModel.Pmsign,
                pmIntegral = payModel.Pmintegral
            };
            if (payModel.RoundType == 1)
            {
                payDetail.PmName = "抹角";
            }
            if (payModel.RoundType == 2)
            {
                payDetail.PmName = "抹分";
            }
            return payDetail;
        }

        /// <summary>
        /// This overload sets Amount and FaceAmount directly but skips the RoundType name override.
        /// Of the methods shown, only BuildPointPayDetail calls it.
        /// </summary>
        private static PayDetail BuildBasicPayDetail(PosPayMode payMode, decimal amount)
        {
            return new PayDetail
            {
                PaymentMethod = EntityConverter.ConvertToPaymentMethod(payMode.Pmsign),
                PaymentMethodId = payMode.ID,
                PmName = payMode.Pmname,
                PmSign = payMode.Pmsign,
                Amount = amount,
                FaceAmount = amount,
                pmIntegral = payMode.Pmintegral
            };
        }

        /// <summary>
        /// Records a points payment. Cardprepoint is the member's totalPoint and CardAftPoint is
        /// that total minus usedPoint; for example, 1000 points with 300 used leaves 700.
        /// CardChangePoint holds the points used and PointExchangeRule is stored as given.
        /// </summary>
        public static PayDetail BuildPointPayDetail(PosPayMode payMode, decimal amount, decimal usedPoint, string exchangeRule, QueryMemberModel member)
        {
            var payDetail = BuildBasicPayDetail(payMode, amount);
            FillMemberOwningInfo(payDetail, member);
            payDetail.PointExchangeRule = exchangeRule;
            payDetail.CardChangePoint = usedPoint;
            payDetail.Cardprepoint = member.totalPoint;
            payDetail.CardAftPoint = member.totalPoint - usedPoint;
            return payDetail;
        }

        /// <summary>
        /// Builds a sale error record from an order and one of its pay rows. The order amount,
        /// dates, pay number and terminal trace and time come from the order; only Amount,
        /// PaymentId and PaymentMethod come from the pay row.
        /// </summary>
        public static ErrorOrderModel BuildErrorOrder(PosOrder order, PosOrderPay orderPay)
        {
            var errorOrder = BuildErrorOrderCommon();
            errorOrder.BusinessType = TradeOrderType.Sale;
            errorOrder.OrderId = order.Id;
            errorOrder.OrderNo = order.Orderno;
            errorOrder.OrderAmount = order.Receivableamount;
            errorOrder.OrderCreateTime = order.Saledate;
            errorOrder.OrderPayNo = order.OrderPayNo;
            errorOrder.Amount = orderPay.Amount;
            errorOrder.PaymentId = orderPay.Id;
            errorOrder.PaymentMethod = orderPay.PaymentMethod;
            errorOrder.TerminalTrace = order.TerminalTrace;
            errorOrder.TerminalTime = order.TerminalTime;
            errorOrder.OutTradeNo = order.OutTradeNo;
            return errorOrder;
        }

        /// <summary>
        /// Builds a pending sale from the order plus a single pay row, which becomes the one entry
        /// in PayTypeInfoList. The pay code and terminal data are read from the order, not from the
        /// pay row.
        /// </summary>
        public static PendingOrder BuildPendingOrder(PosOrder order, PosOrderPay posOrderPays)
        {
            var pendingOrder = BuildPendingOrderCommon();
            pendingOrder.BusinessType = TradeOrderType.Sale;
            pendingOrder.OrderId = order.Id;
            pendingOrder.OrderNo = order.Orderno;
            pendingOrder.OrderAmount = order.Receivableamount;
            pendingOrder.OrderCreateTime = order.Saledate;
            pendingOrder.Remark = order.Remark;
            // A new collection is created each time, so pending orders never share a list.
            pendingOrder.PayTypeInfoList = new ObservableCollection<PayTypeInfo>();
            var payTypeInfo = new PayTypeInfo
            {
                PaymentType = posOrderPays.PaymentMethod,
                Amount = posOrderPays.Amount
            };
            pendingOrder.PayTypeInfoList.Add(payTypeInfo);
            pendingOrder.PayCode = order.PayCode;
            pendingOrder.TerminalTrace = order.TerminalTrace;
            pendingOrder.TerminalTime = order.TerminalTime;
            return pendingOrder;
        }

        /// <summary>
        /// Builds an error record for a recharge rather than a sale. The recharge id serves as both
        /// OrderId and PaymentId, its amount fills both OrderAmount and Amount, and the payment
        /// method is mapped from its pay method sign.
        /// </summary>
        public static ErrorOrderModel BuildPayVerification(RechargeModel rechargeModel)
        {
            var errorOrder = BuildErrorOrderCommon();
            errorOrder.BusinessType = TradeOrderType.Recharge;
            errorOrder.OrderId = rechargeModel.id;
            errorOrder.OrderNo = rechargeModel.orderNo;
            errorOrder.OrderAmount = rechargeModel.amount;
            errorOrder.OrderCreateTime = rechargeModel.createDate;
            errorOrder.OrderPayNo = rechargeModel.orderPayNo;
            errorOrder.Amount = rechargeModel.amount;
            errorOrder.PaymentId = rechargeModel.id;
            errorOrder.PaymentMethod = PayHelper.MapPaymentSignToPaymentType(rechargeModel.payMethodSign);
            return errorOrder;
        }

        /// <summary>
        /// Fills the fields shared by every error record from ShareData at call time. The record
        /// starts as Unverified with payment status NotStart, no verifier, a null VerifiedTime and
        /// empty strings, so a later check can verify it.
        /// </summary>
        public static ErrorOrderModel BuildErrorOrderCommon()
        {
            var errorOrder = new ErrorOrderModel();
            errorOrder.Id = IdWorker.Instance.nextId();
            errorOrder.TenantId = ShareData.TenantId;
            errorOrder.StoreId = ShareData.StoreId;
            errorOrder.PosId = ShareData.posId;
            errorOrder.DeviceId = ShareData.DeviceInfo.DeviceId;
            // ShiftGetter is called on each build, so the record takes whichever shift is current
            // at that moment.
            errorOrder.ShiftId = ShareData.ShiftGetter().ID;
            errorOrder.CreateUserId = ShareData.UserId;
            errorOrder.ModifyUserId = ShareData.UserId;
            errorOrder.CreateTime = DateTime.Now;
            errorOrder.CreateUserName = ShareData.UserName;
            errorOrder.ModifyTime = DateTime.Now;
            errorOrder.ModifyUserName = ShareData.UserName;
            errorOrder.ChannelPayNo = "";
            errorOrder.PaymentStatus = TradeStatus.NotStart;
            errorOrder.VerificationStatus = OrderVerificationStatus.Unverified;
            errorOrder.VerifiedShiftId = 0;
            errorOrder.VerifiedTime = null;
            errorOrder.VerifierId = 0;
            errorOrder.VerifierName = "";
            errorOrder.Remark = "";
            return errorOrder;
        }

        /// <summary>
        /// Fills the fields shared by pending orders from ShareData: ids, tenant, store, current
        /// shift and creator. Unlike error records, pending orders get no modify fields or status
        /// values here.
        /// </summary>
        public static PendingOrder BuildPendingOrderCommon()
        {
            var pendingOrder = new PendingOrder();
            pendingOrder.Id = IdWorker.Instance.nextId();
            pendingOrder.TenantId = ShareData.TenantId;
            pendingOrder.StoreId = ShareData.StoreId;
            pendingOrder.ShiftId = ShareData.ShiftGetter().ID;
            pendingOrder.CreateUserId = ShareData.UserId;
            pendingOrder.CreateTime = DateTime.Now;
            pendingOrder.CreateUserName = ShareData.UserName;
            return pendingOrder;
        }
    }
}

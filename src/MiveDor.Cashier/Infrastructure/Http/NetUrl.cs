namespace MiveDor.Cashier.Infrastructure.Http
{
    /// <summary>
    /// 接口url
    /// </summary>
    public class NetUrl
    {
        #region 账号激活相关

        /// <summary>
        /// 设备激活
        /// </summary>
        public const string DeviceActive = "/device/code/apply";

        /// <summary>
        /// 退出登录
        /// </summary>
        public const string loginOut = "account/posloginout";

        /// <summary>
        /// 登录
        /// </summary>
        public const string loginIn = "account/poslogin";

        /// <summary>
        /// 心跳
        /// </summary>
        public const string HeartBeat = "/account/heartbeat";

        #endregion 账号激活相关

        #region 增量下载

        /// <summary>
        /// 增量下载商品
        /// </summary>
        public const string DownloadProductIncremental = "product/incremental/download/list";

        /// <summary>
        /// 增量下载门店
        /// </summary>
        public const string IncrementalDownloadStore = "store/incremental/download/list";

        /// <summary>
        /// 增量下载仓库
        /// </summary>
        public const string IncrementalDownloadWarehouse = "warehouse/incremental/download/list";

        /// <summary>
        /// 增量下载商品分类
        /// </summary>
        public const string IncrementalDownloadProductCategory = "product/category/incremental/download/list";

        /// <summary>
        /// 增量下载商品品牌
        /// </summary>
        public const string IncrementalDownloadProductBrand = "product/brand/incremental/download/list";

        /// <summary>
        /// 增量下载商品单位
        /// </summary>
        public const string IncrementalDownloadProductUnit = "product/unit/incremental/download/list";

        /// <summary>
        /// 增量下载供应商
        /// </summary>
        public const string IncrementalDownloadSupplier = "supplier/incremental/download/list";

        /// <summary>
        /// 增量下载商品供应商绑定信息
        /// </summary>
        public const string IncrementalDownloadProductBinding = "productcontact/incremental/download/list";

        /// <summary>
        /// 增量下载商品码管理
        /// </summary>
        public const string IncrementalDownloadProductCode = "product-code/incremental/download/list";

        /// <summary>
        /// 增量下载优惠活动
        /// </summary>
        public const string IncrementalDownloadPromotion = "promotion/incremental/download/ordeLlist";

        /// <summary>
        /// 增量下载会员等级
        /// </summary>
        public const string IncrementalDownloadMemberLevel = "memberlevel/incremental/download/list";

        /// <summary>
        /// 增量下载会员
        /// </summary>
        public const string IncrementalDownloadMember = "member/incremental/download/list";

        /// <summary>
        /// 增量下载员工
        /// </summary>
        public const string IncrementalDownloadWorker = "user/incremental/download/list";

        /// <summary>
        /// 增量下载员工角色
        /// </summary>
        public const string IncrementalDownloadWorkerRole = "user/role/incremental/download";

        /// <summary>
        /// 增量下载支付方式
        /// </summary>
        public const string IncrementalDownloadPayments = "pay/master/incremental/download/listpaymaster";

        /// <summary>
        /// 增量下载系统配置
        /// </summary>
        public const string IncrementalDownloadSystemSetting = "system/setting/incremental/upload/list";

        /// <summary>
        /// 增量下载副屏广告信息
        /// </summary>
        public const string IncrementalDownloadViceScreen = "system/viceScreen/incremental/uploadAdInfo";

        /// <summary>
        /// 增量下载营销活动
        /// </summary>
        public const string IncrementalDownloadActivities = "marketingActivity/incremental/downloadActivity";

        /// <summary>
        /// 增量下载会员积分规则
        /// </summary>
        public const string IncrementalMemberPointRule = "/memberpointrule/incremental/download/list";

        #endregion

        #region 数据上传

        /// <summary>
        /// 上传交班信息
        /// </summary>
        public const string UploadShift = "user/v2/pos/shiftticket";

        /// <summary>
        /// 上传订单
        /// </summary>
        public const string UploadOrder = "order/upload";

        /// <summary>
        /// 上传异常订单
        /// </summary>
        public const string UploadAbnormalOrder = "pos/abnormal/uploadRecord";

        #endregion

        #region 百亿补贴

        /// <summary>
        /// 获取统一商品列表(商户端商品与总部商品联动)
        /// </summary>
        public const string UnifiedProductList = "/product/list";

        #endregion

        #region 会员

        /// <summary>
        /// 会员开卡
        /// </summary>
        public const string membercard = "member/pos/membercard";

        /// <summary>
        /// 会员中心二维码信息接口
        /// </summary>
        public const string memberQrCode = "mallConfig/qrcode";

        /// <summary>
        /// 会员充值
        /// </summary>
        public const string memberrecharge = "member/memberrecharge";

        /// <summary>
        /// 会员撤销充值
        /// </summary>
        public const string reverseRecharge = "member/reverseTopUp";

        /// <summary>
        /// 修改会员
        /// </summary>
        public const string updatemember = "member/pos/updatemember";

        /// <summary>
        /// 添加新会员
        /// </summary>
        public const string savemember = "member/pos/savemember";

        /// <summary>
        /// 会员检索---员工升级
        /// </summary>
        public const string SearchMember = "member/get/member";

        /// <summary>
        /// 会员检索--列表展示
        /// </summary>
        public const string SearchMemberList = "member/get/memberList";

        /// <summary>
        /// 会员检索--多匹配
        /// </summary>
        public const string SearchMembers = "member/get/members";

        /// <summary>
        /// 会员码检索--会员列表（新）
        /// </summary>
        public const string GetMemberByCode = "member/get/memberBarCode";

        /// <summary>
        /// 会员支付
        /// </summary>
        public const string MemberPay = "member/memberpay";

        /// <summary>
        /// 校验非会员卡密码
        /// </summary>
        public const string CheckCardPassword = "/member/checkPwd";

        /// <summary>
        /// 余额兑换商品
        /// </summary>
        public const string exchangeProductList = "memberex/exchangeProductList";

        /// <summary>
        /// 会员余额兑换
        /// </summary>
        public const string exchangeProduct = "memberex/exchangeProduct";

        /// <summary>
        /// 生成加密的Token
        /// </summary>
        public const string generateToken = "dataManager/generateToken";

        /// <summary>
        /// 储值兑换
        /// </summary>
        public const string posexchangeStoredvalue = "memberex/posexchangeStoredvalue";

        /// <summary>
        ///会员统计
        /// </summary>
        public const string memberStatistics = "member/statistics/";

        /// <summary>
        ///会员消费记录
        /// </summary>
        public const string ConsumptionDetail = "member/member/record/detail";

        /// <summary>
        ///会员优惠券列表
        /// </summary>
        public const string membercoupon = "memberCoupon/get/membercoupon";

        /// <summary>
        /// 会员优惠券参与状态修改
        /// </summary>
        public const string updatemembercoupon = "memberCoupon/update/membercoupon";

        /// <summary>
        /// 会员优惠券CODE
        /// </summary>
        public const string getmembercouponCode = "memberCoupon/get/membercouponCode";

        /// <summary>
        /// 会员优惠券使用(会员ID查询)
        /// </summary>
        public const string getmembercouponCodeAndMemberId = "memberCoupon/get/memberCouponCodeAndMemberId";

        /// <summary>
        /// 会员优惠券退券接口
        /// </summary>
        public const string CouponReturn = "/memberCoupon/returnCoupon";

        /// <summary>
        /// 会员管理手机号、身份证号重复性校验
        /// </summary>
        public const string checkMemberCardMake = "/memberCardMake/checkMemberCardMake";

        /// <summary>
        /// 会员制卡列表接口
        /// </summary>
        public const string MemberCardMakeList = "/memberCardMake/list";

        /// <summary>
        /// 会员制卡明细接口
        /// </summary>
        public const string MemberCardMakeDetail = "/memberCardMake/query";

        /// <summary>
        /// 获取会员卡号
        /// </summary>
        public const string GetMemberCardNo = "/member/pos/getMemberCardNo";

        #endregion

        #region 仓库管理

        /// <summary>
        /// These paths are C# constants, so their values are compiled into every caller; a changed
        /// path only reaches callers that are rebuilt against this class.
        /// </summary>
        public const string PurchaseReceiptList = "/purchaseReceipt/list";

        /// <summary>
        /// The {0} must be filled with string.Format (or similar) before the request is sent, or
        /// the braces go out literally. For example, string.Format(PurchaeReceiptDetail, 42) gives
        /// "purchaseReceipt/detailList/42".
        /// </summary>
        public const string PurchaeReceiptDetail = "purchaseReceipt/detailList/{0}";

        /// <summary>
        /// Takes one argument at {0}, like the detail path above. Unlike that path, this one begins
        /// with "/", and each form is kept exactly as written.
        /// </summary>
        public const string PurchaeReceiptDetailFromRD = "/purchaseReceipt/quoteOrderDetail/{0}";

        /// <summary>
        /// Unlike PurchaeReceiptDetail, this path has no placeholder and is used unformatted.
        /// </summary>
        public const string PurchaeReceiptSave = "/purchaseReceipt/save";

        /// <summary>
        /// Has no placeholder; audit targets the same purchaseReceipt prefix as save.
        /// </summary>
        public const string PurchaeReceiptAuditing = "/purchaseReceipt/audit";

        /// <summary>
        /// Written without a leading "/", unlike save and audit above it.
        /// </summary>
        public const string DeletePurchaeReceipt = "purchaseReceipt/deleteOrder";

        public const string SearchQuoteOrder = "/purchaseReceipt/quoteOrder"; //关联单据

        /// <summary>
        /// With one argument, string.Format(CheckRecepitOrder, 7) gives
        /// "/purchaseReceipt/checkReceipt/7". Passing no argument to string.Format throws a
        /// FormatException.
        /// </summary>
        public const string CheckRecepitOrder = "/purchaseReceipt/checkReceipt/{0}"; //采购入库检查验货数量接口{id}

        /// <summary>
        /// The product management region also has stockProductByList, whose name differs only in
        /// the case of its first letter. C# is case-sensitive, so both exist side by side. This one
        /// starts with "/" and that one does not, so the name you pick decides which string is
        /// sent.
        /// </summary>
        public const string StockProductByList = "/storeProduct/stockProductByList";

        /// <summary>
        /// Has no placeholder, so any spec id has to travel outside the path string.
        /// </summary>
        public const string StockProductBySpecID = "/storeProduct/stockProductBySpecId";

        /// <summary>
        /// This is the receipt-side split. SplitReturnProduct below is the matching path under
        /// purchaseReturn.
        /// </summary>
        public const string SplitProduct = "/purchaseReceipt/splitProduct";

        /// <summary>
        /// Begins with "/", while the other purchaseReturn paths right after it (audit, delete,
        /// detail) do not.
        /// </summary>
        public const string PurchaseReturnList = "/purchaseReturn/list";

        /// <summary>
        /// Written without a leading "/", unlike PurchaeReceiptAuditing, its receipt-side
        /// counterpart.
        /// </summary>
        public const string PurchaeReturnAuditing = "purchaseReturn/audit";

        /// <summary>
        /// Written without a leading "/", the same as DeletePurchaeReceipt.
        /// </summary>
        public const string DeletePurchaeReturn = "purchaseReturn/deleteOrder";

        /// <summary>
        /// With one argument, string.Format(PurchaeReturnDetail, 15) gives
        /// "purchaseReturn/detailList/15".
        /// </summary>
        public const string PurchaeReturnDetail = "purchaseReturn/detailList/{0}"; //采购退货明细单{id}

        /// <summary>
        /// Takes one argument at {0}. It begins with "/" while PurchaeReturnDetail does not, so the
        /// two cannot be built from one shared prefix.
        /// </summary>
        public const string PurchaerReturnDetailFromRD = "/purchaseReturn/quoteOrder/detailList/{0}";

        /// <summary>
        /// Has no placeholder. Note that it is named SearchReturnReceipt while the receipt-side
        /// counterpart is SearchQuoteOrder.
        /// </summary>
        public const string SearchReturnReceipt = "purchaseReturn/quoteReceipt"; //关联单据

        /// <summary>
        /// With one argument, string.Format(CheckReturnRecepit, 9) gives
        /// "purchaseReturn/checkReturn/9". The name keeps its own spelling, so search for it as
        /// written.
        /// </summary>
        public const string CheckReturnRecepit = "purchaseReturn/checkReturn/{0}"; //退货出库检查验货数量接口{id}

        /// <summary>
        /// Begins with "/", the same as PurchaeReceiptSave.
        /// </summary>
        public const string PurchaeReturnSave = "/purchaseReturn/save";

        /// <summary>
        /// This is the return-side counterpart of SplitProduct; the two differ only in the
        /// purchaseReturn and purchaseReceipt prefix.
        /// </summary>
        public const string SplitReturnProduct = "/purchaseReturn/splitProduct";

        /// <summary>
        /// Sits in this region but points at the user resource rather than purchaseReceipt or
        /// purchaseReturn.
        /// </summary>
        public const string PurchaserLists = "/user/selectUserList";

        #endregion

        #region 收款

        #region 储值卡(amap)

        /// <summary>
        /// 储值卡列表
        /// </summary>
        public const string GiftCardList = "giftCardDetail/getList";

        /// <summary>
        /// 当面购买储值卡
        /// </summary>
        public const string GiftCardBuy = "/giftCardDetail/buy";

        /// <summary>
        /// 机器扫码核销储值卡
        /// </summary>
        public const string GiftCardConsume = "/giftCardOrder/consume";

        /// <summary>
        /// 机器扫码退款储值卡
        /// </summary>
        public const string GiftCardRefund = "/giftCardOrder/refund";

        /// <summary>
        /// 消费送券预查询
        /// </summary>
        public const string ConsumeRewardPresend = "/coupon/query/pre";

        #endregion

        #endregion

        #region 订单明细

        /// <summary>
        /// 订单查询
        /// </summary>
        public const string QueryOrderList = "order/pos/orderList";

        /// <summary>
        /// 订单明细
        /// </summary>
        public const string QueryOrderDetailList = "/order/detailList/";

        /// <summary>
        /// 查询退货信息
        /// </summary>
        public const string QueryOrderReturnInfo = "/order/returnQuery";

        /// <summary>
        /// 解锁订单锁定
        /// </summary>
        public const string ReturnUnlockInterface = "/order/returnQuery/unLock/";

        #endregion

        #region 小程序订单

        /// <summary>
        /// 小程序订单列表
        /// </summary>
        public const string SmallOrderList = "order/getPosOrderList";

        /// <summary>
        /// 查询小程序接单状态
        /// </summary>
        public const string SmallStoreStatus = "store/pos/getPosStore";

        /// <summary>
        /// 设置小程序接单状态
        /// </summary>
        public const string SetSmallStoreStatus = "store/pos/isPosStroe";

        /// <summary>
        /// 操作小程序订单
        /// </summary>
        public const string SmallOrder = "order/mallorder/updateMallOrder";

        /// <summary>
        /// 开始配送
        /// </summary>
        public const string UpdateDelivery = "order/mallorder/updateDelivery";

        /// <summary>
        /// 发送退款申请
        /// </summary>
        public const string SmallRefund = "order/salesReturnOrder";

        /// <summary>
        /// 验证是否是重复订单
        /// </summary>
        public const string ValidateCode = "order/mallorder/getMallOrderDeliveryCode/";

        /// <summary>
        /// 查询门店绑定外卖平台的信息接口
        /// </summary>
        public const string PlatformDelivery = "/deliveryBinding/getBinding";

        /// <summary>
        /// 智联外卖添加外卖配送订单接口
        /// </summary>
        public const string PlatformAddDeliveryOrder = "/deliveryOrder/deliveryOrder/addOrder";

        /// <summary>
        /// 查询配送订单的详情
        /// </summary>
        public const string DeliveryOrderDetail = "/order/getDeliveryOrder";

        #region 查询订单数量

        /// <summary>
        /// 商户端小程序待处理订单数量统计接口
        /// </summary>
        public const string OrderPending = "order/mall/pending/stat";

        /// <summary>
        /// 退款中订单列表
        /// </summary>
        public const string SelectRefundOrder = "order/select/mallorder/";

        #endregion

        #endregion

        #region 商品管理

        /// <summary>
        /// 获取商品列表
        /// </summary>
        public const string reqProductlist = "storeProduct/pos/list";

        /// <summary>
        /// 获取商品详情
        /// </summary>
        public const string reqProductInfo = "product/pos/query";

        /// <summary>
        /// 更新商品信息
        /// </summary>
        public const string reqUpdateProduct = "product/pos/update";

        /// <summary>
        /// 新增商品信息
        /// </summary>
        public const string newProduct = "product/pos/save";

        /// <summary>
        /// 热销商品排序
        /// </summary>
        public const string hotProduct = "storeProduct/pos/hotProduct";

        /// <summary>
        /// 调价
        /// </summary>
        public const string adjustPrice = "adjustPriceOrder/pos/adjustprice";

        /// <summary>
        /// 批量获取指定条码商品
        /// </summary>
        public const string stockProductByList = "storeProduct/stockProductByList";

        #endregion


        #region 加盟费管理

        /// <summary>
        /// 新建ask单
        /// </summary>
        public const string askGoodsOrder = "askGoodsOrder/page";

        /// <summary>
        /// 新建或编辑
        /// </summary>
        public const string saveOrUpdate = "askGoodsOrder/saveOrUpdate";

        /// <summary>
        /// 审核
        /// </summary>
        public const string addjust = "askGoodsOrder/audit";

        /// <summary>
        /// 查询ASK单
        /// </summary>
        public const string getAskGoodsOrder = "askGoodsOrder/get/";

        /// <summary>
        /// 批量删除ASK单
        /// </summary>
        public const string batchDelete = "askGoodsOrder/batchDelete";

        #endregion


        #region 入库管理

        /// <summary>
        /// 获取入库的调拨出库关联单据号
        /// </summary>
        public const string refOrderNo = "dispatchInOrder/refDispatchOutOrder/";

        /// <summary>
        /// 查询调拨出库关联单据号
        /// </summary>
        public const string searchRefOrderNoList = "dispatchInOrder/selectRefDispatchOutOrder";

        /// <summary>
        ///  服务端存草稿
        /// </summary>
        public const string addDispatchInOrder = "dispatchInOrder/saveOrUpdate";

        /// <summary>
        /// 审核
        /// </summary>
        public const string DispatchInAudit = "dispatchInOrder/audit";

        /// <summary>
        /// 批量删除入库单
        /// </summary>
        public const string deleDispatchInOrder = "dispatchInOrder/batchDelete";

        /// <summary>
        /// 查询调拨入库单详情
        /// </summary>
        public const string dispatchInOrderDetail = "dispatchInOrder/get/";

        /// <summary>
        /// 查询调拨入库单列表
        /// </summary>
        public const string dispatchInOrder = "dispatchInOrder/page";

        #endregion

        #region 库存快捷盘点

        /// <summary>
        /// 录入并审核快捷盘点单
        /// </summary>
        public const string saveAndAudit = "quickInventoryOrder/saveAndAudit";

        #endregion

        #region 设备管理

        /// <summary>
        /// 海波设备激活
        /// </summary>
        public const string JalvotoDeviceActivate = "/registerDeviceId";

        #endregion

        #region 其他

        /// <summary>
        /// 根据条码查询商品是否已经存在
        /// </summary>
        public const string ProductExistsByBarcode = "/product/checkBarCode";

        /// <summary>
        /// 根据选择查询会员详情和会员升级规则
        /// </summary>
        public const string MemberDetailAndMemberRule = "member/getmemberdetailandmemberrule";

        /// <summary>
        /// 获取主账户套餐和欠费状态
        /// </summary>
        public const string Activation = "account/getOem";

        /// <summary>
        ///会员大数据
        /// </summary>
        public const string MemberBigData = "memberAnalyse/memberBigData";

        /// <summary>
        /// 会员统计
        /// </summary>
        public const string MemberStatistics = "member/index/statistics";

        /// <summary>
        /// 购次卡列表
        /// </summary>
        public const string BuyOnceCardList = "/limitedCard/list";

        /// <summary>
        /// 购买次卡
        /// </summary>
        public const string BuyOnceCard = "/memberLimitedCard/purchase";

        /// <summary>
        /// 次卡订购详情
        /// </summary>
        public const string MemberPurchaseList = "/memberLimitedCard/memberPurchaseList";

        /// <summary>
        /// 会员次卡核销
        /// </summary>
        public const string MemberOnceCardConsume = "/limitedCardOrder/consume";

        /// <summary>
        /// 抖音卡券准备接口
        /// </summary>
        public const string DouYinCouponPrepare = "/api/douyin/prepareVoucherInspection";

        /// <summary>
        ///  抖音卡券验证接口
        /// </summary>
        public const string DouYinCouponVerify = "/api/douyin/verifyCertificate";

        /// <summary>
        ///  抖音卡券验证成功提交事务接口
        /// </summary>
        public const string DouYinCouponVerifyAndExchange = "/api/douyin/verificationCoupon";

        /// <summary>
        /// 抖音卡券不兑换撤销
        /// </summary>
        public const string DouYinCouponRevoke = "/api/douyin/cancelCertificateByCode";

        /// <summary>
        /// 会员充值退款接口
        /// </summary>
        public const string RechargeRefund = "member/rechargeRefund";

        /// <summary>
        ///  【收银系统】获取优惠券礼包列表接口
        /// </summary>
        public const string GetCouponPackageList = "couponPackage/getList";

        /// <summary>
        /// 查询优惠券礼包信息
        /// </summary>
        public const string QueryCouponPackage = "couponPackage/query";

        /// <summary>
        /// 购买优惠券礼包
        /// </summary>
        public const string BuyCouponPackage = "coupon/package/order/v2/pay";
        /// <summary>
        /// 调价单列表
        /// </summary>
        public const string PriceAdjustingOrders = "adjustPriceOrder/list";
        /// <summary>
        /// 调价单详情
        /// </summary>
        public const string PriceAdjustingDetail = "adjustPriceOrder/get";

        /// <summary>
        /// 优惠活动列表
        /// </summary>
        public const string PromotionList = "promotion/getList";
        /// <summary>
        /// 优惠活动明细
        /// </summary>
        public const string PromotionDetail = "promotion/get";
        /// <summary>
        /// Plus会员设定列表
        /// </summary>
        public const string PlusSchemList = "plusScheme/download/list   ";
        /// <summary>
        /// Plus会员设定列表
        /// </summary>
        public const string PlusSchemeQuery = "plusScheme/query";
        /// <summary>
        /// 开通Plus会员
        /// </summary>
        public const string OpenPlusOrder = "plusOrder/open";
        /// <summary>
        /// 检索待发货商品列表
        /// </summary>
        public const string QuerySendProductList = "order/querySendProductList";

        /// <summary>
        /// 商品标签打印单列表
        /// </summary>
        public const string ProductLabelPrintOrderList = "/labelPrintOrder/list";
        /// <summary>
        /// 商品标签打印单详情
        /// </summary>
        public const string ProductLabelPrintOrderDetail = "/labelPrintOrder/detail";
        /// <summary>
        /// 获取门店下的仓库
        /// </summary>
        public const string PickAllWarehouse = "/warehouse/allWarehouseByStoreId";
        /// <summary>
        /// 拣货任务-列表查询
        /// </summary>
        public const string SearchPickTask = "/client/pickingTask/list";
        /// <summary>
        /// 根据ID查询拣货任务详情
        /// </summary>
        public const string DetailPickTaskById = "/client/pickingTask/get/{0}";
        /// <summary>
        /// 拣货任务-修改
        /// </summary>
        public const string UpdatePickTask = "/client/pickingTask/update";
        /// <summary>
        /// 拣货任务-作废
        /// </summary>
        public const string AuditPickTask = "/client/pickingTask/audit";
        /// <summary>
        /// 获取员工管理的拣货任务
        /// </summary>
        public const string GetPickingSetting = "/system/setting/listPickingSetting";

        /// <summary>
        /// 商品月销售排行数据
        /// </summary>
        public const string ProductSales = "/api/steward/product/sales";


        /// <summary>
        /// 当面经营
        /// </summary>
        public const string DoBusiness = "/api/steward/doBusiness";
        /// <summary>
        /// 已下发小票统计
        /// </summary>
        public const string StatisticsDistributed = "/open/receipt/statistics/distributed";

        #endregion
    }
}

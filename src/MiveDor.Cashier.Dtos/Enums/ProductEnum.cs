using System.ComponentModel;

namespace MiveDor.Cashier.Dtos.Enums
{
    /// <summary>
    /// Screen modes of the checkout. Values are explicit integers, so keep existing numbers stable
    /// when adding a mode; the Description text is the label shown for each.
    /// </summary>
    public enum EnumShowMode
    {
        /// <summary>
        /// Zero is the default mode, so an unset field means the sale screen.
        /// </summary>
        [Description("销售")]
        Pay = 0,
        [Description("配送要货")]
        AskProduct = 1,
        [Description("配送发货")]
        DeliverProduct = 2,
        [Description("销售退货")]
        Refund = 3,
        [Description("打印预包装")]
        PrePackage = 4,
        [Description("快速调价")]
        QuickModifyPrice = 5,
        [Description("盘点")]
        ProductCheck = 6,
        [Description("价签打印")]
        PriceLable = 7,
        /// <summary>
        /// Refund without an original order, kept separate from Refund so both can be told apart by
        /// value.
        /// </summary>
        [Description("无单退货")]
        NoOrderNoRefund  = 8,
        [Description("采购")]
        Purchase = 9,
        [Description("热卖商品")]
        HotProduct = 10,
        /// <summary>
        /// Catch-all mode placed last, after the specific screens.
        /// </summary>
        [Description("其他")]
        Orther = 11,
        /// <summary>
        /// 同Pay
        /// </summary>
        [Description("默认")]
        Default = Pay,
        [Description("流水")]
        LiuShui = 12,
        [Description("库存列表")]
        StockList = 13,
        [Description("库存初始化")]
        StockInit = 14,
        [Description("购物清单")]
        ShoppingList = 15,
        [Description("购物窗口更新")]
        ShoppingWindowUpdate = 16,
        [Description("调拨申请单")]
        调拨申请单 = 17,
        [Description("留白")]
        留白 = 18,
        [Description("商品选择")]
        ProductSelect = 19,
        [Description("经营管理")]
        BusinessManagement = 20,
    }

    /// <summary>
    /// How an item got onto an order. None is -1 so that zero stays the real manual-select case
    /// rather than meaning unset.
    /// </summary>
    public enum OrderItemAddSource
    {
        [Description("未定义")]
        None = -1,
        /// <summary>
        /// 手动选择
        /// </summary>
        [Description("手动点选")]
        Select = 0,
        /// <summary>
        /// 扫商品条码
        /// </summary>
        [Description("扫商品条码")]
        ScanBarcode = 1,
        /// <summary>
        /// 扫预包装码
        /// </summary>
        [Description("扫预包装码")]
        ScanPackingCode = 2,
        /// <summary>
        /// AI识别
        /// </summary>
        [Description("AI识别")]
        AiMatching = 3,
        /// <summary>
        /// 快速收款系统自动添加
        /// </summary>
        [Description("快速收款系统自动添加")]
        QuickOrderAutoAdd = 4,
        /// <summary>
        /// 添加捆绑商品子商品
        /// </summary>
        [Description("系统自动添加捆绑、混售子商品")]
        ChildAutoAdd = 5,

        // Other names the service code (022) uses for the members above.
        Decompose = ChildAutoAdd,
    }

    /// <summary>
    /// 商品状态
    /// </summary>
    public enum ProductStatus
    {
        /// <summary>
        /// 暂停销售
        /// </summary>
        Suspended = 0,
        /// <summary>
        /// 正常销售
        /// </summary>
        Normal = 1,
        /// <summary>
        /// 下架
        /// </summary>
        Eliminated = 2,
        /// <summary>
        /// 未上架
        /// </summary>
        New = 3,
        /// <summary>
        /// 禁止采购
        /// </summary>
        PurchaseDisabled = 4,
        /// <summary>
        /// 禁止销售
        /// </summary>
        SaleDisabled = 5,
        /// <summary>
        /// 删除
        /// </summary>
        Deleted = 99,
        /// <summary>
        /// 启用，同Normal
        /// </summary>
        Enable = Normal,
        /// <summary>
        /// 禁用，同Suspended
        /// </summary>
        Disable = Suspended,
        /// <summary>
        /// 已发布，同Normal
        /// </summary>
        Published = Normal,
        /// <summary>
        /// 上架，同Normal
        /// </summary>
        Shelved = Normal,
        /// <summary>
        /// 未上架，同Suspended
        /// </summary>
        Unshelved = Suspended,
    }

    /// <summary>
    /// 商品管理类型
    /// </summary>
    public enum ManagerType
    {
        /// <summary>
        /// 	默认
        /// </summary>
        Sale = 0,
        /// <summary>
        /// 	送货商品
        /// </summary>
        Consignment = 1,
        /// <summary>
        /// 	观察池
        /// </summary>
        Pool = 2,
        /// <summary>
        /// 特价管理
        /// </summary>
        DiscountRate = 3,
    }

    /// <summary>
    /// 功能类型
    /// </summary>
    public enum OrderEnum
    {
        /// <summary>
        /// 默认
        /// </summary>
        None = 1,
        /// <summary>
        /// 入库
        /// </summary>
        StockIn = 2,
        /// <summary>
        /// 出库
        /// </summary>
        StockOut = 3,
        /// <summary>
        /// 报损
        /// </summary>
        StockWaste = 4,
        /// <summary>
        /// 商品
        /// </summary>
        Product = 5,
        /// <summary>
        /// 批量入库单，同StockIn
        /// </summary>
        RockOrder = StockIn,
        /// <summary>
        /// 批量出库单，同StockOut
        /// </summary>
        BatchOutInventoryOrder = StockOut,
        /// <summary>
        /// 批量报损单，同StockWaste
        /// </summary>
        BatchWaste = StockWaste,
        /// <summary>
        /// 批量新增商品，同Product
        /// </summary>
        BatchNew = Product,
    }

    /// <summary>
    /// 商品类型
    /// </summary>
    public enum PrudouctDefultType
    {
        /// <summary>
        /// Zero is the unset value, so a default-initialised field reads as None rather than as an
        /// ordinary product.
        /// </summary>
        None = 0,
        /// <summary>
        /// 普通商品
        /// </summary>
        Nomorl = 1,
        /// <summary>
        /// 称重
        /// </summary>
        Weight = 2,
        /// <summary>
        /// 计数
        /// </summary>
        Number = 3,
        /// <summary>
        /// 混售
        /// </summary>
        Combination = 4,
        /// <summary>
        /// 默认（普通商品），同Nomorl
        /// </summary>
        Dafult = Nomorl,
        /// <summary>
        /// 普通商品，同Nomorl
        /// </summary>
        NormalProduct = Nomorl,
        /// <summary>
        /// 同Weight
        /// </summary>
        Tagging = Weight,
        /// <summary>
        /// 同Number
        /// </summary>
        Market = Number,
        /// <summary>
        /// 同Combination
        /// </summary>
        Quantities = Combination,
    }

    /// <summary>
    /// 商品排序（显示）方式
    /// </summary>
    public enum ProductSortType
    {
        /// <summary>
        /// 条码升序
        /// </summary>
        BarcodeAsc = 0,
        /// <summary>
        /// 价格升序
        /// </summary>
        PriceAsc = 1,
        /// <summary>
        /// 创建时间降序
        /// </summary>
        CreateTimeDesc = 2,
        /// <summary>
        /// 条码，同BarcodeAsc
        /// </summary>
        BarCode = BarcodeAsc,
        /// <summary>
        /// 价格，同PriceAsc
        /// </summary>
        Price = PriceAsc,
        /// <summary>
        /// 创建时间，同CreateTimeDesc
        /// </summary>
        CreateDate = CreateTimeDesc,
        /// <summary>
        /// 修改时间
        /// </summary>
        UpdateTime = 3,

        // Other names the service code (022) uses for the members above.
        默认 = CreateTimeDesc,
    }


    /// <summary>
    /// 商品设置排序
    /// </summary>
    public enum ProductSettingSortType
    {
        /// <summary>
        /// 商品 价格升序
        /// </summary>
        PriceAsc = 0,
        /// <summary>
        /// 商品 价格降序
        /// </summary>
        PriceDesc = 1,
        /// <summary>
        /// 首拼 升序
        /// </summary>
        FirstPinyinAsc = 2,
        /// <summary>
        /// 首拼 降序
        /// </summary>
        FirstPinyinDesc = 3,
    }

    /// <summary>
    /// 称重类别
    /// </summary>
    public enum WeightWay
    {
        /// <summary>
        /// 普通商品
        /// </summary>
        [Description("普通")]
        Genaral = 0,
        /// <summary>
        /// 计重
        /// </summary>
        [Description("计重")]
        Weight = 1,
        /// <summary>
        /// 计数
        /// </summary>
        [Description("计数")]
        Count = 2,
        /// <summary>
        /// 同Genaral
        /// </summary>
        Normal = Genaral,
        /// <summary>
        /// 同Genaral
        /// </summary>
        NoWeigh = Genaral,
        /// <summary>
        /// 同Genaral
        /// </summary>
        Managed = Genaral,
        /// <summary>
        /// 同Weight
        /// </summary>
        Weighing = Weight,
        /// <summary>
        /// 同Weight
        /// </summary>
        ByWeight = Weight,
        /// <summary>
        /// 同Weight
        /// </summary>
        称重计费 = Weight,
        /// <summary>
        /// 同Count
        /// </summary>
        Quantity = Count,

        // Other names the service code (022) uses for the members above.
        LooseWeighingProduct = Weight,
        Custom = Count,

        // Names the service code (022) uses that match no member above; next free values.
        AveragingWeight = 3,
        Optional = 4,
        Combine = 5,
    }

    /// <summary>
    /// 商品类型
    /// </summary>
    public enum ProductType
    {
        /// <summary>
        /// Item kinds. Binding and Mixed parents each have their own child kind, so code that adds
        /// children checks these pairs together.
        /// </summary>
        [Description("普通商品")]
        Common = 0,

        [Description("可拆零商品")]
        Split = 1,

        [Description("捆绑商品")]
        Binding = 2,

        [Description("自动转货")]
        Transshipment = 3,

        /// <summary>
        /// Child of a bundle, added by the system under ChildAutoAdd rather than chosen by the
        /// cashier.
        /// </summary>
        [Description("捆绑商品的子商品")]
        BindingChild = 4,

        [Description("混售商品")]
        Mixed = 5,

        /// <summary>
        /// Child of a mixed-sale item, also added by the system under ChildAutoAdd.
        /// </summary>
        [Description("混售商品的子商品")]
        MixedChild = 6,

        /// <summary>
        /// 前台餐品（收银统计排行中排除）
        /// </summary>
        [Description("前台餐品")]
        FrontMeal = 7,

        /// <summary>
        /// 自定义商品（收银统计排行中排除）
        /// </summary>
        [Description("自定义商品")]
        Customize = 8,

        // Names the service code (022) uses that match no member above; next free values.
        WeightedMeatParent = 9,
        WeightedMeatChildren = 10,
        ComplexProductParent = 11,
        ComplexProductChildren = 12,
    }

    /// <summary>
    /// 查询结果精准度
    /// </summary>
    public enum SearchAccuracy
    { 
        /// <summary>
        /// 精确
        /// </summary>
        Exact = 0,
        /// <summary>
        /// 模糊
        /// </summary> 
        Fuzzy = 1,
        /// <summary>
        /// 精确，同Exact
        /// </summary>
        Accuracy = Exact,
        /// <summary>
        /// 精确，同Exact
        /// </summary>
        ExactMatching = Exact,
        /// <summary>
        /// 模糊，同Fuzzy
        /// </summary>
        Inaccurate = Fuzzy,
        /// <summary>
        /// 模糊，同Fuzzy
        /// </summary>
        Vague = Fuzzy,
        /// <summary>
        /// 开单搜索商品信息
        /// </summary>
        SearchBillingInfo = 2
    }
}

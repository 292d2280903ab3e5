/*
 * Enumerations for receipt and label printing: alignment, row content kinds, data sources, fonts,
 * paper, label printer models, ticket types and row formats. Most enums add alias members that
 * reuse a base value, so parsing any listed spelling yields that number and a switch over the base
 * members also covers the aliases. Where several names share a value, ToString may return any of
 * them, so compare values rather than names. Members without explicit values count on from the one
 * before, so inserting a member renumbers everything after it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MiveDor.Cashier.Common.Enums
{
    /// <summary>
    /// The lower- and upper-case aliases exist because Enum.Parse without ignoreCase matches names
    /// exactly; each resolves to 0, 1 or 2.
    /// </summary>
    public enum AlignStyle
    {
        Left = 0,
        Center = 1,
        Right = 2,
        // 打印模板里的其它写法，与上面同值
        left = Left,
        center = Center,
        right = Right,
        LEFT = Left,
        RIGTH = Right
    }

    /// <summary>
    /// Implicit values run from None = 0 to TwoColumnMultiRow = 9; the alias groups below are
    /// sorted by the shape of data a row carries.
    /// </summary>
    public enum ControlType
    {
        None,
        Single,
        Table,
        TwoColums,
        BarCode,
        QrCode,
        BitMap,
        Rows,
        MuilColums,
        TwoColumnMultiRow,
        // 打印模板和小票解析里的其它写法，按行内容的类型与上面同值：
        // 文本行
        SingleControl = Single,
        LabelText = Single,
        TagContent = Single,
        // TableDataTemplate表格
        MultiControl = Table,
        // Tuple<ColumnTemplate, ColumnTemplate>两列
        DoubleText = TwoColums,
        TagValue = TwoColums,
        // 图片文件
        Picture = BitMap,
        ImageData = BitMap,
        // List<string>多行
        Row = Rows,
        // List<ColumnTemplate>多列
        MultiColumns = MuilColums,
        SubTitle = MuilColums,
        MultiText = MuilColums,
        NTuple = MuilColums,
        Group = MuilColums,
        AutoAlignCols = MuilColums,
        LeftRightColumn = MuilColums,
        TABLE = MuilColums,
        // 三列两行
        TwoColumsMultiRow = TwoColumnMultiRow,
        /// <summary>
        /// This QuickCheck is a ControlType alias for 9 and is unrelated to
        /// PrintTicketEnum.QuickCheck.
        /// </summary>
        QuickCheck = TwoColumnMultiRow
    }

    /// <summary>
    /// 逐款打印
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// 默认
        /// </summary>
        Default,
        /// <summary>
        /// 付款列表
        /// </summary>
        PayItems,
        /// <summary>
        /// 订单商品列表
        /// </summary>
        OrderItem,
        /// <summary>
        /// 订单统计
        /// </summary>
        OrderAmount,
        /// <summary>
        /// 票头内容(同Default)
        /// </summary>
        TitleContent = Default,
        /// <summary>
        /// 订单商品列表(同OrderItem)
        /// </summary>
        OrderItemContent = OrderItem,

        // Other names the service code (022) uses for the members above.
        None = Default,
        /// <summary>
        /// The base values are Default 0, PayItems 1, OrderItem 2 and OrderAmount 3, so Goods
        /// parses to 2 and Paymodes to 1, while None joins TitleContent as another name for 0.
        /// </summary>
        Goods = OrderItem,
        Paymodes = PayItems,
    }
    /// <summary>
    /// 数据类型
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// None is 0 and QRCODE is 8; UnDefine equals None, so an unset DataType reads as both.
        /// </summary>
        None,
        Simple,     //简单值
        List,       //二维列表值
        Bitmap,     //图片
        Text,       //普通文本
        BarCode,    //条码
        Table,      //表格行(元组)
        Object,     //对象值
        QRCODE,     //二维码
        // 其它写法，与上面同值
        UnDefine = None,
        /// <summary>
        /// String and Normal both give Simple (1), and every Barcode spelling gives BarCode (5).
        /// </summary>
        String = Simple,
        Normal = Simple,
        TEXT = Text,
        TXTWithSingleColumn = Text,
        Barcode = BarCode,
        BARCODE = BarCode,
        BarcodePerline = BarCode
    }

    public enum FontStyle
    {
        /// <summary>
        /// NomalFont is 0, the default; Bold (4) and Strong (7) are separate values, as are
        /// W_H_Bold (3), Headline (5) and BigHeadline (6), so matching on Bold does not catch
        /// Strong.
        /// </summary>
        NomalFont,  //正常
        WidthBold,  //横向放大
        HeightBold, //纵向放大
        W_H_Bold,   //横纵都放大
        Bold,       //加粗
        Headline,   //标题(横纵都放大)
        BigHeadline,//大标题(横纵都放大)
        Strong,     //强调(加粗)
        // 其它写法，与上面同值
        Normal = NomalFont,
        Nomal = NomalFont,
        Default = NomalFont,
        Medium = NomalFont,
        ONE = NomalFont,
        NA = NomalFont,
        /// <summary>
        /// Big, Large and FONT_TWO_BOLD all give W_H_Bold (3), not Headline.
        /// </summary>
        Big = W_H_Bold,
        Large = W_H_Bold,
        FONT_TWO_BOLD = W_H_Bold,
        BOLD = Bold,
    }

    public enum LabelPaperMedia
    {
        /// <summary>
        /// Only Gap and BlackMark carry EnumMeta here; Continuous, Tape and UnknownTicket have no
        /// Name or Order attached.
        /// </summary>
        [EnumMeta(Name = "间隙纸", Order = 0)]
        Gap = 0,
        [EnumMeta(Name = "黑标纸", Order = 1)]
        BlackMark = 1,
        Continuous = 2,   //连续纸
        Tape = 3,         //标签带
        UnknownTicket = 4,//未知纸张
        // 其它写法，与上面同值
        间隙式纸 = Gap,
        GapPaper = Gap,
        黑标式纸 = BlackMark,
        BlackMarkPaper = BlackMark
    }

    public enum LabelPrintProductScope
    {
        /// <summary>
        /// Each Order equals the member's numeric value, 0 to 2.
        /// </summary>
        [EnumMeta(Name = "打印全部商品", Order = 0)]
        All = 0,
        [EnumMeta(Name = "打印原价商品", Order = 1)]
        OnlyOriginals = 1,
        [EnumMeta(Name = "打印特价商品", Order = 2)]
        OnlySpecials = 2
    }

    /// <summary>
    /// Values 0 to 16 are explicit, and EnumMeta sets only Name, leaving Order unset.
    /// </summary>
    public enum LabelPrinterBrand
    {
        [EnumMeta(Name = "通用(TSPL指令)")]
        TsplGeneral = 0,
        [EnumMeta(Name = "汉印(TSPL指令)")]
        HanyinWithTspl = 1,
        [EnumMeta(Name = "立象PPLB")]
        ArgoxPPLB = 2,
        [EnumMeta(Name = "立象PPLZ")]
        ArgoxPPLZ = 3,
        [EnumMeta(Name = "立象PPLA")]
        ArgoxPPLA = 4,
        [EnumMeta(Name = "佳博(TSPL指令)")]
        GprinterWithTspl = 5,
        [EnumMeta(Name = "TSC(TSPL指令)")]
        TscWithTspl = 6,
        [EnumMeta(Name = "斑马ZEBRA(CPCL指令)")]
        ZebraWithCpcl = 7,
        [EnumMeta(Name = "美恒通")]
        MeiHengTong = 8,
        [EnumMeta(Name = "通用(CPCL指令)")]
        CpclGeneral = 9,
        [EnumMeta(Name = "佳博(CPCL指令)")]
        GprinterWithCpcl = 10,
        [EnumMeta(Name = "汉印(CPCL指令)")]
        HanyinWithCpcl = 11,
        [EnumMeta(Name = "博思得(PPLE指令)")]
        Postek = 12,
        [EnumMeta(Name = "斑马ZEBRA(ZPL指令)")]
        ZebraWithZPL = 13,
        [EnumMeta(Name = "汉印（ZPL指令）")]
        HanyinWithZpl = 14,
        [EnumMeta(Name = "通用（ZPL指令）")]
        ZplGeneral = 15,
        [EnumMeta(Name = "通用驱动")]
        Common = 16,
        // 标签打印机工厂用的型号名，各自同上面同一指令集的品牌值
        TSC = TscWithTspl,
        DYMO = TsplGeneral,
        ARGOX_CPCL = HanyinWithTspl,
        ARGOX_CPCLFORM = GprinterWithTspl,
        TEXTPRINTER = MeiHengTong,
        HONEYWELL = CpclGeneral,
        ARGOX_CPCLZ = ZebraWithCpcl,
        HONEYWELL_4206 = GprinterWithCpcl,
        BEIDA_KT_NI = HanyinWithCpcl,
        ARGOX_PPLB = ArgoxPPLB,
        ARGOX_PPLZ = ArgoxPPLZ,
        ARGOX_PPLA = ArgoxPPLA,
        Argox_PPLC = Postek,
        ZPL2 = ZebraWithZPL,
        ZPL2_600DPI = HanyinWithZpl,
        Honeywell_PD45 = ZplGeneral,
        COMMON = Common
    }

    public enum LabelType
    {
        /// <summary>
        /// Values start at 0: ProductPriceLabel is 0 and 物料条码 is 8, while Price, Label and PrePacka
        /// are aliases of 0, 1 and 2.
        /// </summary>
        ProductPriceLabel,
        ProductLabel,
        Prepackage,
        All,
        Picking,
        Online,
        用料包,
        门店称重物料标签,
        物料条码,
        // 其它写法，与上面同值
        Price = ProductPriceLabel,
        Label = ProductLabel,
        PrePacka = Prepackage
    }

    public enum LineStyle
    {
        None,
        MiddleLine,//中划线
        DoubleLine,//双线
        StarLine, //*号
        WellLine, //井号
        PlusLine, //+号
        UnderLine,//下划线
        // 其它写法，与上面同值
        Normal = None,
        /// <summary>
        /// Normal, Nomal, NONE, SingleRow and Left all collapse to None (0), Dotted and Plecenter
        /// to MiddleLine (1), and Solid and SOLID to UnderLine (6).
        /// </summary>
        Nomal = None,
        NONE = None,
        SingleRow = None,
        Left = None,
        Middle = MiddleLine,
        Dotted = MiddleLine,
        Plecenter = MiddleLine,
        Solid = UnderLine,
        SOLID = UnderLine
    }

    public enum PagerType
    {
        /// <summary>
        /// The explicit values match the number in each name: 32, 40 and 48.
        /// </summary>
        Line_32_58 = 32,
        Line_40_76 = 40,
        Line_48_80 = 48,
        /// <summary>
        /// PageA4 has no explicit value, so it follows Line_48_80 = 48 and becomes 49; 50 is then
        /// the next free value used by _Ordertype.
        /// </summary>
        PageA4,
        /// <summary>
        /// FWide80 is another name for 48.
        /// </summary>
        FWide80 = Line_48_80,

        // Other names the service code (022) uses for the members above.
        _58mmTicket = Line_32_58,
        _80mmTicket = Line_48_80,

        // Names the service code (022) uses that match no member above; next free values.
        _Ordertype = 50,
    }

    public enum PrintDirection
    {
        /// <summary>
        /// Rotate0 is 0 and Rotate180 is 1; the aliases map Normal and Forward to 0 and Reverse to
        /// 1.
        /// </summary>
        [EnumMeta(Name = "无旋转", Order = 0)]
        Rotate0 = 0,
        [EnumMeta(Name = "旋转180\u00AD°", Order = 1)]
        Rotate180 = 1,
        // 其它写法，与上面同值
        Normal = Rotate0,
        Forward = Rotate0,
        Reverse = Rotate180
    }
    /// <summary>
    /// 打印票据类型
    /// </summary>
    public enum PrintTicketEnum
    {
        /// <summary>
        /// 支付小票
        /// </summary>
        PayTicket,
        /// <summary>
        /// 交班非收银小票
        /// </summary>
        ShiftTicket,
        /// <summary>
        /// 充值小票
        /// </summary>
        RechargeTicket,
        /// <summary>
        /// 冲正充值
        /// </summary>
        ReverserRechargeTicket,
        /// <summary>
        /// Plus会员
        /// </summary>
        PlusMemberTicket,
        /// <summary>
        /// 商品检查小票打印
        /// </summary>
        ProductCheckTicket,
        /// <summary>
        /// 积分换购小票
        /// </summary>
        MemberStoreExChangeTicket,
        /// <summary>
        /// 积分兑换商品，订单打印小票
        /// </summary>
        MemberGiftExChangedTicket,
        /// <summary>
        /// These four have no doc comment but still take the implicit values 8 to 11, so
        /// KitchenToDo lands on 12 and 集合付款 on 18.
        /// </summary>
        BuyTimeCardTicket,
        TimeCardConsumeTicket,
        BuyGiftCardTicket,
        BuyCouponPackageTicket,
        /// <summary>
        /// 厨房单打印
        /// </summary>
        KitchenToDo,
        /// <summary>
        /// 入库票据
        /// </summary>
        InvInTicket,
        /// <summary>
        /// 出库票据
        /// </summary>
        InvOutTicket,
        /// <summary>
        /// 盘点票据
        /// </summary>

        InvCheckTicket,
        /// <summary>
        /// 报损票据
        /// </summary>
        InvWasteTicket,
        /// <summary>
        /// 补打(到集合付款为止的这几种不检查勾选，直接打印)
        /// </summary>
        补打,
        /// <summary>
        /// 集合付款
        /// </summary>
        集合付款,
        // 其它写法，与上面同值
        Normal = PayTicket,
        /// <summary>
        /// 付款单 and CommoditySales give PayTicket (0), Other gives PlusMemberTicket (4), and
        /// PurchaseOnceCard and OnceCard both give TimeCardConsumeTicket (9), not BuyTimeCardTicket
        /// (8).
        /// </summary>
        付款单 = PayTicket,
        CommoditySales = PayTicket,
        Other = PlusMemberTicket,
        QuickCheck = ProductCheckTicket,
        PointExchangeAmountTicket = MemberStoreExChangeTicket,
        PointExchangeGiftTicket = MemberGiftExChangedTicket,
        PurchaseOnceCard = TimeCardConsumeTicket,
        OnceCard = TimeCardConsumeTicket,
        InPrintTicket = InvInTicket,
        库存入库 = InvInTicket,
        InvOut = InvOutTicket,
        InvCheck = InvCheckTicket,
        InventoryCheckTicket = InvCheckTicket,
        WasteMechanism = InvWasteTicket,
        库存废弃 = InvWasteTicket,
    }

    public enum PrinterBrand
    {
        /// <summary>
        /// CommonBrand is 0, so an unset PrinterBrand reads as CommonBrand; WinPlatform is 7.
        /// </summary>
        CommonBrand,
        Zkyt,
        BeiYang,
        NaiKesi,
        Tuoliduo_plus,
        OnePlusOne,
        TuoLiDuo_BigFont,
        /// <summary>
        /// 系统打印机
        /// </summary>
        WinPlatform,

        // Other names the service code (022) uses for the members above.
        Posprn = CommonBrand,
    }
    /// <summary>
    /// 二维码尺寸
    /// </summary>
    public enum QRCodeSizeMode
    {
        /// <summary>
        /// Default is 0, so an unset size mode is Default.
        /// </summary>
        Default,//正常
        Small,//小
        Big//大
    }
    /// <summary>
    /// 指定小票机用作何种打单途径使用
    /// </summary>
    public enum ReceiptPrinterUsage
    {
        /// <summary>
        /// CustomerReceipt is 0, the value of an unset usage.
        /// </summary>
        CustomerReceipt, //顾客小票
        KitchenToDo//厨房单打印
    }

    public enum RowFormat
    {
        /// <summary>
        /// Implicit values run from None = 0 to QrCode = 11.
        /// </summary>
        None,
        Line,
        Column,
        Grid,
        Barcode,
        /// <summary>
        /// QRCode here is 5, while QrCode below is 11; the names differ only in case, so parse with
        /// exact case to get the intended value.
        /// </summary>
        QRCode,
        Bitmap,
        /// <summary>
        /// 行内容后接图片
        /// </summary>
        Image,
        /// <summary>
        /// 嵌入一行图片
        /// </summary>
        StartOneImage,
        /// <summary>
        /// 单张图片
        /// </summary>
        OneImage,
        /// <summary>
        /// 开钱箱指令
        /// </summary>
        OpenCashboxNum,
        /// <summary>
        /// ESC/POS二维码指令
        /// </summary>
        QrCode,
        // 其它写法，与上面同值
        BarCode = Barcode,
        /// <summary>
        /// Picture gives Bitmap (6), not Image (7) or OneImage (9).
        /// </summary>
        Picture = Bitmap
    }
}

using System;

namespace MiveDor.Cashier.Common.Share
{
    /// <summary>
    /// 导航名称汇总
    /// </summary>
    public static class NavigationNames
    {
        /// <summary>
        /// Each string must match the name a view is registered under. A mismatch fails only at
        /// runtime, never at compile time.
        /// </summary>
        public const string Shell = "Shell";
        public const string Main = "Main";
        public const string MainCashier = "MainCashier";
        public const string MainMember = "MainMember";
        public const string MainChangeShifts = "MainChangeShifts";
    }

    /// <summary>
    /// Region名称汇总
    /// </summary>
    public static class RegionNames
    {
        /// <summary>
        /// 主窗口Content区域
        /// </summary>
        public const string MainRegion = "MainRegion";
        /// <summary>
        ///  主窗口底部工具条区域
        /// </summary>
        public const string MainToolBarRegion = "MainToolBarRegion";
        /// <summary>
        ///  主窗口title区域
        /// </summary>
        public const string MainTitleRegion = "MainTitleRegion";
        /// <summary>
        /// 蒙版区域
        /// </summary>
        public const string OverlayRegion = "OverlayRegion";
        /// <summary>
        /// Region names are matched as plain strings against the RegionName set in XAML. Two
        /// regions with the same string in one region manager cannot coexist, so every value here
        /// must be unique.
        /// </summary>
        public const string MainSecondRegion = "MainSecondRegion";
        /// <summary>
        /// MainSecondWorkRegion and SecondWorkRegion are different strings and so different
        /// regions. A view added to one never shows in the other.
        /// </summary>
        public const string MainSecondWorkRegion = "MainSecondWorkRegion";

        /// <summary>
        /// PayResultRegion and SecondaryPayResultRegion are separate regions, each needing its own
        /// host in XAML.
        /// </summary>
        public const string PayResultRegion = "PayResultRegion";//付款结果模块

        public const string ThirdRegion = "ThirdRegion";//第三方支付

        public const string SecondaryPayResultRegion = "SecondaryPayResultRegion";//次要付款结果模块

        /// <summary>
        /// 右侧主工作区中的子视图导航区
        /// </summary>
        public const string SubViewNavRegion = "SubViewNavRegion";

        /// <summary>
        /// 蒙版Title区
        /// </summary>
        public const string OverlayWithTitleRegion = "OverlayWithTitleRegion";

        /// <summary>
        /// 全屏蒙版区
        /// </summary>
        [Obsolete("弃用")]
        public const string FullScreenOverlay = "FullScreenOverlay";

        /// <summary>
        /// 顶部导航条（一般用于子模块）
        /// </summary>
        public const string TopNavRegion = "TopNavRegion";
        /// <summary>
        /// 左侧导航条区域
        /// </summary>
        public const string LeftNavRegion = "LeftNavRegion";

        /// <summary>
        /// 主界面-头导航区域
        /// </summary>
        public const string MianTopRegion = "MianTopRegion";

        /// <summary>
        /// 主界面-左导航区域
        /// </summary>
        public const string MainLeftRegion = "MainLeftRegion";

        /// <summary>
        /// AI区域
        /// </summary>
        public const string AiRegion = "AiRegion";


        /// <summary>
        /// 主界面-主工作区
        /// </summary>
        public const string MainWorkRegion = "MainWorkRegion";

        /// <summary>
        /// 主界面-主工作二级工作区
        /// </summary>
        public const string SecondWorkRegion = "SecondWorkRegion";

        /// <summary>
        /// 主界面-主工作三级工作区
        /// </summary>
        public const string ThirdWorkRegion = "ThirdWorkRegion";

        /// <summary>
        /// 主界面-购物车工作区
        /// </summary>
        public const string MianShoppingCartRegion = "MianShoppingCartRegion";

        /// <summary>
        /// 主界面支付区
        /// </summary>
        public const string MianPayRegion = "MianPayRegion";

        /// <summary>
        /// 登录界面登录框
        /// </summary>
        public const string LoginRightRegion = "LoginRightRegion";

        /// <summary>
        ///会员主界面
        /// </summary>
        public const string MemberHomeRegion = "MemberHomeRegion";
        /// <summary>
        /// 会员界面右侧交易记录
        /// </summary>
        public const string MemberRightRegion = "MemberRightRegion";
        /// <summary>
        /// 会员信息
        /// </summary>
        public const string MemberInfoRegion = "MemberInfoRegion";
        /// <summary>
        /// 会员在线卡
        /// </summary>
        public const string MemberCardRegion = "MemberCardRegion";
        /// <summary>
        /// 会员主界面支付
        /// </summary>
        public const string MemberRechargePayRegion = "MemberRechargePayRegion";
        /// <summary>
        ///标签打印
        /// </summary>
        public const string LabelPrintMainRegion = "LabelPrintMainRegion";
        /// <summary>
        /// 标签打印商品选择
        /// </summary>
        public const string LabelPrintRightRegion = "LabelPrintRightRegion";
        /// <summary>
        /// 标签打印底部操作区
        /// </summary>
        public const string LabelPrintBottonRegion = "LabelPrintBottonRegion";
        /// <summary>
        /// 预包装标签主区域
        /// </summary>
        public const string PrepackLabelPrintMainRegion = "PrepackLabelPrintMainRegion";
        /// <summary>
        /// 标签打印商品选择
        /// </summary>
        public const string PrepackLabelPrintRightRegion = "PrepackLabelPrintRightRegion";
        /// <summary>
        /// 标签打印底部操作区
        /// </summary>
        public const string PrepackLabelPrintBottonRegion = "PrepackLabelPrintBottonRegion";


        /// <summary>
        /// The underscores are part of the value, and the XAML must use the identical text.
        /// </summary>
        public const string SuperMarket_Right = "SuperMarket_Right";//右侧子界面区域

        public const string SuperMarket_SelectGoods = "SuperMarket_SelectGoods";//选择商品子界面

        //主收银模式，大商超
        public const string PayHome = "PayHome";

        /// <summary>
        /// PayMain and PayHome are distinct names for distinct regions.
        /// </summary>
        public const string PayMain = "PayMain";//-支付

        //统计数据
        public const string StatisticalData = "StatisticalData";


        #region  人脸识别
        /// <summary>
        /// This has the same text as ProductDictionary.AiSetting but serves as a region name. The
        /// two live in separate classes and are used for separate purposes.
        /// </summary>
        public const string AiSetting = "AiSetting";//人脸设置
        #endregion
        /// <summary>
        /// 支付蒙版
        /// </summary>
        public const string MaskHost_Pay = "MaskHost_Pay";

        public const string MemberTab = "MemberTab";//会员Tab页面

        public const string TabHome = "TabHome";//主收银-tab页面

        /// <summary>
        /// NotClose_MaskHost has the value "MaskHost_NoClose", not its member name, so search by
        /// value when tracing its host in XAML. It is a different region from MaskHost and
        /// MaskHost_Pay.
        /// </summary>
        public const string MaskHost = "MaskHost";//主收银-蒙版

        /// <summary>
        /// DownData is used for the first data load and is a region of its own.
        /// </summary>
        public const string DownData = "DownData";//首次加载数据

        /// <summary>
        /// 首页的不可点击关闭的蒙版
        /// </summary>
        public const string NotClose_MaskHost = "MaskHost_NoClose";//主收银-蒙版不可关闭

        /// <summary>
        /// Keyboard is separate from MivedorKeyBoardRegion and the *_KeyBoardRegion entries. Each
        /// keyboard host is its own region, so a view placed in one appears only there.
        /// </summary>
        public const string Keyboard = "Keyboard";//键盘

        /// <summary>
        /// 离线通知栏
        /// </summary>
        public const string OfflineNotice = "OfflineNotice";

        #region 生鲜称重


        /// <summary>
        /// The fresh-weighing regions carry a FreshWeight_ prefix so they stay distinct from the
        /// main cashier regions such as MianShoppingCartRegion.
        /// </summary>
        public const string FreshWeight_ShoppingCartRegion = "FreshWeight_ShoppingCartRegion";//主界面-购物车工作区
        public const string FreshWeight_SelectGoods = "FreshWeight_SelectGoods";//选择商品
        public const string FreshWeight_MorePay = "FreshWeight_MorePay";//"多种支付方式，界面左侧
        public const string FreshWeight_MorePay_Right = "FreshWeight_MorePay_Right";//"多种支付方式，界面右侧

        /// <summary>
        /// 生鲜会员-主界面
        /// </summary>
        public const string FreshMemberMain = "FreshMemberMain";

        /// <summary>
        /// 生鲜会员-商品改价
        /// </summary>
        public const string FreshChangePriceMain = "FreshChangePriceMain";

        #endregion

        /// <summary>
        /// SettingsRight and CashierSettingsRight are separate right-hand regions, one for each
        /// settings page.
        /// </summary>
        public const string SettingsRight = "SettingsRight";//系统设置右侧

        public const string CashierSettingsRight = "CashierSettingsRight";//收银设置右侧

        public const string ProductDetail = "ProductDetail";//商品详情

        public const string MakeUpRightRegion = "MakeUpRightRegion";//商品补货

        public const string Stock = "Stock";//备货

        /// <summary>
        /// RecordsDetail is separate from MakeUpRightRegion and Stock, so each detail view needs
        /// its own host.
        /// </summary>
        public const string RecordsDetail = "RecordsDetail";//补货出库明细

        /// <summary>
        /// 批量添加商品
        /// </summary>
        public const string BatchAddProductMask = "BatchAddProductMask";

        /// <summary>
        /// 预包装商品
        /// </summary>
        public const string ProductPackMainRegion = "ProductPackMainRegion";

        /// <summary>
        /// 键盘
        /// </summary>
        public const string MivedorKeyBoardRegion = "MivedorKeyBoardRegion";
        /// <summary>
        /// 登录界面中键盘
        /// </summary>
        public const string LoginMivedorKeyBoardRegion = "LoginMivedorKeyBoardRegion";

        /// <summary>
        /// 负小票退货
        /// </summary>
        public const string RefundGoods_KeyBoardRegion = "RefundGoods_KeyBoardRegion";

        /// <summary>
        /// 无小票退货
        /// </summary>
        public const string ErrorOrder_KeyBoardRegion = "ErrorOrder_KeyBoardRegion";

        /// <summary>
        /// 新增供应商
        /// </summary>
        public const string AddSupplier_KeyBoardRegion = "AddSupplier_KeyBoardRegion";


        /// <summary>
        /// 入库出库选择标准商品
        /// </summary>
        public const string SelectProduct_KeyBoardRegion = "SelectProduct_KeyBoardRegion";

        /// <summary>
        /// 从小程序选择商品
        /// </summary>
        public const string ClassicalUpdate_KeyBoardRegion = "ClassicalUpdate_KeyBoardRegion";

        /// <summary>
        /// 补货选择商品
        /// </summary>
        public const string SelectGoods_KeyBoardRegion = "SelectGoods_KeyBoardRegion";

        /// <summary>
        /// AI产品批量选择产品
        /// </summary>
        public const string AIActivation_KeyBoardRegion = "AIActivation_KeyBoardRegion";
    }
}

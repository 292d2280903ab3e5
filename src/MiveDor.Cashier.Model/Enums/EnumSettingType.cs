namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 设置类型 跳转页面
    /// </summary>
    public enum EnumSettingType
    {
        /// <summary>
        /// Values identify pages to navigate to; both AISettingView (16) and AiSetting (21) exist,
        /// so keep their numbers distinct.
        /// </summary>
        PaymentParaView = 0,//支付参数
        PayTicketView = 1,//小票参数设置
        FunctionKeyView = 2,//快捷键设置
        ShowCategoryView = 3,//分类展示
        ProductSetView = 4,//商品展示
        HotSellProductView = 5,//热卖商品
        BalanceSetView = 6,//传呼屏设置
        LabelPrintSetView = 7,//标签打印
        PrinterSetView = 8,//打印机设置
        /// <summary>
        /// The comment describes ViceScreenSetView as the QR code setting; the name stays as it is.
        /// </summary>
        ViceScreenSetView = 9,//二维码设置
        SchoolPaySetView = 10,//校园通设置
        ClientShowSetView = 11,//客户端展示
        CashBoxView = 12,//钱箱设置
        DataDownLoadView = 13,//数据下载
        InputMethodSetView = 14,//中英输入法
        ModifyPwdView = 15,//密码修改
        AISettingView = 16,//AI设置
        AboutView = 17,//关于软件
        LabelTemplateSetView = 18,//标签模板设置
        TicketTypeView = 19,//小票设置
        CardReaderSettingView = 20,//离线会员卡读卡器
        AiSetting = 21,// AI设置
        ElectronicPriceTag = 22,// 电子价签设置
        OSD = 23, // 客显设置

        // Names the hardware-setting page parses from its command parameter; they open the same
        // pages as the view names above.
        Printer = PrinterSetView,//打印机设置
        SecondaryScreen = ViceScreenSetView,//副屏设置
        Clientshow = ClientShowSetView,//客显
        CashRegister = CashBoxView,//钱箱
        SchoolPay = SchoolPaySetView,//校园通（串口）
    }
}

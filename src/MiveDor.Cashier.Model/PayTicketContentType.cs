namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// Each value selects one receipt element; the numbering 0 to 28 has no gaps and existing
    /// numbers must not be reassigned.
    /// </summary>
    public enum PayTicketContentType
    {
        DefaultTemplate = 0,  //模版类型
        PageType = 1,   //纸张大小
        HeaderLogo = 2,    //店铺logo  
        /// <summary>
        /// The name is spelled StorenName; keep it as written, because renaming changes its string
        /// form.
        /// </summary>
        StorenName = 3,   //店铺名称  
        TicketType = 4,    //小票类型
        FlowNo = 5,  //流水号
        OrderNo = 6, //订单编号
        SaleName = 7,  //录入人
        SaleTime = 8,   //销售日期
        Pname = 9,  //商品名称 
        Quantity = 10,  //数量
        Price = 11,    //销售价
        Amount = 12,  //销售金额

        BarCode = 13,  //货号

        OriPrice =14,  //原价
        TotalQuantity =15, //商品总数量

        PaidAmount =16,  //总支付金额
        OriAmount =17,   //原价金额
        DiscountAmount =18,  //优惠金额
        MalingAmount =19,    //抹零金额
        PayMode =20,   //支付方式

        MemberNo =21,    //会员卡号
        MemberName =22,  //会员姓名
        AddPoint =23,   //本次积分
        TotalPoint =24,   //总积分

        TicketBarCodeNo =25,  //小票条码
        ContanctPhone =26,   //服务热线
        EndLogo =27,  //底部logo
        Remark =28   //备注
    }
}

using System;

namespace MiveDor.Cashier.Common.Enums
{
    /// <summary>
    /// 打印行的内容
    /// </summary>
    [Flags]
    public enum PrintLabel:ulong
    {
        /// <summary>
        /// EmptyLine is 0, so HasFlag(EmptyLine) and any mask test against it always succeed. Value
        /// 1 is not assigned.
        /// </summary>
        EmptyLine,
        /// <summary>
        /// 标题
        /// </summary>
        Title=2,
        /// <summary>
        /// 桌台号
        /// </summary>
        TableNumber=4,
        /// <summary>
        /// 订单号
        /// </summary>
        OrderNo=8,
        /// <summary>
        /// 交易单号
        /// </summary>
        TransNo=16,
        /// <summary>
        /// 备注
        /// </summary>
        Remake=32,
        /// <summary>
        /// 合计
        /// </summary>
        Total=64,
        /// <summary>
        /// 打印时间
        /// </summary>
        PrintTime=128,
        /// <summary>
        /// 其他费用
        /// </summary>
        OtherExpens=256,
        /// <summary>
        /// 店铺地址
        /// </summary>
        ShopAddress=512,
        /// <summary>
        /// 店铺名称
        /// </summary>
        ShopeName=1024,
        /// <summary>
        /// 下单时间
        /// </summary>
        PayTime=2048,
        /// <summary>
        /// 自定义
        /// </summary>
        Custome=4096,
        /// <summary>
        /// 自定义2
        /// </summary>
        Custome2=8192,
        UniqueCode = 16384,
        /// <summary>
        /// 二维码
        /// </summary>
        Code=32768,// 二维码
        /// <summary>
        /// 备註
        /// </summary>
        OrderName=65536,
        /// <summary>
        /// 订单名称
        /// </summary>
        OrderERemake=131072,
        /// <summary>
        /// 折扣
        /// </summary>
        Discount=262144,
        /// <summary>
        /// 支付方式
        /// </summary>
        PayMethod=524288,
        /// <summary>
        /// 座位号
        /// </summary>
        SeatingNo=1048576,
        /// <summary>
        /// Each label is a distinct power of two so that labels can be combined. The ulong base
        /// leaves room for labels up to bit 63.
        /// </summary>
        ExtraOrderName=2097152
    }
}

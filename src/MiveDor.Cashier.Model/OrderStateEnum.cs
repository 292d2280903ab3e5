namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 订单状态
    /// </summary>
    public enum OrderStateEnum
    {
        /// <summary>
        /// The numbers are not in lifecycle order: Paying (3) comes after Payed (2), so never
        /// compare states with &lt; or &gt;.
        /// </summary>
        Uploaded =0,//已上传
        Hang =1,//已挂单
        Payed =2,//已支付
        Paying =3,//支付中
        Vertifying =4,//已核销
    }
}

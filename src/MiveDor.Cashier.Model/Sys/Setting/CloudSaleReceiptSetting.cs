namespace MiveDor.Cashier.Model.Sys.Setting
{
    /// <summary>
    /// 云端小票设置，以Json保存在系统设置"sale_receipt_setting"中
    /// </summary>
    public class CloudSaleReceiptSetting
    {
        /// <summary>
        /// 纸张类型：1 80mm，3 订单页，其他为58mm
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 称重商品显示kg
        /// </summary>
        public bool show_weight { get; set; }

        /// <summary>
        /// 显示顶部logo
        /// </summary>
        public bool show_head_logo { get; set; }

        /// <summary>
        /// 顶部logo地址
        /// </summary>
        public string logoPath { get; set; }

        /// <summary>
        /// 显示底部二维码
        /// </summary>
        public bool show_tail_logo { get; set; }

        /// <summary>
        /// 底部二维码地址
        /// </summary>
        public string qrCodePath { get; set; }

        #region 顶部

        /// <summary>
        /// 门店名称
        /// </summary>
        public bool top_shop_name { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public bool top_order_type { get; set; }

        /// <summary>
        /// 流水号
        /// </summary>
        public bool top_serial_num { get; set; }

        /// <summary>
        /// 流水号位数
        /// </summary>
        public int serialBit { get; set; }

        /// <summary>
        /// 流水号起始值
        /// </summary>
        public int serialStart { get; set; }

        /// <summary>
        /// 单号
        /// </summary>
        public bool top_order_no { get; set; }

        /// <summary>
        /// 收银员
        /// </summary>
        public bool top_cashier { get; set; }

        /// <summary>
        /// 销售时间
        /// </summary>
        public bool top_sale_time { get; set; }

        /// <summary>
        /// 营业员
        /// </summary>
        public bool top_assistant { get; set; }

        #endregion

        #region 商品列

        /// <summary>
        /// 品名
        /// </summary>
        public bool list_goods_name { get; set; }

        /// <summary>
        /// 货号
        /// </summary>
        public bool list_code { get; set; }

        /// <summary>
        /// 原价
        /// </summary>
        public bool list_origin_price { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public bool list_quantity { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public bool list_single_price { get; set; }

        /// <summary>
        /// 小计
        /// </summary>
        public bool list_total { get; set; }

        #endregion

        #region 底部

        /// <summary>
        /// 共计件数
        /// </summary>
        public bool bottom_receive_count { get; set; }

        /// <summary>
        /// 实付
        /// </summary>
        public bool bottom_receive { get; set; }

        /// <summary>
        /// 原价合计
        /// </summary>
        public bool bottom_origin_price { get; set; }

        /// <summary>
        /// 优惠
        /// </summary>
        public bool bottom_reduce { get; set; }

        /// <summary>
        /// 抹零
        /// </summary>
        public bool is_fraction_trimed_amount_enabled { get; set; }

        /// <summary>
        /// 正价金额
        /// </summary>
        public bool is_normal_price_amount_enabled { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public bool bottom_pay_detail { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public bool bottom_phone { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string bottom_memo_info { get; set; }

        /// <summary>
        /// 小票条码
        /// </summary>
        public bool show_ticket_no { get; set; }

        /// <summary>
        /// 牌号
        /// </summary>
        public bool show_table_no { get; set; }

        #endregion

        #region 会员

        /// <summary>
        /// 会员号
        /// </summary>
        public bool vip_no { get; set; }

        /// <summary>
        /// 会员本次积分
        /// </summary>
        public bool vip_current_point { get; set; }

        /// <summary>
        /// 会员剩余积分
        /// </summary>
        public bool vip_point { get; set; }

        /// <summary>
        /// 会员余额
        /// </summary>
        public bool vip_money { get; set; }

        /// <summary>
        /// 剩余优惠券
        /// </summary>
        public bool show_member_coupons { get; set; }

        #endregion
    }
}

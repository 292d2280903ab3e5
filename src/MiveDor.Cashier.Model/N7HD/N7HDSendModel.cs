/*
 * Request and result shapes for a terminal payment flow. N7HDSendModel holds the amount, order and
 * goods text plus the terminal trace and time. N7Query adds merchant, terminal and pay-mode fields
 * to the signature and result codes it inherits from PayBaseResponse. ShowN7HDCombox holds a
 * terminal's model, number and MAC for display.
 */
namespace MiveDor.Cashier.Model.N7HD
{
    public class N7HDSendModel
    {
        public string total_fee { get; set; }
        public string OrderInfo { get; set; }
        public string GoodsDetail { get; set; }
        public string GoodsTag { get; set; }
        public string Attach { get; set; }
        public string terminal_trace { get; set; }
        public string terminal_time { get; set; }
    }
    /// <summary>
    /// Inherits key_sign, return_msg, result_code and return_code, so one object carries both the
    /// query fields and the reply status.
    /// </summary>
    public class N7Query: PayBaseResponse
    {
        public string pay_type { get; set; }
        public string merchant_no { get; set; }
        public string pay_mode { get; set; }
        public string pay_ver { get; set; }
        public string terminal_no { get; set; }
        //终端设备时间HH:mm:ss,限长8位
        public string terminal_time { get; set; }
        //终端设备流水号，建议每次支付终端设备流水号都不同，限长32位,终端查询时候用到的键    
        public string terminal_trace { get; set; }
        //结果通知终端号
        public string to_terminal_no { get; set; }
        //支付金额，整数12位，单位分
        public string total_fee { get; set; }
        //商户平台交易流水号，限长32位
        public string out_trade_no { get; set; }
    }
    /// <summary>
    /// 基类
    /// </summary>
    public class PayBaseResponse
    {
        //签名
        public string key_sign { get; set; }
        //错误代码描述
        public string return_msg { get; set; }
        //业务结果 
        public string result_code { get; set; }
        //通信标识
        public string return_code { get; set; }
    }
    public class ShowN7HDCombox
    {
        public string TerminalModel { get; set; }
        public string TerminalNo { get; set; }
        public string TerminalMac { get; set; }
    }
}

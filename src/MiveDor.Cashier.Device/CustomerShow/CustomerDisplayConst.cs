using System.ComponentModel;
using MiveDor.Cashier.Common;

namespace MiveDor.Cashier.Device.CustomerShow
{
    /// <summary> 
    /// 检验类型 
    /// </summary>  
    public enum SerialPortCheckType
    {
        /// <summary> 
        /// 无校验 
        /// </summary>  
        无校验 = 0,
        /// <summary> 
        /// 奇校验 
        /// </summary>  
        奇校验 = 1,
        /// <summary> 
        /// 偶校验 
        /// </summary>  
        偶校验 = 2,
    }

    /// <summary>
    /// 客显类型
    /// </summary>
    public enum CustomerDisplayType
    {
        /// <summary>
        /// 03H 清除所有显示内容。
        /// </summary>
        [Description("清屏")]
        Clear = 0,
        /// <summary>
        /// 01H 送一组数据，要求上位机显示交易过程中单项商品的付款单价。
        /// </summary>
        [Description("单价")]
        Price = 1,
        /// <summary>
        /// 02H 送一组数据，要求上位机显示交易过程中的应付金额。
        /// </summary>
        [Description("总计")]
        Total = 2,
        /// <summary>
        /// 04H 送一组数据，要求上位机显示交易过程中的收款金额。
        /// </summary>
        [Description("收款")]
        Recive = 3,

        /// <summary>
        /// 05H 送一组数据，要求上位机显示交易过程中的找零。
        /// </summary>
        [Description("找零")]
        Change = 4,

        /// <summary>
        /// ESC @ 复位客显(指示灯全灭)，再显示所送数据。
        /// </summary>
        [Description("初始化")]
        Initial = 5
    }
}

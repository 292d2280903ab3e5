using MiveDor.Cashier.Model.Peripherals.BarcodeScales;

namespace MiveDor.Cashier.Model.Peripheral.BarcodeScales
{
    /// <summary>
    /// 秤设置操作是否成功
    /// 附带上了是否操作成功保存到数据库或删除
    /// </summary>
    public class ScaleItemOperateResult: BarcodeScaleItem
    {
        /// <summary>
        /// 是否操作成功
        /// </summary>
        public bool Success { get; set; }


        /// <summary>
        /// 错误消息
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}

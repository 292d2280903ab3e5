namespace MiveDor.Cashier.Common.Enums
{
    /// <summary>
    /// 控件类型
    /// </summary>
    public enum ControlType
    {
        /// <summary>
        /// Members take implicit values from 0, so their order sets their numbers.
        /// </summary>
        Single, //文字
        TwoColums, //列表
        MuilColums,//列表
        BarCode,//条码
        QRCode,//二维码
        Image//图片
    }
}

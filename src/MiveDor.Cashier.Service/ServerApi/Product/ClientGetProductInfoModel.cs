using PropertyChanged;

namespace MiveDor.Cashier.Service.ServerApi.Product
{
    /// <summary>
    /// 统一商品列表中的一个商品（列表中可勾选）
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ClientGetProductInfoModel
    {
        /// <summary>
        /// 商品id
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string barCode { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string pname { get; set; }

        /// <summary>
        /// 是否勾选
        /// </summary>
        public bool IsChecked { get; set; }
    }
}

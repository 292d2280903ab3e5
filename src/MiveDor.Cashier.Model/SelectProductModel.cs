using PropertyChanged;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 可勾选的商品（商品选择器使用）
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class SelectProductModel : global::Product.Model.SelectProduct.SelectProductModel
    {
        /// <summary>
        /// 是否勾选
        /// </summary>
        public bool IsChecked { get; set; }
    }
}

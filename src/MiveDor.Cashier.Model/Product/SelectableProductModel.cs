/*
 * Adds a check state plus a Right-prefixed name and price to a product model, so a list can offer
 * the product for selection. Each setter returns on an equal value; otherwise it stores the value
 * and raises through the inherited OnPropertyChanged with a ProductDisplayFiled args object.
 * Nothing here copies between these values and the inherited product fields, so they change only
 * when set directly.
 */
using MiveDor.Cashier.Dtos.Product;

namespace MiveDor.Cashier.Model.Product
{
    /// <summary>
    /// 可选择的商品
    /// </summary>
    public class SelectableProductModel : PosProductModelDto
    {
        bool isChecked;
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                OnPropertyChanged(ProductDisplayFiled.IsChecked);
            }
        }

        string rightName;
        public string RightName
        {
            get { return rightName; }
            set
            {
                if (rightName == value) return;
                rightName = value;
                OnPropertyChanged(ProductDisplayFiled.RightName);
            }
        }
        decimal rightPrice;
        public decimal RightPrice
        {
            get { return rightPrice; }
            set
            {
                // Decimal equality ignores scale, so assigning 2.50 over 2.5 stores nothing and
                // raises no event.
                if (rightPrice == value) return;
                rightPrice = value;
                OnPropertyChanged(ProductDisplayFiled.RightPrice);
            }
        }
}
}

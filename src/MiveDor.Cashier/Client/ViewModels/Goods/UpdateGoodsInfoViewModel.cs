/*
 * Prism bindable view model with no properties, commands or behaviour of its own.
 */
using Prism.Mvvm;

namespace MiveDor.Cashier.Client.ViewModels.Goods
{
    public class UpdateGoodsInfoViewModel : BindableBase
    {
        public UpdateGoodsInfoViewModel()
        {
        }
    }
}

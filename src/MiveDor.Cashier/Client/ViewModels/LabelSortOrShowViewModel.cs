/*
 * Declares an empty view model with only a parameterless constructor.
 */
namespace MiveDor.Cashier.Client.ViewModels
{
    public class LabelSortOrShowViewModel
    {
        public LabelSortOrShowViewModel()
        {

        }
    }
}

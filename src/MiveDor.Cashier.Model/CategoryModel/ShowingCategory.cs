/*
 * Bindable category row with an id, a name and a visibility flag; each setter passes its own
 * property name to BaseModel.SetProperty, so change notifications carry the matching name.
 */
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model.CategoryModel
{
    public class ShowingCategory : BaseModel
    {
        string id;
        string pcName;
        bool isShow;

        public string Id
        {
            get { return id; }
            set { SetProperty(ref id, value, nameof(Id)); }
        }

        public string PcName
        {
            get { return pcName; }
            set { SetProperty(ref pcName, value, nameof(PcName)); }
        }

        public bool IsShow
        {
            get { return isShow; }
            set { SetProperty(ref isShow, value, nameof(IsShow)); }
        }
    }
}

// Stand-in for HandyControl (HandyControl.Collections.ManualObservableCollection<T>): an
// ObservableCollection filled from a list when it is made; the stock view model binds its tabs to it.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace HandyControl.Collections
{
    public class ManualObservableCollection<T> : ObservableCollection<T>
    {
        public ManualObservableCollection()
        {
        }

        public ManualObservableCollection(IEnumerable<T> collection) : base(collection)
        {
        }
    }
}

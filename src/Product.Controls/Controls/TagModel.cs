/*
 * Tag item for binding that holds a name, checked state, URL and id; the derived TagModelExtend
 * only adds an IsAddBtn flag.
 */
using System.ComponentModel;
using PropertyChanged;

namespace Product.Controls.Controls
{
    public class TagModel : INotifyPropertyChanged
    {
        public string Name { set; get; }
        public bool IsChecked { set; get; }
        public string Url { get; set; }
        public string Id { set; get; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
    public class TagModelExtend : TagModel
    {
        public bool IsAddBtn { set; get; }

        public TagModelExtend()
        {
        }
    }
}

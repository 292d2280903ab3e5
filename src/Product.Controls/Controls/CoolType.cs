using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Product.Controls.Controls
{
    /// <summary>
    /// One entry of the CoolListBox: a category (Id, Name) or, with Title set, an index letter
    /// heading. Children holds the second-level categories of a first-level one.
    /// </summary>
    public class CoolType : INotifyPropertyChanged
    {
        public string Id { set; get; }
        public string Name { set; get; }
        public bool Title { set; get; }
        public bool IsChecked { set; get; }
        public List<CoolType> Children { set; get; }
        public Visibility ShowSecond { set; get; } = Visibility.Collapsed;
        public Visibility ShowButton { set; get; } = Visibility.Collapsed;

        public event PropertyChangedEventHandler PropertyChanged;
    }
}

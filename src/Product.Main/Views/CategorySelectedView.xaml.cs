/*
 * Code-behind for a category list grouped by first character: clicking a button scrolls the list
 * box to the group whose FirstChar equals the button's content text.
 */
using Product.Model;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Product.Main.Views
{
    /// <summary>
    /// CategorySelectedView.xaml 的交互逻辑
    /// </summary>
    public partial class CategorySelectedView : UserControl
    {
        public CategorySelectedView()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            // Stops when ItemsSource is null or is not a collection of CategoryNodebyFirst.
            if (!(listbox.ItemsSource is ObservableCollection<CategoryNodebyFirst> data))
                return;

            // The button's Content must equal FirstChar exactly as text, and if several groups
            // match, the first one wins.
            CategoryNodebyFirst firstNode = data.Where(x => x.FirstChar == btn.Content.ToString()).FirstOrDefault();
            if (firstNode == null)
                return;

            listbox.ScrollIntoView(firstNode);
        }
    }
}

/*
 * Groups category nodes under one first letter for the hot-category view. Both properties return
 * early on equal values and otherwise notify through Prism's SetProperty. Nodes is an
 * ObservableCollection, so items added or removed in place notify through the collection itself;
 * only assigning a new collection notifies through Nodes.
 */
using Prism.Mvvm;
using MiveDor.Cashier.Common;

namespace MiveDor.Cashier.Model.Product.Category
{
    /// <summary>
    /// 热门标自动分类(按首字母分类)
    /// </summary>
    public class CategoryNodebyFirst:BindableBase
    {
        /// <summary>
        /// 首字母节点
        /// </summary>
        string firstChar;
        public string FirstChar
        {
            get { return firstChar; }
            set
            {
                if (firstChar == value)
                    return;
                SetProperty(ref firstChar, value);
            }
        }

        System.Collections.ObjectModel.ObservableCollection<CategoryNode> _nodes;
        public System.Collections.ObjectModel.ObservableCollection<CategoryNode> Nodes
        {
            get { return _nodes; }
            set
            {
                if (_nodes == value)
                    return;
                SetProperty(ref _nodes, value);
            }
        }
    }
}

/*
 * Groups category nodes under a first letter for a letter index. Nodes is an ObservableCollection,
 * so items added to or removed from it notify bound views. FirstChar and a replaced collection
 * notify through SetProperty.
 */
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;

namespace Product.Model
{
    /// <summary>
    /// 获取首字母用到的模型
    /// </summary>
    public class CategoryNodebyFirst : BindableBase
    {
        /// <summary>
        /// 首字母
        /// </summary>
        private string firstChar;
        public string FirstChar
        {
            get => firstChar;
            set
            {
                if (string.Equals(firstChar, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref firstChar, value);
            }
        }

        private ObservableCollection<CategoryNode> _nodes;
        public ObservableCollection<CategoryNode> Nodes
        {
            get => _nodes;
            set
            {
                if (Equals(_nodes, value))
                {
                    return;
                }

                SetProperty(ref _nodes, value);
            }
        }
    }
}

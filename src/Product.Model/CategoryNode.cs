/*
 * Bindable node of a category tree, with a name, id, child list, path and a NodeValue counter.
 * ShowChildNode has no field of its own and is computed from ChildNodes and NodeId. For that
 * reason both of those setters raise its change notice alongside their own.
 */
using Product.Infrastructure.Extensions;
using Prism.Mvvm;
using System;
using System.Collections.Generic;

namespace Product.Model
{
    public class CategoryNode : BindableBase
    {
        /// <summary>
        /// 节点名称
        /// </summary>
        private string nodeName;
        public string NodeName
        {
            get => nodeName;
            set
            {
                if (string.Equals(nodeName, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref nodeName, value);
            }
        }

        /// <summary>
        /// Replacing the list raises notices, but adding to or removing from the same List instance
        /// does not.
        /// </summary>
        private List<CategoryNode> childNodes;
        public List<CategoryNode> ChildNodes
        {
            get => childNodes;
            set
            {
                if (Equals(childNodes, value))
                {
                    return;
                }

                SetProperty(ref childNodes, value);
                // Raised by hand because ShowChildNode is computed from this list.
                OnPropertyChanged(nameof(ShowChildNode));
            }
        }

        /// <summary>
        /// 节点Id
        /// </summary>
        private long? nodeId;
        public long? NodeId
        {
            get => nodeId;
            set
            {
                if (nodeId == value)
                {
                    return;
                }
                SetProperty(ref nodeId, value);
                // Raised by hand because ShowChildNode also depends on the id.
                OnPropertyChanged(nameof(ShowChildNode));
            }
        }

        private int nodeValue;

        /// <summary>
        /// 用于与种类的选中因子（ID)，先记录当前节点的ID，则当自身Id发生不一致时触发改事件
        /// 这个主要是为了树形列表做的，去监听选中ID的改变，如果没有改变，则不重建选中树，如果发生变化，则重建
        /// </summary>
        public int NodeValue
        {
            get => nodeValue;
            set
            {
                if (nodeValue == value)
                {
                    return;
                }
                nodeValue = value;
                OnPropertyChanged(nameof(NodeValue));
            }
        }

        /// <summary>
        /// True only when the IsNotNullAndEmpty extension accepts ChildNodes and the id converted
        /// by ToLong is above zero; a node with children but an id of 0 shows none.
        /// </summary>
        public bool ShowChildNode => ChildNodes.IsNotNullAndEmpty() && nodeId.ToLong() > 0;

        private string categoryPath;

        /// <summary>
        /// 分类路径
        /// </summary>
        public string CategoryPath
        {
            get => categoryPath;
            set
            {
                if (string.Equals(categoryPath, value, StringComparison.Ordinal))
                {
                    return;
                }

                categoryPath = value;
                OnPropertyChanged(nameof(CategoryPath));
            }
        }
    }
}

/*
 * Tree node for the product category picker, holding a name, an optional id, child nodes, a sort
 * value and a full path. ShowChildNode is computed from NodeId and ChildNodes, so the setters of
 * those two raise a second notification for ShowChildNode after their own. This keeps bound views
 * in step. NodeName, NodeId and ChildNodes notify through Prism's SetProperty; NodeValue and
 * CategoryPath notify through ProductDisplayFiled args.
 */
using System.Collections.Generic;
using Prism.Mvvm;
using MiveDor.Cashier.Infrastructure.Extensions;
using Prism.Commands;

namespace MiveDor.Cashier.Model.Product.Category
{
    /// <summary>
    /// 类别节点
    /// </summary>
    public class CategoryNode : BindableBase
    {
        string nodeName;
        /// <summary>
        /// 节点名
        /// </summary>
        public string NodeName
        {
            get { return nodeName; }
            set
            {
                if (nodeName == value)
                    return;
                SetProperty(ref nodeName, value);
            }
        }

        /// <summary>
        /// 节点Id
        /// </summary>
        long? nodeId;
        /// <summary>
        /// ChildNodes is a plain List, so adding or removing children in place raises nothing. Only
        /// assigning a different list refreshes ShowChildNode bindings.
        /// </summary>
        List<CategoryNode> childNodes;
        int nodeValue;
        string categoryPath;
        /// <summary>
        /// 子节点
        /// </summary>
        public List<CategoryNode> ChildNodes
        {
            get { return childNodes; }
            set
            {
                if (childNodes == value)
                    return;
                SetProperty(ref childNodes, value);
                // Needed because ShowChildNode has no setter and would otherwise never notify when
                // its inputs change.
                OnPropertyChanged(ProductDisplayFiled.ShowChildNode);
            }
        }

        public long? NodeId
        {
            get { return nodeId; }
            set
            {
                // Comparison of nullable values: null equals null, and null against a value is
                // unequal, so clearing the id still notifies.
                if (nodeId == value)
                    return;
                SetProperty(ref nodeId, value);
                OnPropertyChanged(ProductDisplayFiled.ShowChildNode);
            }
        }

        /// <summary>
        /// 类别节点值，用于给类别节点做排序的
        /// </summary>
        public int NodeValue
        {
            get { return nodeValue; }
            set
            {
                if (nodeValue == value)
                    return;
                nodeValue = value;
                OnPropertyChanged(ProductDisplayFiled.NodeValue);
            }
        }

        public bool ShowChildNode
        {
            // True only when NodeId, converted with fallback 0, is above zero and ChildNodes
            // passes IsNotNullAndEmpty. A node whose id converts to 0 hides its children even when
            // it has some.
            get { return NodeId.ToLong(0) > 0 && ChildNodes.IsNotNullAndEmpty(); }
        }

        /// <summary>
        /// 类别全路径
        /// </summary>
        public string CategoryPath
        {
            get { return categoryPath; }
            set
            {
                if (categoryPath == value)
                    return;
                categoryPath = value;
                OnPropertyChanged(ProductDisplayFiled.CategoryPath);
            }
        }


    }
}

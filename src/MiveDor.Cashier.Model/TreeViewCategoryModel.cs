/*
 * A checkable node in a category tree. Its properties raise change notifications through
 * BaseModel's SetProperty, and parent and children links tie the nodes together. IsChecked has
 * three states. Its setter ignores a value equal to the current one; otherwise it stores the
 * value, raises a change notification and then calls OnCheckedChanged with the node. SelectSubTree
 * pushes a node's state down to every descendant, and no descendant's callback runs.
 */
using System;
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 可勾选的分类树节点（商品选择器使用）
    /// </summary>
    public class TreeViewCategoryModel : BaseModel
    {
        string mId;
        string mParentId;
        string mPcName;
        string mPcNo;
        int mPcLevel;
        string mCategoryPath;
        int mProductCount;
        /// <summary>
        /// Starts unchecked (false), not null. Null is kept for a partly checked node.
        /// </summary>
        bool? mIsChecked = false;
        TreeViewCategoryModel mParent;

        public string id
        {
            get { return mId; }
            set { SetProperty(ref mId, value, nameof(id)); }
        }

        public string parentId
        {
            get { return mParentId; }
            set { SetProperty(ref mParentId, value, nameof(parentId)); }
        }

        public string pcName
        {
            get { return mPcName; }
            set { SetProperty(ref mPcName, value, nameof(pcName)); }
        }

        public string pcNo
        {
            get { return mPcNo; }
            set { SetProperty(ref mPcNo, value, nameof(pcNo)); }
        }

        /// <summary>
        /// 层级，0为一级分类
        /// </summary>
        public int pcLevel
        {
            get { return mPcLevel; }
            set { SetProperty(ref mPcLevel, value, nameof(pcLevel)); }
        }

        public string categoryPath
        {
            get { return mCategoryPath; }
            set { SetProperty(ref mCategoryPath, value, nameof(categoryPath)); }
        }

        /// <summary>
        /// 分类（含子分类）下的商品数
        /// </summary>
        public int productCount
        {
            get { return mProductCount; }
            set { SetProperty(ref mProductCount, value, nameof(productCount)); }
        }

        /// <summary>
        /// 上级节点
        /// </summary>
        public TreeViewCategoryModel parent
        {
            get { return mParent; }
            set { SetProperty(ref mParent, value, nameof(parent)); }
        }

        /// <summary>
        /// 下级节点
        /// </summary>
        public List<TreeViewCategoryModel> children { get; set; } = new List<TreeViewCategoryModel>();

        /// <summary>
        /// 勾选状态变化后的回调
        /// </summary>
        public Action<TreeViewCategoryModel> OnCheckedChanged { get; set; }

        /// <summary>
        /// 勾选状态，null为部分勾选。变化后调用OnCheckedChanged。
        /// </summary>
        public bool? IsChecked
        {
            get { return mIsChecked; }
            set
            {
                // Setting the current value again, null over null included, returns here with no
                // notification and no callback. A callback that sets the same state back therefore
                // ends quietly.
                if (mIsChecked == value) return;
                mIsChecked = value;
                OnPropertyChanged(nameof(IsChecked));
                // Runs after the value is stored and announced, so the handler reads the new
                // state.
                OnCheckedChanged?.Invoke(this);
            }
        }

        /// <summary>
        /// 把本节点的勾选状态应用到全部下级节点（不触发下级节点的回调）
        /// </summary>
        public void SelectSubTree()
        {
            foreach (var child in children)
            {
                // Writing the field skips the child's setter, its equality check and its callback.
                // One click on a parent thus yields a single OnCheckedChanged, however deep the
                // tree is.
                child.mIsChecked = mIsChecked;
                // The setter is bypassed, so the change notification must be raised by hand here,
                // or bound checkboxes keep their old state.
                child.OnPropertyChanged(nameof(IsChecked));
                // Recurses to the leaves. A child already in the same state is still rewritten and
                // notified.
                child.SelectSubTree();
            }
        }
    }
}

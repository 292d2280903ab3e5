/*
 * Bindable node of a category tree. Each node keeps its own fields, a reference to its parent and
 * a list of child nodes, so a tree is built by filling SubCategorys and setting parent on each
 * child. Plain fields go through BaseModel.SetProperty under their own property names, while
 * IsChecked is handled by hand in its setter.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Model.Sync;

namespace MiveDor.Cashier.Model.CategoryModel
{
    /// <summary>
    /// 前端展示商品分类
    /// </summary>
    public class TreeViewCategroyModel : BaseModel
    {
        public static System.Action<TreeViewCategroyModel> CheckedAction;
        string mParentId;
        string mPcName;
        string mPcNo;
        string mPcLevel;
        string mShowName;
        TreeViewCategroyModel mParent;
        string mId;
        bool isChecked;
        string mCategoryPath;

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

        public string pcLevel
        {
            get { return mPcLevel; }
            set { SetProperty(ref mPcLevel, value, nameof(pcLevel)); }
        }

        public string showName
        {
            get { return mShowName; }
            set { SetProperty(ref mShowName, value, nameof(showName)); }
        }

        public TreeViewCategroyModel parent
        {
            get { return mParent; }
            set { SetProperty(ref mParent, value, nameof(parent)); }
        }

        public string id
        {
            get { return mId; }
            set { SetProperty(ref mId, value, nameof(id)); }
        }

        public string categoryPath
        {
            get { return mCategoryPath; }
            set { SetProperty(ref mCategoryPath, value, nameof(categoryPath)); }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                // Returns early when the value is unchanged, so assigning the same state raises no
                // notification; otherwise the field is stored before OnPropertyChanged is raised,
                // so handlers read the new value.
                if (isChecked == value) return;
                isChecked = value;

                OnPropertyChanged(nameof(IsChecked));
            }
        }

        public TreeViewCategroyModel()
        {
            // Every node starts with an empty child list, so callers can add children or iterate
            // without a null check; assigning SubCategorys later can still replace it, including
            // with null.
            SubCategorys = new List<TreeViewCategroyModel>();
        }

        List<TreeViewCategroyModel> _subCategorys;

        public List<TreeViewCategroyModel> SubCategorys
        {
            get { return _subCategorys; }
            set { SetProperty(ref _subCategorys, value, nameof(SubCategorys)); }
        }
    }


}

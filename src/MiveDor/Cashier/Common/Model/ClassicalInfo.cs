using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace MiveDor.Cashier.Common.Model;

/// <summary>
/// One category on the checkout screen, holding its child entries in Childrens; IsDefault marks the
/// entry that is kept in the first position.
/// </summary>
public class ClassicalInfo : BindableBase
{
    private string Id_;

    /// <summary>
    /// 分类ID
    /// </summary>
    public string Id
    {
        get { return Id_; }
        set
        {
            if (string.Equals(Id_, value))
            {
                return;
            }
            Id_ = value;
            // Change notices in this class use the names in PropertyNames rather than nameof, so renaming a
            // property without also changing PropertyNames leaves bound views showing old values.
            OnPropertyChanged(PropertyNames.Id);
        }
    }
    private bool isType;

    /// <summary>
    /// true表示数据展示皇冠
    /// </summary>
    public bool IsType
    {
        get => isType;
        set
        {
            if (isType == value)
            {
                return;
            }
            isType = value;
            OnPropertyChanged(PropertyNames.IsType);
        }
    }

    private int showNumber_;

    /// <summary>
    /// 显示次数
    /// </summary>
    public int ShowNumber
    {
        get { return showNumber_; }
        set
        {
            if (showNumber_ == value)
            {
                return;
            }
            showNumber_ = value;
            OnPropertyChanged(PropertyNames.ShowNumber);
        }
    }

    private bool isDefault_;

    /// <summary>
    /// true表示默认分类，固定在第一个位置
    /// </summary>
    public bool IsDefault
    {
        get { return isDefault_; }
        set
        {
            if (isDefault_ == value)
            {
                return;
            }
            isDefault_ = value;
            OnPropertyChanged(PropertyNames.IsDefault);
        }
    }

    private string _name;

    /// <summary>
    /// 分类名称
    /// </summary>
    public string Name
    {
        get => _name;
        set
        {
            if (string.Equals(_name, value))
            {
                return;
            }
            // Name, Childrens and IsShow go through SetProperty, while the other properties set
            // the field and raise the notice by hand; both paths raise one notice per real change.
            SetProperty(ref _name, value);
        }
    }

    private string pcNo_;
    public string PcNo
    {
        get { return pcNo_; }
        set
        {
            if (string.Equals(pcNo_, value))
            {
                return;
            }
            pcNo_ = value;
            OnPropertyChanged(PropertyNames.PcNo);
        }
    }

    private ObservableCollection<ChildrenInfo> childrens;
    /// <summary>
    /// 子菜单
    /// </summary>
    public ObservableCollection<ChildrenInfo> Childrens
    {
        get { return childrens; }
        set
        {
            // Reference comparison: assigning a different collection with the same items still
            // notifies, while changes inside the same collection are reported by the collection
            // and not by this property.
            if (ReferenceEquals(childrens, value))
            {
                return;
            }
            SetProperty(ref childrens, value);
        }
    }

    private bool isShow;
    /// <summary>
    /// 是否显示；true代表显示,false代表不显示
    /// </summary>
    public bool IsShow
    {
        get => isShow;
        set
        {
            if (isShow == value)
            {
                return;
            }
            SetProperty(ref isShow, value);
        }
    }

    /// <summary>
    /// The field is spelled isCkecked, but the property and its notice name are IsChecked, so
    /// bindings and PropertyNames must use IsChecked.
    /// </summary>
    private bool isCkecked;
    /// <summary>
    /// 是否选中
    /// </summary>
    public bool IsChecked
    {
        get { return isCkecked; }
        set
        {
            if (isCkecked == value)
            {
                return;
            }
            isCkecked = value;
            OnPropertyChanged(PropertyNames.IsChecked);
        }
    }

    private string logo_;

    /// <summary>
    /// 分类图片
    /// </summary>
    public string Logo
    {
        get { return logo_; }
        set
        {
            if (string.Equals(logo_, value))
            {
                return;
            }
            logo_ = value;
            OnPropertyChanged(PropertyNames.Logo);
        }
    }
}

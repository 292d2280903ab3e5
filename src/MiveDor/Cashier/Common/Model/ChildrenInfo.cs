/*
 * Holds one bindable child category entry whose setters return early when the new value equals the
 * stored one, so bound views get a notice only on a real change. Id, PcNo and ShowNumber raise
 * notices by hand, while Name and IsShow go through Prism's SetProperty.
 */
using Prism.Mvvm;

namespace MiveDor.Cashier.Common.Model;

public class ChildrenInfo : BindableBase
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
            // Static string.Equals is ordinal and case-sensitive and treats two nulls as equal, so
            // setting null over null raises no notice, but changing only letter case does.
            if (string.Equals(Id_, value))
            {
                return;
            }
            Id_ = value;
            // As in ClassicalInfo, the notice names come from PropertyNames, so each property here must keep
            // a matching entry there.
            OnPropertyChanged(PropertyNames.Id);
        }
    }

    private string pcNo_;

    /// <summary>
    /// 一级分类ID
    /// </summary>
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

    private int showNumber_;

    /// <summary>
    /// 点击的次数，默认给0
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

    private string _name;

    /// <summary>
    /// 一级分类名字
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

            // SetProperty stores the value and raises the notice under the calling member's name,
            // Name, so this property needs no PropertyNames entry.
            SetProperty(ref _name, value);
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
}

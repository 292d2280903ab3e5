namespace MiveDor.Cashier.Common.Model;

/// <summary>
/// Property names that ClassicalInfo and ChildrenInfo raise change notices with; each value is
/// the name of the property it stands for.
/// </summary>
internal static class PropertyNames
{
    public const string Id = "Id";
    public const string PcNo = "PcNo";
    public const string ShowNumber = "ShowNumber";
    public const string IsType = "IsType";
    public const string IsDefault = "IsDefault";
    public const string IsChecked = "IsChecked";
    public const string Logo = "Logo";
}

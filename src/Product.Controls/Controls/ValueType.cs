namespace Product.Controls.Controls
{
    /// <summary>
    /// Input kind of an AddOrSubtractNumTextBox: Nun whole numbers, Dec decimals, Str no filtering.
    /// </summary>
    public enum ValueType
    {
        Nun,
        Dec,
        Str
    }
}

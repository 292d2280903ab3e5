namespace Product.Controls.Controls
{
    /// <summary>
    /// The part of a date or time that a RollPriker wheel shows.
    /// </summary>
    public enum DateType
    {
        Year,
        Month,
        Day,
        Hour,
        Minute
    }
}

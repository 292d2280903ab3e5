namespace Product.Controls.Controls
{
    /// <summary>
    /// Sort state of a list column header: None unsorted, Asc ascending, Desc descending.
    /// </summary>
    public enum SortDirection
    {
        None,
        Asc,
        Desc
    }
}

namespace MiveDor.Cashier.Model.Enum
{
    /// <summary>
    /// Positional values starting with None = 0, so the default is None.
    /// </summary>
    public enum MessageOpType
    {
        None,
        Close,
        Min,
        Max,
        Hidden,
        Refresh,
        ToolBarClick,
        ScanCode,
        QrCode,
        MemberReg,
        WeighResult,
        WeighUnitName,
        Tip,
        Focus,
        LoginSuccess,
        ManualAdd,
        AutoAdd,
    }
}

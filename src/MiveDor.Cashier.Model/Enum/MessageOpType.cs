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

        // Operations the client's views and view models publish or handle; values continue
        // from AutoAdd in this order.
        KeySound,
        刷新会员OnAuthorize,
        FocusChanged,
        ObtainFocus,
        MainSetFocus,
        RefreshOrder,
        MergePayEnd,
        UpdateVipCode,
        UploadPayVisiable,
        FreshWapPay,
        SearchOrder,
        会员登出,
        CmdShowPayCode,
        CancelMemberLoginTab,
        ChapterSuccess,
        MemberSelect,
        UpdateBusinessView,
        SetShellViewVisibility,
        Added,
        Removed,
        All,
        CloseMask,
        MaskClosed,
        Print,
        Success,
        菜单切换,
        Commodity,
        SetIsLeftNavIconBar,

        // The left-navigation collapse message: the left bar publishes SetIsLeftNavIconBar
        // (true = collapsed), the shell hides the bar on it and the top bar shows its menu button.
        隐藏左侧导航栏 = SetIsLeftNavIconBar,
        MenuShow = SetIsLeftNavIconBar,
    }
}

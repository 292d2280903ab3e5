namespace MiveDor.Cashier.Common.Enums
{
    /// <summary>
    /// Activation states; the numbers are stored values.
    /// </summary>
    public enum ActivationStatus
    {
        TrialPeriodOneDay = 0,//试用 1 天 试用期（提交申请后默认赠送 1 天试用）
        TrialPeriod15Day = 1,//试用 15天 试用期
        NotActive = 2,//没有试用，尚未激活
        Reviewing = 3,//试用 3 天申请审批中
        Reject = 4,//审批被拒绝,
        Active = 5,//已激活
        Expired = 6,//已过期
        Warning = 7,//试用中，剩余一天以上
        Middle = 8,//试用中，剩余不足一天
        // 其它写法，与上面同值
        Activated = Active,
        Activation = Active,
        NotActivated = NotActive,
        NotActivation = NotActive,
        ExpireTrading = Expired,
    }
}

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 审核状态
    /// </summary>
    public enum EnumConfirmStatus
    {
        //新增
        created = 0,

        //已审核
        confirmed = 1,

        //已禁用
        disabled = 2,

        //退款中
        refunding = 3,

        //已完成
        completed = 4
    }
}

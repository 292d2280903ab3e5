namespace MiveDor.Cashier.Service.ServerApi.Model
{
    /// <summary>
    /// 拣货任务商品行下的拣货明细
    /// </summary>
    public class PickingTaskDetailDetailVosItem
    {
    }
}

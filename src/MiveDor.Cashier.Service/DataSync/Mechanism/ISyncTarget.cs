namespace MiveDor.Cashier.Service.DataSync.Mechanism
{
    /// <summary>
    /// 数据同步对象
    /// </summary>
    public interface ISyncTarget
    {
        /// <summary>
        /// 返回同步对象(同步类型)
        /// </summary>
        /// <returns></returns>
        string GetSyncTarget();


        /// <summary>
        /// Typed as object, so each implementation decides what it holds and callers must cast it.
        /// </summary>
        object TargetObject { get; set; }
    }
}

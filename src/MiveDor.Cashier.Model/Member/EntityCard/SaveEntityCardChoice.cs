namespace MiveDor.Cashier.Model.Member.EntityCard
{
    /// <summary>
    /// 保存实体卡介质
    /// </summary>
    public class SaveEntityCardChoice
    {
        /// <summary>
        /// 卡介质
        /// </summary>
        public string cardMedia { get; set; }
    }
}

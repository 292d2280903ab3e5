/*
 * A hang-order row whose content sits in one HangOrderInfo string, alongside user, store and time.
 */
namespace MiveDor.Cashier.Model.DbEntity
{
    public class pos_hangOrder_info
    {
        public long id { get; set; }
        public string userId { get; set; }
        public string storeId { get; set; }
        public string HangOrderInfo { get; set; }
        public string hangOrderTime { get; set; }
    }
}

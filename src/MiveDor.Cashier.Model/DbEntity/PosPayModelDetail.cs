/*
 * A key, value and URL row scoped by tenantId and masterId, with a DeleteFlag.
 */
namespace MiveDor.Cashier.Model.DbEntity
{
   public class PosPayModelDetail
    {
        public string tenantId { get; set;}
        public string masterId { get;set;}
        public string pdKey { get;set; }
        public string pdValue { get; set; }
        public string pdUrl { get; set; }
        public bool DeleteFlag { get; set; }
    }
}

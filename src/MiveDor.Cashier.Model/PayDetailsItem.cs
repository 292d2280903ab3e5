/*
 * Plain string-only data row for one payment detail entry, holding a pdKey/pdValue pair, a pdUrl
 * and a masterId, with no validation or notification.
 */
namespace MiveDor.Cashier.Model
{
    public class PayDetailsItem
    {

        public string id
        {
            get;
            set;
        }
        public string tenantId
        {
            get;
            set;
        }
        public string createUser
        {
            get;
            set;
        }
        public string createDate
        {
            get;
            set;
        }
        public string masterId
        {
            get;
            set;
        }
        public string pdKey
        {
            get;
            set;
        }
        public string pdValue
        {
            get;
            set;
        }
        public string pdUrl
        {
            get;
            set;
        }
    }
}

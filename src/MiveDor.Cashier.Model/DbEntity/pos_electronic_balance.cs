/*
 * A connection record for an electronic scale: its ids, brand, IP address, port, connection and
 * send status, tenant and store.
 */
using MiveDor.Cashier.Infrastructure;

namespace MiveDor.Cashier.Model.DbEntity
{
    public class pos_electronic_balance
    {
        public long id { get; set; }
        public long balanceId { get; set; }
        public string balanceName { get; set; }
        public long balanceBrandId { get; set; }
        public string balanceBrandName { get; set; }
        public int connStatus { get; set; }
        public string ipAddress { get; set; }
        /// <summary>
        /// The port is stored as a long, wider than a network port needs.
        /// </summary>
        public long port { get; set; }
        public int sendStatus { get; set; }
        public long tenantId { get; set; }
        public string storeId { get; set; }

    }
}

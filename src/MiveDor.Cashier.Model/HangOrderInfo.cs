/*
 * Generic wrapper that pairs a store id and a worker id with a list of T.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model
{
   public class HangOrderInfo<T>
    {
        public string StoreId { get; set; }
        public string WorkerId { get; set; }
        public List<T> Body { get; set; }
    }
}

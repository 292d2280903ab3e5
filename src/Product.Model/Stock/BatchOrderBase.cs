/*
 * Generic batch order envelope that pairs a payload of type T with its id, creator, creation time,
 * quantity and total price.
 */
using System;

namespace Product.Model.Stock
{
    public class BatchOrderBase<T>
    {
        public long Id { get; set; }
        public T Data { get; set; }
        public string CreateUserName { get; set; }
        public DateTime CreateDateTime { get; set; }

        public decimal Numb { get; set; }

        public string TotalPrice { get; set; }

    }
}

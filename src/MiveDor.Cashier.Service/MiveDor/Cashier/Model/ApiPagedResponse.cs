/*
 * Paged API reply: an HttpReturnData carrying a List<T>, plus page number, page size, total and
 * page count.
 */
using MiveDor.Cashier.Service.ServerService;
using System.Collections.Generic;

namespace MiveDor.Cashier.Model
{
    public class ApiPagedResponse<T> : HttpReturnData<List<T>>
    {
        public int pageNum { get; set; }

        public int pageSize { get; set; }

        public int total { get; set; }

        public int pages { get; set; }
    }
}

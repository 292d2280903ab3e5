/*
 * Holds the result of a task query: a success flag, a message, the task id, its integer status,
 * and the images as a count plus a URL list. imgNumber is stored on its own and is never derived
 * from imgUrls.
 */
using System.Collections.Generic;

namespace Product.Model.Response
{
    public class AiQueryResult
    {
        public int imgNumber { get; set; }

        public List<string> imgUrls { get; set; }

        /// <summary>
        /// 结果信息
        /// </summary>
        public string resultMsg { get; set; }

        public bool success { get; set; }

        public string taskId { get; set; }

        public int taskStatus { get; set; }
    }
}

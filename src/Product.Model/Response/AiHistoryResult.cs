/*
 * Holds the result of a history lookup: a success flag, a message, an image count and a list of
 * image URLs.
 */
using System.Collections.Generic;

namespace Product.Model.Response
{
    public class AiHistoryResult
    {
        public int imgNumber { get; set; }

        public List<string> imgUrls { get; set; }

        public string resultMsg { get; set; }

        public bool success { get; set; }
    }
}

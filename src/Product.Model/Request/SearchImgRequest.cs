/*
 * Query for an image search, keyed by commodity code and search name.
 */
namespace Product.Model.Request
{
    public class SearchImgRequest
    {
        public string commodityCode { get; set; }
        public int? maxImgSize { get; set; }
        public string searchName { get; set; }
        public bool? standard { get; set; }
    }
}

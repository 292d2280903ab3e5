/*
 * Carries the parameters for an AI image-generation request as plain properties; numeric fields
 * are 0 when unset.
 */
namespace Product.Model.Request
{
    public class AiCreateImageRequest
    {
        public string backdrop { get; set; }
        public int imgCategory { get; set; }
        public string imgName { get; set; }
        public int imgNumber { get; set; }
        public string imgSize { get; set; }
        public string otherPrompt { get; set; }
        public string style { get; set; }
    }
}

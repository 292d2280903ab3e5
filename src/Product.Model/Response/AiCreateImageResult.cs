/*
 * Holds the outcome of an image-creation request: a success flag, a message and a task id.
 */
namespace Product.Model.Response
{
    public class AiCreateImageResult
    {
        public string resultMsg { get; set; }

        public bool success { get; set; }

        public string taskId { get; set; }
    }
}

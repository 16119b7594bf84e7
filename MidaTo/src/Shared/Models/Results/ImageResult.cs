/*
 * Result carrying one image URL, null until set.
 */
namespace MidaTo.Shared.Models.Results
{
    public class ImageResult : BaseResult
    {
        public string Url { get; set; }

        public ImageResult()
        {
        }
    }
}

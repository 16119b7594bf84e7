/*
 * Result carrying image URLs; the constructor starts with an empty list, not null.
 */
using System.Collections.Generic;

namespace MidaTo.Shared.Models.Results
{
    public class ImagesResult : BaseResult
    {
        public List<string> Urls { get; set; }

        public ImagesResult() : base()
        {
            this.Urls = new List<string>();
        }
    }
}

/*
 * Result carrying photo buckets; the constructor creates an empty list, so Items starts non-null.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Results
{
    public class SubmittedPhotoResult : BaseResult
    {
        public List<PhotoBucket> Items { get; set; }

        public SubmittedPhotoResult()
        {
            this.Items = new List<PhotoBucket>();
        }
    }
}

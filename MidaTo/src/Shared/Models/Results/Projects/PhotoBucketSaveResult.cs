/*
 * Reports a photo bucket save with a Message and a Code read as PhotoBucketErrorType.
 */
using System;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Results.Projects
{
    public class PhotoBucketSaveResult: BaseResult
    {
        public PhotoBucketSaveResult()
        {
            // Defaults to -1, so an untouched result maps to None unless -1 is a defined
            // PhotoBucketErrorType value.
            Code = -1;
        }

        public int Code { get; set; }
        public string Message { get; set; }

        public PhotoBucketErrorType InvalidMemberType
        {
            get
            {
                return Enum.IsDefined(typeof(PhotoBucketErrorType), Code) ? ((PhotoBucketErrorType)Code) : PhotoBucketErrorType.None;
            }
        }
    }
}

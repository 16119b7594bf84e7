/*
 * Common outcome of an online call: the HTTP status, an error code such as "NoInternet" and a
 * title. Error and Title both start as null.
 */
namespace MidaTo.Shared.Models.Results
{
    using System.Net;

    public class BaseResult
    {
        public virtual HttpStatusCode StatusCode { get; set; }
        public virtual string Error { get; set; }
        public string Title { get; set; }
        
        public BaseResult()
        {
            Title = null;
            Error = null;
        }
    }
}

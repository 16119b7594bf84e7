/*
 * Feedback record carrying user, company, app, platform and language details. Only Comment goes
 * through SetProperty, and it is serialized under the JSON name Feedback.
 */
using Newtonsoft.Json;
using System;

namespace MidaTo.Shared.Models.Feedback
{
    public class FeedBack : BindableBase
    {
        string comment;
        [JsonProperty("Feedback")]
        public string Comment
        {
            get => comment;

            set => SetProperty(ref comment, value);
        }
        public string Username { get; set; }
        public string Email { get; set; }
        public int Role { get; set; }
        public string CompanyName { get; set; }
        public string AppVersion { get; set; }
        public string Platform { get; set; }
        public string Version { get; set; }
        public string Language { get; set; }
        public DateTime SubmissionTime { get; set; }
    }
}

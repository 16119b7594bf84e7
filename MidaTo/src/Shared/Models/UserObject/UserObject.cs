/*
 * Serializable session root that combines the token, company settings, user profile, linked
 * accounts, workhour suggestion, version-check data and privacy-policy link.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MidaTo.Shared.Models.UserObject
{
    [Serializable]
    public class UserObject
    {
        WorkhourSuggestion workhourSuggestion;
        public string Token { get; set; }

        public int MainWidgetId { get; set; }

        /// <summary>
        /// Serialized under the JSON key TableColumnProperties rather than ColumnSizes.
        /// </summary>
        [JsonProperty("TableColumnProperties")]
        public List<TableColumnSizeInfo> ColumnSizes { get; set; }
        public Company Company { get; set; }

        public User User { get; set; }

        public List<LinkedUser> LinkedUsers { get; set; }

        /// <summary>
        /// The setter only stores the value and raises no change notification.
        /// </summary>
        public WorkhourSuggestion WorkhourSuggestion
        {
            get => workhourSuggestion;
            set
            {
                workhourSuggestion = value;
            }
        }

        public AppVersionControl AppVersionControl { get; set; }

        public string PrivacyPolicyUrl { get; set; }
    }
}

/*
 * Bindable news article read from JSON, with its read state kept in one field that is exposed both
 * as IsNotRead and as its inverse IsRead; ArticleResult wraps a single loaded article.
 */
using Newtonsoft.Json;
using System;
using MidaTo.Shared.Models;

namespace MidaTo.Shared
{
    public class News : BindableBase
    {
        [JsonProperty("Published")]
        public DateTime DatePosted { get; set; }
        public int Id { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// Static switch shared by every article. While it is false, the Body setter drops every
        /// assignment, including those made during JSON deserialization, so Body stays null.
        /// </summary>
        public static bool SetBody = false;
        private bool isNotRead = false;
        [JsonIgnore]
        public bool IsNotRead
        {
            get { return isNotRead; }
            set { SetProperty(ref isNotRead, value); }
        }

        /// <summary>
        /// IsNotRead is ignored by JSON but IsRead is not, so incoming data sets the read state
        /// through this property. It stores the negated value in the same field and passes
        /// "IsNotRead" to SetProperty.
        /// </summary>
        public bool IsRead
        {
            get { return !isNotRead; }
            set { SetProperty(ref isNotRead, !value, "IsNotRead"); }
        }
        
        private string body;
        public string Body
        {
            get { return body; }
            set
            {
                if (SetBody)
                {
                    SetProperty(ref body, value);
                }
            }
        }
        private string author;
        public string Author
        {
            get { return author; }
            set
            {
                SetProperty(ref author, value);
            }
        }

        private string summary;
        public string Summary
        {
            get { return summary; }
            set
            {
                SetProperty(ref summary, value);
            }
        }
    }

    public class ArticleResult : Shared.Models.Results.BaseResult
    {
        public News Article { get; set; }
    }
}

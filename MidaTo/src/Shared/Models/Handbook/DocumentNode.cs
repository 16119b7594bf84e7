/*
 * Models handbook articles as nodes for JSON: a flat compact form filled from a HandbookArticle,
 * and a full node that adds child nodes, a change log entry, a publish date and a version number.
 * The constructors that take an article copy its fields through the shared Init. The full node
 * starts with an empty child list, so a tree can be built by adding to Children without a null
 * check.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Models.DTO;
using System;
using System.Collections.Generic;

namespace MidaTo.Shared.Models.Handbook
{
    public class DocumentNodeCompact
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        public int Order { get; set; }
        public string Cipher { get; set; }
        public string NodeType { get; set; }
        public int Level { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }

        public string ParentId { get; set; }
        /// <summary>
        /// Typed as the full node rather than the compact form, and Init leaves it unset, so it
        /// stays null until assigned elsewhere.
        /// </summary>
        public DocumentNode Parent { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }

        public DocumentNodeCompact()
        {
        }

        public DocumentNodeCompact(HandbookArticle article) : this()
        {
            Init(article);
        }

        /// <summary>
        /// Copies id, parent id, title, cipher, level, content and the article's ArticleOrder into
        /// Order; Name, NodeType and Parent are not touched.
        /// </summary>
        protected void Init(HandbookArticle article)
        {
            this.Id = article.Id;
            this.ParentId = article.ParentId;
            this.Title = article.Title;
            this.Cipher = article.Cipher;
            this.Level = article.Level;
            this.Order = article.ArticleOrder;
            this.Content = article.Content;
        }
    }
    public class DocumentNode : DocumentNodeCompact
    {
        [JsonProperty("children")]
        public List<DocumentNode> Children { get; set; }

        public bool IsExpanded { get; set; }

        [JsonProperty("changeLog")]
        public ChangeLog ChangeLog { get; set; }

        [JsonProperty("publishedDate")]
        public DateTime? PublishedDate { get; set; }
        [JsonProperty("versionNumber")]
        public string VersionNumber { get; set; }

        public DocumentNode()
        {
            Children = new List<DocumentNode>();
        }

        /// <summary>
        /// Does not chain to the parameterless constructor, so it creates the child list itself
        /// before Init.
        /// </summary>
        public DocumentNode(HandbookArticle article)
        {
            Children = new List<DocumentNode>();
            Init(article);
        }
    }

    public class ChangeLog
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("date")]
        public DateTime Date { get; set; }
    }
}

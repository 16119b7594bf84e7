/*
 * Holds one handbook article as a SQLite row keyed by its string Id and filled field by field from
 * a DocumentNodeCompact. Equality looks at Id alone. HandbookArticleFTS derives from it but hides
 * Id with its own property, so code that sees the base type and code that sees the derived type
 * read separate Id values.
 */
using MidaTo.Shared.Models.Handbook;

namespace MidaTo.Shared.Models.DTO
{
    public class HandbookArticle : System.IEquatable<HandbookArticle>
    {
        [SQLite.PrimaryKey]
        public string Id { get; set; }

        public string ParentId { get; set; }

        public int ArticleOrder { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public int Level { get; set; }

        public string Cipher { get; set; }

        public HandbookArticle(DocumentNodeCompact node)
        {
            Id = node.Id;
            ParentId = node.ParentId;
            ArticleOrder = node.Order;
            Title = node.Title;
            Content = node.Content;
            Level = node.Level;
            Cipher = node.Cipher;
        }

        public HandbookArticle() {}

        public bool Equals(HandbookArticle other)
        {
            if (other == null)
                return false;

            // Only Id is compared, so two articles with the same Id but different Title or Content
            // count as equal.
            return Id.Equals(other.Id);
        }
    }

    public class HandbookArticleFTS : HandbookArticle
    {
        /// <summary>
        /// This new property carries no SQLite.PrimaryKey attribute, and setting it leaves the base
        /// Id untouched.
        /// </summary>
        new public string Id { get; set; }
        public HandbookArticleFTS() : base(){}
    }
}

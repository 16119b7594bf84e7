using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Documents;

namespace MidaTo.Shared.Models.GraphQL
{
    /// <summary>
    /// File node holding its current revision and, when requested, the revision history.
    /// </summary>
    public class GQLFile : GQLNode, ICloneable
    {
        [JsonProperty("revision")]
        public GQLFileRevision Revision { get; set; }

        [JsonProperty("revisions")]
        public List<GQLFileRevision> Revisions { get; set; }

        /// <summary>
        /// This method implements the ICloneable interface and was created to assist the refresh of the folder content. Keeps the folder navigation intact.
        /// </summary>
        /// <returns>The file clone.</returns>
        public object Clone()
        {
            // Type and Permissions are not copied, so the clone keeps the default node type and
            // null permissions.
            var folderClone = new GQLFile
            {
                Id = this.Id,
                Name = this.Name
            };

            if (this.Revision != null)
            {
                folderClone.Revision = (GQLFileRevision)this.Revision.Clone();
            }

            // Revisions stays null on the clone when the source has none, which keeps "not loaded"
            // apart from an empty list.
            if (this.Revisions != null)
            {
                folderClone.Revisions = new List<GQLFileRevision>();
                foreach (var revisionToClone in this.Revisions)
                {
                    folderClone.Revisions.Add((GQLFileRevision)revisionToClone.Clone());
                }
            }

            return folderClone;
        }

        public override DCMenuContext MenuContext => DCMenuContext.File;
    }
}

/*
 * Represents a document-center folder node with its breadcrumb path and its content. It adds a
 * Clone that copies the folder and its content, and it reports the Folder menu context.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Documents;

namespace MidaTo.Shared.Models.GraphQL
{
    public class GQLFolder : GQLNode, ICloneable
    {
        [JsonProperty("breadcrumb")]
        public List<GQLFolder> Breadcrumb { get; set; }

        [JsonProperty("content")]
        public GQLFolderContent Content { get; set; }

        /// <summary>
        /// Copies Id, Name and Type and deep-clones Content through GQLFolderContent.Clone;
        /// Breadcrumb and Permissions stay null in the copy.
        /// </summary>
        public object Clone()
        {
            var folderClone = new GQLFolder
            {
                Id = this.Id,
                Name = this.Name,
                Type = this.Type
            };

            if (this.Content != null)
            {
                folderClone.Content = (GQLFolderContent)this.Content.Clone();
            }

            return folderClone;
        }

        public override DCMenuContext MenuContext => DCMenuContext.Folder;
    }
}

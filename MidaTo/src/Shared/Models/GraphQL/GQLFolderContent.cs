/*
 * Holds a folder's child folders and files and deep-copies both lists by cloning each entry. Each
 * cloned folder in turn clones its own content.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.GraphQL
{
    public class GQLFolderContent : ICloneable
    {
        [JsonProperty("folders")]
        public List<GQLFolder> Folders { get; set; }

        [JsonProperty("files")]
        public List<GQLFile> Files { get; set; }

        /// <summary>
        /// Both lists must be non-null, since a null Folders or Files makes its foreach throw.
        /// Empty lists give empty copies.
        /// </summary>
        public object Clone()
        {
            var contentClone = new GQLFolderContent();

            contentClone.Folders = new List<GQLFolder>();
            foreach (var folderToClone in this.Folders)
            {
                contentClone.Folders.Add((GQLFolder)folderToClone.Clone());
            }

            contentClone.Files = new List<GQLFile>();
            foreach (var fileToClone in this.Files)
            {
                contentClone.Files.Add((GQLFile)fileToClone.Clone());
            }

            return contentClone;
        }
    }
}

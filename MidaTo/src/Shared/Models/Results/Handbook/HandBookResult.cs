/*
 * Returns a handbook's compact document nodes with its title, change log, optional published date
 * and version number; Items is created empty, the rest start null.
 */
using System;
using System.Collections.Generic;
using MidaTo.Shared.Models.Handbook;

namespace MidaTo.Shared.Models.Results.Handbook
{
    public class HandBookResult : BaseResult
    {
        public HandBookResult()
        {
            Items = new List<DocumentNodeCompact>();
        }

        public List<DocumentNodeCompact> Items { get; set; }

        public string HandbookTitle { get; set; }

        public ChangeLog ChangeLog { get; set; }

        public DateTime? PublishedDate { get; set; }

        public string VersionNumber { get; set; }
    }
}

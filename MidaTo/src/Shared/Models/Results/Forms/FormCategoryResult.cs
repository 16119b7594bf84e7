/*
 * Holds FormCategory items for a result and guards the list so that readers never get null back
 * from Items.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Forms;

namespace MidaTo.Shared.Models.Results.Forms
{
    public class FormCategoryResult : BaseResult
    {
        /// <summary>
        /// Backing list, created by the constructor and replaced only when a non-null list is
        /// assigned.
        /// </summary>
        private List<FormCategory> items;

        public List<FormCategory> Items
        {
            get
            {
                // Rebuilds an empty list if the field is null, so callers can enumerate or Add
                // without checking.
                if (items == null)
                {
                    items = new List<FormCategory>();
                }

                return items;
            }
            set
            {
                // A null assignment is ignored: setting Items = null keeps the current list rather
                // than clearing it.
                if (value != null)
                {
                    items = value;
                }
            }
        }

        public FormCategoryResult()
        {
            items = new List<FormCategory>();
        }
    }
}

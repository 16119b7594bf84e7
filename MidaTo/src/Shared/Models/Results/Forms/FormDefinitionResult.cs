/*
 * Holds FormDefinition items for a result; the backing list is created up front, the getter never
 * returns null and the setter rejects null.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.Results.Forms
{
    public class FormDefinitionResult : BaseResult
    {
        /// <summary>
        /// Backing list that is only ever replaced by a non-null value.
        /// </summary>
        private List<FormDefinition> items;

        public List<FormDefinition> Items
        {
            get
            {
                // Recreates an empty list if the field is null, so a caller's foreach or Add
                // cannot hit a null reference.
                if (items == null)
                {
                    items = new List<FormDefinition>();
                }

                return items;
            }
            set
            {
                // Assigning null leaves the existing list in place instead of clearing it.
                if (value != null)
                {
                    items = value;
                }
            }
        }

        public FormDefinitionResult()
        {
            items = new List<FormDefinition>();
        }
    }
}

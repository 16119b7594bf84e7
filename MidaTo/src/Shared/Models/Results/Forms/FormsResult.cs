/*
 * Holds Form items for a result, with a lazily guarded list: the getter never returns null and
 * assigning null is ignored.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Forms;

namespace MidaTo.Shared.Models.Results.Forms
{
    public class FormsResult : BaseResult
    {
        /// <summary>
        /// Backing list, set by the constructor and replaced only with a non-null value.
        /// </summary>
        private List<Form> items;

        public List<Form> Items
        {
            get
            {
                if (items == null)
                {
                    items = new List<Form>();
                }

                return items;
            }
            set
            {
                // Assigning null keeps the previous list, so Items = null does not clear it.
                if (value != null)
                {
                    items = value;
                }
            }
        }

        public FormsResult()
        {
            items = new List<Form>();
        }
    }
}

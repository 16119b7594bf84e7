/*
 * A named competence grouping. Its Id and Name pass straight through to BaseINamed, and Clone
 * copies both into a new object.
 */
using System;
namespace MidaTo.Shared.Models.CompetenceOverview
{
    public class CompetenceCategory : BaseINamed, ICloneable
    {
        public override int Id
        {
            get
            {
                return base.Id;
            }

            set
            {
                base.Id = value;
            }
        }

		public override string Name
		{
            get
            {
                return base.Name;
            }

            set
            {
                base.Name = value;
            }
		}

        /// <summary>
        /// Copies from the base fields, so the result carries only Id and Name.
        /// </summary>
        public object Clone()
        {
            return new CompetenceCategory()
            {
                Id = this.id,
                Name = this.name,

            };
        }
    }
}

/*
 * Base SQLite row for registration items. It holds an auto-incremented Id, a type descriptor that
 * subclasses set in their constructors, a creation time, three name slots and a Json payload.
 */
using System;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.DTO
{
    public class RegistrationItemDTOBase
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }

        protected RegistrationItemTypeDescriptor typeDescriptor;
        public RegistrationItemTypeDescriptor TypeDescriptor
        {
            get
            {
                return typeDescriptor;
            }
            set
            {
                typeDescriptor = value;
            }
        }

        public DateTime CreationTime { get; set; }

        public string Name1 { get; set; }

        public string Name2 { get; set; }

        public string Name3 { get; set; }


        /// <summary>
        /// Marked Ignore, so Error is not stored as a column.
        /// </summary>
        [SQLite.Ignore]
        public string Error { get; set; }

        public string Json { get; set; }

        public RegistrationItemDTOBase()
        {
            // Subclass constructors chain here first, so each DTO is stamped with the local time
            // it was built.
            this.CreationTime = DateTime.Now;
        }
    }
}

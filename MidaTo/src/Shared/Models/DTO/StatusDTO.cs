/*
 * SQLite row holding a status value for a registration item. The row is identified by parent and
 * child ids, a type descriptor and an online id.
 */
using SQLite;

namespace MidaTo.Shared.Models.DTO
{
    public class StatusDTO
    {
        /// <summary>
        /// Both ids start at -1 rather than 0, so an unset parent or child reads as -1 until
        /// assigned.
        /// </summary>
        private int parentId = -1;
        private int childId = -1;

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int ParentId
        {
            get { return parentId; }
            set
            {
                parentId = value;
            }
        }
        public int ChildId
        {
            get { return childId; }
            set
            {
                childId = value;
            }
        }
        public int Status { get; set; }

        private RegistrationItemTypeDescriptor typeDescriptor;
        public RegistrationItemTypeDescriptor TypeDescriptor { get { return typeDescriptor; } set { typeDescriptor = value; } }

        public int OnlineId { get; set; }

        public StatusDTO()
        {
        }
    }
}

/*
 * Common base for named, bindable items. Id, LongId, name, alternative id and the selection flag
 * sit in protected fields behind virtual properties, and every setter goes through SetProperty to
 * raise change notification. Equality and ordering look at id only. Subclasses such as ProjectBase
 * override these properties and comparisons.
 */
using MidaTo.Shared.Models.DTO;

namespace MidaTo.Shared.Models
{

    public class BaseINamed : BindableBase, INamed
    {
        #region "member variables"
        protected string alternativeId;
        protected int id;
        protected bool logicSelected;
        protected string name;
        protected int amountOfForms;
        protected int amountOfTemporaryForms;

        #endregion

        public BaseINamed()
        {
        }

        /// <summary>
        /// Copies only Id and Name from the DTO, through the setters, so change notification is
        /// raised.
        /// </summary>
        public BaseINamed(BaseINamedDTO dto)
        {
            Id = dto.Id;
            Name = dto.Name;
        }

        public virtual int Id
        {
            get => id;
            set => SetProperty(ref id, value, nameof(Id), true);
        }

        public virtual long LongId
        {
            get => longId;
            set => SetProperty(ref longId, value, nameof(LongId), true);
        }

        public virtual bool LogicAttributeIsSelected
        {
            get => logicSelected;
            set => SetProperty(ref logicSelected, value, nameof(LogicAttributeIsSelected), true);
        }

        public virtual string Name
        {
            get => name;
            set => SetProperty(ref name, value, nameof(Name), true);
        }

        public virtual string AlternativeId
        {
            get => alternativeId;
            set => SetProperty(ref alternativeId, value, nameof(AlternativeId), true);
        }

        /// <summary>
        /// Compares the id field only. other must not be null, because it is dereferenced.
        /// </summary>
        public virtual int CompareTo(INamed other)
        {
            return id.CompareTo(other.Id);
        }

        /// <summary>
        /// Two items with the same id are equal even if their names differ. other must not be null.
        /// </summary>
        public virtual bool Equals(INamed other)
        {
            if (id != other.Id)
            {
                return false;
            }
            return true;
        }

        #region "member variables"
        /// <summary>
        /// Starts at long.MinValue rather than 0.
        /// </summary>
        protected long longId = long.MinValue;
        #endregion

    }
}

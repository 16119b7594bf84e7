/*
 * An addition measured as a quantity: it adds an Amount to the base addition and clears its input
 * when deselected. It tracks edits by comparing itself against a backup instance registered
 * through SetBackup, and the parameterless Equals() is that edit check, delegating to the
 * field-by-field comparison.
 */
using System;
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.WorkHours
{
    public class UnitAddition : Addition
    {
        UnitAddition backup;
        private double amount;
        public double Amount
        {
            get { return amount; }
            set { SetProperty(ref amount, value ); }
        }

        public override bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                SetProperty(ref isSelected, value);
                // Deselecting wipes Comment and Amount only when comment is non-null; with a null
                // comment, Amount keeps its value.
                if (!isSelected && comment != null)
                {
                    Comment = String.Empty;
                    Amount = 0;
                }
            }
        }

        [JsonProperty("QuantityText")]
        public string QuantityText
        {
            get
            {
                return ViewModelBase.StringService.QuantityText;
            }
        }

        [JsonProperty("Comment")]
        public override string Comment { get => base.Comment; set => base.Comment = value; }

        public override void Reset()
        {
            base.Reset();
            Amount = 0;
        }

        public override object Clone()
        {
            // Comment is assigned before IsSelected, so for an unselected source with a non-null
            // Comment, the setter above empties the clone's Comment. Amount is assigned last and
            // is still copied.
            var clone = new UnitAddition
            {
                Id = Id,
                Name = Name,
                Comment = Comment,
                IsCommentRequired = IsCommentRequired,
                IsSelected = IsSelected,
                Amount = Amount
            };

            return clone;
        }

        /// <summary>
        /// Only the reference is stored; the ref modifier changes nothing here, and later edits to
        /// the passed object affect the comparison.
        /// </summary>
        public void SetBackup(ref UnitAddition backup) {
            this.backup = backup;
        }

        /// <summary>
        /// Compares id, selection, amount (exact double equality) and IsCommentRequired, then name
        /// and comment as ordinal strings, where two nulls count as equal. A null other gives
        /// false.
        /// </summary>
        public bool Equals(UnitAddition other) {
            if (other == null)
                return false;

            if (!id.Equals(other.id))
                return false;

            if (!this.IsSelected.Equals(other.IsSelected))
                return false;

            if (!amount.Equals(other.amount))
                return false;
            
            if (!IsCommentRequired.Equals(other.IsCommentRequired))
                return false;

            if ((name != null && other.name == null) ||
                (name == null && other.name != null) ||
                (name != null && other.name != null && string.Compare(name, other.name, System.StringComparison.Ordinal) != 0))
                return false;

            if ((comment != null && other.comment == null) ||
                (comment == null && other.comment != null) ||
                (comment != null && other.comment != null && string.Compare(comment, other.comment, System.StringComparison.Ordinal) != 0))
                return false;

            return true;
        }

        /// <summary>
        /// Returns false while no backup has been set, since Equals(UnitAddition) rejects null.
        /// </summary>
        public override bool Equals()
        {
            return this.Equals(this.backup);
        }
    }
}

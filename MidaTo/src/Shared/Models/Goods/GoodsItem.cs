/*
 * A bindable goods item that tracks edits in two separate ways. First, the setters for amount,
 * price, name, number, category and unit compare the item field by field with a backup object
 * given to SetBackup. They pass the result to Track, which sets Changed and raises
 * EditStateChanged. Second, Tracking and Unsaved take a snapshot of only the id and the amount,
 * and Check compares the current values with it. Name adds the unit in parentheses when read and
 * strips it when written. Clone builds a copy with fresh category and unit objects.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using MidaTo.Shared.Models.DTO;

namespace MidaTo.Shared.Models.Goods
{
    /// <summary>
    /// Goods item.
    /// </summary>
    public class GoodsItem : BindableBase, INamed, IEquatable<INamed>, IComparable<INamed>, IEquatable<GoodsItem>, ICloneable
    {
        /// <summary>
        /// The reference object for the field-by-field comparison. While it is null, Equals returns
        /// false, so every tracked setter marks the item as changed.
        /// </summary>
        private GoodsItem backup;
        public event OnEditStateChanged EditStateChanged;
        protected bool unsaved;
        protected bool changed;
        protected bool modified;

        protected bool active;
        protected bool isProduction;
        /// <summary>
        /// double.MinValue means not set yet. IsFilled tests amount against it.
        /// </summary>
        protected double amount = double.MinValue;
        protected double price = double.MinValue;
        protected string name;
        protected string untetheredname;
        protected string number;
        protected GoodsCategory category;
        protected GoodsUnit unit;
        protected bool tracking;
        /// <summary>
        /// Snapshot taken by Backup and compared by Check. It is separate from the backup object
        /// above.
        /// </summary>
        protected double origAmount;
        protected int origId;
        protected string localName;
        protected int localIndex;
        protected int id;
        protected int source;
        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        /// <value>The amount.</value>
        public double Amount
        {
            get
            {
                return amount;
            }
            set
            {
                // Track runs after the store, so the comparison with the backup uses the new
                // amount.
                SetProperty(ref amount, value);
                bool eq = Equals(backup);
                Track(ref eq);
            }
        }

        /// <summary>
        /// Gets or sets the price.
        /// </summary>
        /// <value>The price.</value>
        public double Price
        {
            get
            {
                return price;
            }
            set
            {
                SetProperty(ref price, value);
                bool eq = Equals(backup);
                Track(ref eq);
            }
        }
        
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                // This is a plain assignment, with no notification and no Track call.
                id = value;
            }
        }
        
        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                SetProperty(ref active, value);
            }
        }
        
        [JsonProperty("Production")]
        public bool IsProduction
        {
            get
            {
                return isProduction;
            }
            set
            {
                SetProperty(ref isProduction, value);
            }
        }

        public GoodsUnit Unit
        {
            get
            {
                return unit;
            }
            set
            {
                SetProperty(ref unit, value);
                bool eq = Equals(backup);
                Track(ref eq);
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                // With name "Gravel" and Unit.Name "kg", this gives "Gravel (kg)". If the stored
                // name already contains "(kg)", it is returned unchanged.
                if (Unit != null && name != null && !name.Contains(string.Format("({0})", Unit.Name)))
                    return string.Format("{0} ({1})", name, Unit.Name);
                else
                    return name;
            }
            set
            {
                string n = value;
                // The setter strips the " (unit)" suffix added by the getter, so "Sand (t)" is
                // stored as "Sand". UntetheredName keeps
                // the raw value.
                if (Unit != null && value != null && value.Contains(string.Format("({0})", Unit.Name)))
                {
                    // The value is cut at the first "(unit)" and trailing spaces are trimmed. So
                    // "Gravel (kg) bag" is stored as "Gravel".
                    n = value.Substring(0, value.IndexOf(string.Format("({0})", Unit.Name))).TrimEnd();
                }
                untetheredname = value;

                SetProperty(ref name, n, "Name", true);
                bool eq = Equals(backup);
                Track(ref eq);
            }
        }

        [JsonIgnore]
        public string UntetheredName
        {
            get
            {
                return untetheredname;
            }
        }

        /// <summary>
        /// Gets or sets the number.
        /// </summary>
        /// <value>The number.</value>
        public string Number
        {
            get
            {
                return number;
            }
            set
            {
                SetProperty(ref number, value);
                bool eq = Equals(backup);
                Track(ref eq);
            }
        }

        public int Source
        {
            get
            {
                return source;
            }
            set
            {
                source = value;
            }
        }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>The category.</value>
        public GoodsCategory Category
        {
            get
            {
                return category;
            }
            set
            {
                SetProperty(ref category, value);
                bool eq = Equals(backup);
                Track(ref eq);
            }
        }

        [JsonIgnore]
        public string AlternativeId
        {
            get;
            set;
        }

        /// <summary>
        /// This bool is used when creating goods category logic.
        /// </summary>
        /// <value>True if logic item is under goods category being iterated.</value>
        [JsonIgnore]
        public bool LogicAttributeIsSelected
        {
            get;
            set;
        }

        /// <summary>
        /// Instantiates a new <see cref="GoodsItem"/> class.
        /// </summary>
        public GoodsItem()
        {

        }

        /// <summary>
        /// Instantiates a new <see cref="GoodsItem"/> class.
        /// </summary>
        /// <param name="dto">Dto.</param>
        /// <param name="category">Category.</param>
        public GoodsItem(GoodsItemDTO dto, GoodsCategory category)
        {
            Id = dto.Id;
            // Unit is still null at this point, so the DTO name is stored without stripping. The
            // getter later skips adding the suffix if the name already holds it.
            Name = dto.Name;
            Number = dto.Number;
            // The backup is not set yet, so each tracked setter here leaves Changed true until
            // SetBackup clears it.
            Amount = dto.Amount;
            Price = dto.Price;
            Category = category;
            SortIndex = dto.SortIndex;
            Active = dto.Active;
            IsProduction = dto.IsProduction;
            // The DTO carries the unit as a JSON string, which is deserialized here. A null string
            // leaves Unit null.
            Unit = dto.Unit != null ? Newtonsoft.Json.JsonConvert.DeserializeObject<GoodsUnit>(dto.Unit) : null;
        }

        /// <summary>
        /// Matches only on Id. A null other gives false.
        /// </summary>
        public bool Equals(INamed other)
        {
            var result = true;

            if (other == null)
                result = false;
            else
                result = Id.Equals(other.Id);

            return result;
        }

        public bool Equals()
        {
            return Equals(backup);
        }

        /// <summary>
        /// Compares the stored name without the unit suffix. Name and number are compared ignoring
        /// case, and category and unit by their Id only. Null on both sides counts as equal, and
        /// null on one side counts as different.
        /// </summary>
        public bool Equals(GoodsItem other)
        {
            if (other == null)
                return false;

            if (!id.Equals(other.id))
                return false;

            if (!amount.Equals(other.amount))
                return false;

            if (active != other.active)
                return false;

            if (isProduction != other.isProduction)
                return false;

            if (!amount.Equals(other.amount))
                return false;

            if (number != null && other.number == null)
                return false;

            if (number == null && other.number != null)
                return false;

            if (number != null && other.number != null && string.Compare(number, other.number, StringComparison.OrdinalIgnoreCase) != 0)
                return false;

            if (name != null && other.name == null)
                return false;

            if (name == null && other.name != null)
                return false;

            if (name != null && other.name != null && string.Compare(name, other.name, StringComparison.OrdinalIgnoreCase) != 0)
                return false;

            if (!price.Equals(other.price))
                return false;
            if (category == null && other.category != null)
                return false;

            if (category != null && other.category == null)
                return false;

            if (category != null && other.category != null && category.Id != other.category.Id)
                return false;

            if (Unit == null && other.Unit != null)
                return false;

            if (Unit != null && other.Unit == null)
                return false;

            if (Unit != null && other.Unit != null && Unit.Id != other.Unit.Id)
                return false;

            return true;
        }
        

        /// <summary>
        /// Orders by Id alone. A null other throws when its Id is read.
        /// </summary>
        public int CompareTo(INamed other)
        {
            return Id.CompareTo(other.Id);
        }

        [JsonIgnore]
        public bool Unsaved
        {
            // Check runs first, so the result reflects the current id and amount. Example:
            // tracking starts with amount 5, and Amount becomes 7, so this returns true. Setting
            // it back to 5 returns false again, unless the item was marked unsaved.
            get
            {
                Check();
                return unsaved || modified;
            }
            set
            {
                // Setting true clears modified, which the next get recomputes anyway. Setting
                // false takes a new snapshot, so the current id and amount become the baseline.
                unsaved = value;
                if (unsaved)
                    modified = false;
                else
                    Backup();             
            }
        }

        
        private void Check()
        {
            // Only id and amount are compared here. Edits to name, price and other fields do not
            // make Unsaved true. The result is kept apart from the changed flag that Track sets.
            modified = !id.Equals(origId) || !amount.Equals(origAmount);
        }

        [JsonIgnore]
        public bool Tracking
        {
            get
            {
                return tracking;
            }
            set
            {
                // Turning tracking on takes the baseline snapshot of id and amount. Turning it off
                // keeps the old snapshot.
                tracking = value;
                if (tracking)
                    Backup();
            }
        }

        [JsonIgnore]
        public bool IsTemporary
        {
            get;
            set;
        }

        
        private void Backup()
        {
            origAmount = amount;
            origId = id;
        }

        [JsonIgnore]
        public string LocalName
        {
            get
            {
                return localName;
            }
            internal set
            {
                SetProperty(ref localName, value);
            }
        }

        [JsonIgnore]
        public int LocalIndex
        {
            get
            {
                return localIndex;
            }
            set
            {
                localIndex = value;
            }
        }

        [JsonIgnore]
        public string NameWithoutUnit
        {
            get
            {
                return name;
            }
        }

        [JsonIgnore]
        public int SortIndex
        {
            get;
            set;
        }

        [JsonIgnore]
        public bool IsFilled
        {
            get
            {
                // Only a positive id, a category and a set amount are required. Price and unit are
                // not checked.
                if (id > 0 && category != null && amount != double.MinValue)
                    return true;
                else
                    return false;
            }
        }

        public long LongId { get; set; }

        /// <summary>
        /// The object is stored by reference, so later edits to it change what the setters compare
        /// against. changed is cleared directly, without a property notification.
        /// </summary>
        public void SetBackup(ref GoodsItem backup)
        {
            this.backup = backup;
            changed = false;
        }

        /// <summary>
        /// Fields are copied straight into the new item, bypassing the setters, so no tracking runs
        /// for them. The backup, the snapshot, SortIndex, the local fields and the event
        /// subscribers keep their defaults.
        /// </summary>
        public object Clone()
        {
            var newItem = new GoodsItem();
            newItem.id = this.id;
            newItem.name = this.name;
            newItem.untetheredname = this.untetheredname;

            newItem.price = this.price;
            newItem.amount = this.amount;
            newItem.number = this.number;
            newItem.isProduction = this.isProduction;
            newItem.active = this.active;

            if (this.category != null)
                newItem.category = new GoodsCategory() { Id = this.category.Id, Name = this.category.Name, };

            if (this.Unit != null)
                newItem.Unit = new GoodsUnit() { Id = this.Unit.Id, Name = this.Unit.Name };


            return newItem;
        }

        [JsonIgnore]
        public bool Changed
        {
            get
            {
                return changed;
            }
            set
            {
                SetProperty(ref changed, value);
            }
        }

        /// <summary>
        /// The parameter means "equals the backup", so it is inverted for Changed. The event is
        /// copied to a local before the null check and the call. The handler gets its own ref copy,
        /// so changes it makes do not reach the caller's variable.
        /// </summary>
        public void Track(ref bool unchanged)
        {
            Changed = !unchanged;
            var changedTracker = EditStateChanged;
            if (changedTracker != null)
            {
                var edited = !unchanged;
                changedTracker(ref edited);
            }
        }

        /// <summary>
        /// Drops every subscriber, for example before the item is discarded.
        /// </summary>
        public void ClearEvents()
        {
            if (EditStateChanged != null)
                EditStateChanged = null;
        }
    }
}

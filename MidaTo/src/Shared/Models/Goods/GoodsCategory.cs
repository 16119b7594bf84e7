using System;
using Newtonsoft.Json;
using MidaTo.Shared.Models.DTO;

namespace MidaTo.Shared.Models.Goods
{
    /// <summary>
    /// Goods category.
    /// </summary>
    public class GoodsCategory : BindableBase, INamed, IEquatable<INamed>, IComparable<INamed>
    {
        private int id;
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
                SetProperty(ref id, value);
            }
        }

        private string name;
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                SetProperty(ref name, value);
            }
        }

        private bool production;
        /// <summary>
        /// Gets or sets a value indicating whether this
        /// <see cref="GoodsCategory"/> is a production category.
        /// </summary>
        /// <value><c>true</c> if production category; otherwise, <c>false</c>.</value>
        public bool Production
        {
            get
            {
                return production;
            }
            set
            {
                SetProperty(ref production, value);
            }
        }

        /// <summary>
        /// JsonIgnore is placed on the private field, not the property, so AlternativeId and
        /// LogicAttributeIsSelected are still serialized through their public properties.
        /// </summary>
        [JsonIgnore]
        private string alternativeId;
        public string AlternativeId
        {
            get
            {
                return alternativeId;
            }
            set
            {
                SetProperty(ref alternativeId, value);
            }
        }

        [JsonIgnore]
        private bool logicAttributeIsSelected;
        public bool LogicAttributeIsSelected
        {
            get
            {
                return logicAttributeIsSelected;
            }
            set
            {
                SetProperty(ref logicAttributeIsSelected, value);
            }
        }

        /// <summary>
        /// LongId is a plain auto-property and raises no change notification.
        /// </summary>
        public long LongId { get; set; }

        

        #region Constructors

        /// <summary>
        /// Initializes a new <see cref="GoodsCategory"/> instance.
        /// </summary>
        public GoodsCategory()
        {
        }

        /// <summary>
        /// Initializes a new <see cref="GoodsCategory"/> instance.
        /// </summary>
        /// <param name="item">Item.</param>
        public GoodsCategory(GoodsCategoryDTO item)
        {
            Id = item.Id;
            Name = item.Name;
            Production = item.Production;
        }

        #endregion

        #region IEquatable

        /// <summary>
        /// Returns whether this instance is equal to the specified category.
        /// </summary>
        /// <param name="other">The <see cref="GoodsCategory"/> to check.</param>
        public bool Equals(INamed other)
        {
            return Id == other.Id;
        }

        /// <summary>
        /// Compares this instance with the specified item by identifier.
        /// </summary>
        /// <param name="other">The item to compare with.</param>
        public int CompareTo(INamed other)
        {
            return Id.CompareTo(other.Id);
        }
        #endregion
    }
}

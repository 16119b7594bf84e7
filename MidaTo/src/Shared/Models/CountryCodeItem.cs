/*
 * Country entry with a mobile prefix, shown as "Name (+prefix)", which can be copied.
 */
using System;

namespace MidaTo.Shared.Models
{
    public class CountryCodeItem : BaseINamed, ICloneable
    {
        #region Public Properties

        public string DisplayMember => $"{Name} (+{MobilePrefix})";

        public string MobilePrefix { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Copies only id, name and MobilePrefix. It sets the fields directly, so no change
        /// notifications fire on the copy.
        /// </summary>
        public object Clone()
        {
            return new CountryCodeItem()
            {
                id = id,
                name = name,
                MobilePrefix = MobilePrefix,
            };
        }

        #endregion Public Methods
    }
}

/*
 * Models a machine part whose display Name appends the name of an assigned error type in
 * parentheses. Only the raw name goes to JSON. Comparison and equality use Id. A null other sorts
 * below this part and is never equal to it.
 */
using System;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.Machines
{
    public class MachinePart : BindableBase, INamed, IEquatable<INamed>, IComparable<INamed>
    {
        #region Public properties

        public string AlternativeId { get; set; }

        public int Id { get; set; }

        public bool LogicAttributeIsSelected { get; set; }

        [JsonIgnore]
        public string Name 
        { 
            get 
            { 
                // Example: with name "Pump" and an error type named "Leak" the result is "Pump
                // (Leak)". Without an error type it is just "Pump".
                var errorDisplay = (errorCode == null) ? string.Empty : string.Format (" ({0})", errorCode.Name);
                return name + errorDisplay;
            } 
            set { this.name = value; }
        }

        /// <summary>
        /// The Name property is ignored by Json.NET, and the private field is serialized under
        /// "Name" instead, so the error suffix never reaches JSON.
        /// </summary>
        [JsonIgnore]
        private MachinePartErrorType errorCode;
        [JsonProperty("Name")]
        private string name;

        public int CompareTo(INamed other)
        {
            if (other == null)
            {
                return 1;
            }
            return Id.CompareTo(other.Id);
        }

        public bool Equals(INamed other)
        {
            if (other == null)
            {
                return false;
            }
            return Id.Equals(other.Id);
        }

        public MachinePartErrorType ErrorCode
        {
            get { return errorCode; }
            set { SetProperty(ref errorCode, value); }
        }

        public long LongId { get; set; }

        #endregion Public properties

        public MachinePart()
        {
        }

        public void Reset()
        {
            // Clears the field directly, bypassing SetProperty, so no change notification is
            // raised for ErrorCode or Name.
            this.errorCode = null;
        }

    }
}

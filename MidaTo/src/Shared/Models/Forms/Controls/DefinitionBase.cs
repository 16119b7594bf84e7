/*
 * Holds the fields shared by the form control definitions: identifiers, label, numeric type,
 * ordering, information text and a picture type that the subclass constructors set. Public setters
 * go through BindableBase.SetProperty. The subclasses read and write the protected fields directly
 * when they clone and compare. Equality here depends only on the definition and data identifiers,
 * and subclasses override Equals(DefinitionBase) to cast and compare their own values.
 */
using System;
using MidaTo.Shared;

using Newtonsoft.Json;
using System.Xml.Serialization;


namespace MidaTo.Shared.Models.Forms.Controls
{
    public class DefinitionBase : BindableBase, IEquatable<DefinitionBase>
    {
        protected int definitionId;
        protected int dataId;
        protected string lable;
        protected int type;
        protected int ordinal;
        protected string information;
        /// <summary>
        /// No public property exposes this field here; each control constructor assigns its own
        /// PictureType value.
        /// </summary>
        protected int pictureType;
        public string Label
        {
            get => lable;
            set => SetProperty(ref lable, value);
        }

        public int DefinitionId
        {
            get => definitionId;
            set => SetProperty(ref definitionId, value);
        }

        public int DataId
        {
            get => dataId;
            set => SetProperty(ref dataId, value);
        }

        public int Type
        {
            get => type;
            set => SetProperty(ref type, value);
        }

        public int Ordinal
        {
            get => ordinal;
            set => SetProperty(ref ordinal, value);
        }
        public string Information
        {
            get => information;
            set => SetProperty(ref information, value);
        }
        
        /// <summary>
        /// Casts the stored integer to DefinitionType; JsonIgnore leaves only the numeric Type in
        /// the JSON.
        /// </summary>
        [JsonIgnore]
        public DefinitionType ContolType => (DefinitionType)this.Type;
        

        public DefinitionBase() : base()
        {
        }

        /// <summary>
        /// Label, Type, Ordinal and Information play no part, so two definitions with the same
        /// DefinitionId and DataId are equal.
        /// </summary>
        public virtual bool Equals(DefinitionBase other)
        {
            if(other == null)
            {
                return false;
            }

            if (!definitionId.Equals(other.definitionId))
            {
                return false;
            }
            if (!dataId.Equals(other.dataId))
            {
                return false;
            }

            return true;

        }

    }
}

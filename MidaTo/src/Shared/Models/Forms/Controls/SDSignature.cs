/*
 * Models a signature control holding a name and a Url, plus Required and the attached images it
 * inherits from DefinitionWithImages. IsFilled, which Valid returns, needs both values to contain
 * non-whitespace characters. Reset clears both and announces the computed properties that depend
 * on them. Equals compares identifiers, name, url and images, and Clone copies the scalar fields
 * only.
 */
using System;
using MidaTo.Shared.Models.Forms.Controls;

namespace MidaTo.Shared.Models.Forms.Controls
{
    public class SDSignature : DefinitionWithImages, IEquatable<SDSignature>, IRequired, ISignature
    {
        string name;
        string url;

        public bool Required { get; set; }

        /// <summary>
        /// Assigns the field directly, unlike Url, so setting Name does not go through SetProperty.
        /// </summary>
        public string Name
        {
            get => name;
            set => this.name = value;
        }

        public string Url
        {
            get => url;
            set => SetProperty(ref url, value);
        }

        /// <summary>
        /// Same as Name and Url both being neither null nor whitespace: Name "Ann" with Url " "
        /// gives false, while Name "Ann" with a non-blank Url gives true.
        /// </summary>
        public bool IsFilled => !string.IsNullOrEmpty(this.Name) &&
                !(string.IsNullOrWhiteSpace(this.Name) ||
                    string.IsNullOrEmpty(this.Url) ||
                    string.IsNullOrWhiteSpace(this.Url));

        public SDSignature() : base()
        {
            this.pictureType = Shared.PictureType.FormDefinitons10;
        }

        /// <summary>
        /// other must be an SDSignature at runtime; another DefinitionBase subtype makes the cast
        /// throw InvalidCastException.
        /// </summary>
        public override bool Equals(DefinitionBase other)
        {
            if (other == null)
            {
                return false;
            }

            return Equals((SDSignature)other);
        }

        /// <summary>
        /// Name and url use ordinal string equality, and two nulls count as equal; Required is
        /// ignored.
        /// </summary>
        public bool Equals(SDSignature other)
        {
            if (other == null)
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

            if (name == null && other.name != null)
            {
                return false;
            }

            if (name != null && other.name == null)
            {
                return false;
            }

            if (name != null && other.name != null)
            {
                if (!name.Equals(other.name))
                {
                    return false;
                }
            }

            if (url == null && other.url != null)
            {
                return false;
            }

            if (url != null && other.url == null)
            {
                return false;
            }

            if (url != null && other.url != null)
            {
                if (!url.Equals(other.url))
                {
                    return false;
                }
            }
            if (!DefinitionWithImagesEquals(other))
            {
                return false;
            }

            return true;
        }

        public SDSignature Clone()
        {
            // No images are copied into the clone, unlike the Clone methods of the other controls.
            return new SDSignature()
            {
                definitionId = this.definitionId,
                dataId = this.dataId,
                lable = this.lable,
                information = this.information,
                type = this.type,
                ordinal = this.ordinal,
                Required = this.Required,
                name = this.name,
                url = this.url
            };
        }

        public bool Valid()
        {
            return IsFilled;
        }

        /// <summary>
        /// Name and Url are cleared before the notifications, so listeners that read IsFilled then
        /// see false. IsFilled has no setter that could announce its own change, so it is raised
        /// here along with IsEmailReady.
        /// </summary>
        public void Reset()
        {
            Name = null;
            Url = null;

            this.OnPropertyChanged("IsFilled", false);
            this.OnPropertyChanged("IsEmailReady", false);
        }
    }
}

/*
 * Models a multi-line text control with attached images; changes to Text go through SetProperty.
 * Equals compares identifiers, text and images, Clone copies all fields into new objects, and
 * Valid checks that text is present.
 */
using System;

namespace MidaTo.Shared.Models.Forms.Controls
{
    public class SDMultilineTextInput : DefinitionWithImages, IEquatable<SDMultilineTextInput>, IRequired
    {
        string text;

        /// <summary>
        /// Stored and cloned, but neither Valid nor Equals reads it here.
        /// </summary>
        public bool Required { get; set; }

        public string Text
        {
            get => text;
            set => SetProperty(ref text, value);
        }

        public SDMultilineTextInput() : base()
        {
            this.pictureType = Shared.PictureType.FormDefinitons8;
        
        }

        /// <summary>
        /// other must be an SDMultilineTextInput at runtime; another DefinitionBase subtype makes
        /// the cast throw InvalidCastException.
        /// </summary>
        public override bool Equals(DefinitionBase other)
        {
            if (other == null)
            {
                return false;
            }

            return Equals((SDMultilineTextInput)other);
        }

        public bool Equals(SDMultilineTextInput other)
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
            // Ordinal string comparison; two null texts are equal, while a null text and an empty
            // one are not.
            if (text == null && other.text != null)
            {
                return false;
            }
            if (text != null && other.text == null)
            {
                return false;
            }
            if (text != null && other.text != null)
            {
                if (!text.Equals(other.text))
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

        public SDMultilineTextInput Clone()
        {
            // A new image list, so the clone and the source never share images.
            var clone = new SDMultilineTextInput
            {
                definitionId = this.definitionId,
                dataId = this.dataId,
                lable = this.lable,
                information = this.information,
                type = this.type,
                ordinal = this.ordinal,
                Required = this.Required,
                text = this.text,
                images = new ObservableList<ImageMetaData>()
            };

            if (this.images != null && this.images.Count > 0)
            {
                for (int i = 0; i < this.images.Count; i++)
                {
                    var img = this.images[i];
                    var cimg = new ImageMetaData
                    {
                        Url = img.Url,
                        Status = img.Status,
                        Latitude = img.Latitude,
                        Longitude = img.Longitude,
                        Altitude = img.Altitude,
                        Accuracy = img.Accuracy
                    };
                    clone.images.Add(cimg);
                }
            }
            return clone;
        }

        public bool Valid()
        {
            // Only null or empty text fails: a text of spaces such as "   " counts as valid.
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            return true;
        }
    }

}

/*
 * Models a single-line text control with attached images, a numeric DataType and a Required flag.
 * Text changes go through SetProperty. Equals compares identifiers, text and images, Clone copies
 * every field into new objects, and Valid checks that text is present.
 */
using System;
using MidaTo.Shared.Models.Forms.Controls;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace MidaTo.Shared.Models.Forms.Controls
{
    public class SDSingleLineText : DefinitionWithImages, IEquatable<SDSingleLineText>, IRequired
    {
        string text;

        /// <summary>
        /// Copied by Clone, but neither compared by Equals nor checked by Valid.
        /// </summary>
        public int DataType { get; set; }

        public bool Required { get; set; }

        public string Text
        {
            get => text;
            set => SetProperty(ref text, value);
        }

        public SDSingleLineText() : base()
        {
            this.pictureType = Shared.PictureType.FormDefinitons2;
        }

        /// <summary>
        /// other must be an SDSingleLineText at runtime; another DefinitionBase subtype makes the
        /// cast throw InvalidCastException.
        /// </summary>
        public override bool Equals(DefinitionBase other)
        {
            if (other == null)
            {
                return false;
            }

            return Equals((SDSingleLineText)other);
        }

        public bool Equals(SDSingleLineText other)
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

        public SDSingleLineText Clone()
        {
            // images starts as a new empty list, and each source image is copied into a new
            // ImageMetaData below, so edits to the clone's images leave the source alone.
            var clone = new SDSingleLineText
            {
                definitionId = this.definitionId,
                dataId = this.dataId,
                lable = this.lable,
                information = this.information,
                type = this.type,
                ordinal = this.ordinal,
                Required = this.Required,
                text = this.text,
                DataType = this.DataType,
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
            // Only null or empty text fails; Required is not consulted, and a text of spaces
            // counts as valid.
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            return true;
        }
    }
}

/*
 * Models a checkbox with a free-text comment and attached images, where Required decides whether a
 * checked box also needs text. Required is read and written in JSON under the name
 * CommentRequiredIfChecked. Equals compares identifiers, checked state, text and images. Clone
 * copies every field, Required included, into new objects, and Valid applies the comment rule.
 */
using System;
using MidaTo.Shared.Models.Forms.Controls;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace MidaTo.Shared.Models.Forms.Controls
{
    public class SDCheckboxWithTextInput : DefinitionWithImages, IEquatable<SDCheckboxWithTextInput>, IRequired
    {
        string text;
        bool checkBoxValue;

        public string CheckBoxLabel { get; set; }

        [JsonProperty("CommentRequiredIfChecked")]
        public bool Required { get; set; }

        public bool CheckBoxValue
        {
            get => checkBoxValue;
            set => SetProperty(ref checkBoxValue, value);
        }

        public string Text
        {
            get => text;
            set => SetProperty(ref text, value);
        }

        public SDCheckboxWithTextInput() : base()
        {
            this.pictureType = Shared.PictureType.FormDefinitons6;
        }

        /// <summary>
        /// other must be an SDCheckboxWithTextInput at runtime; another DefinitionBase subtype
        /// makes the cast throw InvalidCastException.
        /// </summary>
        public override bool Equals(DefinitionBase other)
        {
            if (other == null)
            {
                return false;
            }

            return Equals((SDCheckboxWithTextInput)other);
        }

        /// <summary>
        /// Text is compared with ordinal string equality, and two nulls count as equal;
        /// CheckBoxLabel and Required are ignored.
        /// </summary>
        public bool Equals(SDCheckboxWithTextInput other)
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

            if (!checkBoxValue.Equals(other.checkBoxValue))
            {
                return false;
            }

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

        public SDCheckboxWithTextInput Clone()
        {
            // images starts as a new empty list so the clone never shares the source's list.
            var clone = new SDCheckboxWithTextInput
            {
                definitionId = this.definitionId,
                dataId = this.dataId,
                lable = this.lable,
                information = this.information,
                type = this.type,
                ordinal = this.ordinal,
                CheckBoxLabel = this.CheckBoxLabel,
                Required = this.Required,
                checkBoxValue = this.checkBoxValue,
                text = this.text,
                images = new ObservableList<ImageMetaData>()
            };

            if (this.images != null && this.images.Count > 0)
            {
                for (int i = 0; i < this.images.Count; i++)
                {
                    var img = this.images[i];
                    // Each image is copied field by field into a new ImageMetaData; only these six
                    // values are carried over.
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

        /// <summary>
        /// A comment is needed only when the checkbox is checked and a comment is required.
        /// </summary>
        public bool Valid()
        {
            // For example, Required true, box checked and text "" gives false; the same with the
            // box unchecked gives true. A text of " " passes, because only null or empty text
            // fails.
            if (Required && checkBoxValue && string.IsNullOrEmpty(text))
            {
                return false;
            }
            return true;
        }
    }
}

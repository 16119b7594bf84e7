/*
 * Models a checkbox control that also carries a label, an instruction text and the attached images
 * it inherits from DefinitionWithImages. Only the checked state goes through SetProperty;
 * CheckBoxLabel and Instruction are plain auto-properties. Equals compares identifiers, checked
 * state and images. Clone produces a copy with new image objects.
 */
using System;
using MidaTo.Shared.Models.Forms.Controls;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace MidaTo.Shared.Models.Forms.Controls
{
    public class SDCheckboxWithExtraDescription : DefinitionWithImages, IEquatable<SDCheckboxWithExtraDescription>
    {
        bool checkBoxValue;

        public string CheckBoxLabel { get; set; }

        public string Instruction { get; set; }

        public bool CheckBoxValue
        {
            get => checkBoxValue;
            set => SetProperty(ref checkBoxValue, value);
        }

        public SDCheckboxWithExtraDescription() : base()
        {
            this.pictureType = Shared.PictureType.FormDefinitons7;
        }

        /// <summary>
        /// other must be an SDCheckboxWithExtraDescription at runtime; any other DefinitionBase
        /// subtype makes the cast throw InvalidCastException.
        /// </summary>
        public override bool Equals(DefinitionBase other)
        {
            if (other == null)
            {
                return false;
            }

            return Equals((SDCheckboxWithExtraDescription)other);
        }

        /// <summary>
        /// CheckBoxLabel and Instruction are left out of equality, so two instances that differ
        /// only in those texts are equal.
        /// </summary>
        public bool Equals(SDCheckboxWithExtraDescription other)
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

            if (!DefinitionWithImagesEquals(other))
            {
                return false;
            }

            return true;
        }

        public SDCheckboxWithExtraDescription Clone()
        {
            // The clone's image list is always a new ObservableList, empty when the source has
            // none, so adding images to the clone leaves the source untouched.
            var clone = new SDCheckboxWithExtraDescription
            {
                definitionId = this.definitionId,
                dataId = this.dataId,
                lable = this.lable,
                information = this.information,
                type = this.type,
                ordinal = this.ordinal,
                CheckBoxLabel = this.CheckBoxLabel,
                Instruction = this.Instruction,
                checkBoxValue = this.checkBoxValue,
                images = new ObservableList<ImageMetaData>()
            };

            if (this.images != null && this.images.Count > 0)
            {
                for (int i = 0; i < this.images.Count; i++)
                {
                    var img = this.images[i];
                    // Only Url, Status, Latitude, Longitude, Altitude and Accuracy are carried
                    // into each copied image.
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

    }
}

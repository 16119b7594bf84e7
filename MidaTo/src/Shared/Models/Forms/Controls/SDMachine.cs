/*
 * SDMachine is a form control that holds two readings, hours and km, each with its own display
 * label. The readings are written through SetProperty. Equals compares the identity fields, then
 * the readings, then the images, and returns false at the first mismatch. Clone builds a separate
 * copy, including new image metadata objects, so it can be compared with the original through
 * Equals.
 */
using System;
using MidaTo.Shared.Models.Forms.Controls;

namespace MidaTo.Shared.Models.Forms.Controls
{
    /// <summary>
    /// Records machine hour and kilometre readings as raw strings; nothing here parses or
    /// range-checks them.
    /// </summary>
    public class SDMachine : DefinitionWithImages, IEquatable<SDMachine>
    {
        string hours;
        string km;

        /// <summary>
        /// LabelHours and LabelKm are plain auto-properties, so changing them raises no
        /// notification, and Equals ignores them, although Clone copies them.
        /// </summary>
        public string LabelHours { get; set; }

        public string LabelKm { get; set; }

        public string Hours
        {
            get => hours;
            set => SetProperty(ref hours, value);
        }

        public string Km
        {
            get => km;
            set => SetProperty(ref km, value);
        }

        public SDMachine() : base()
        {
            // base() has already run at this point, so this picture type replaces whatever the
            // base constructor assigned.
            this.pictureType = Shared.PictureType.FormDefinitons9;
        }

        public override bool Equals(DefinitionBase other)
        {
            if (other == null)
            {
                return false;
            }

            // Throws InvalidCastException when other is a different control type.
            return Equals((SDMachine)other);
        }

        public bool Equals(SDMachine other)
        {
            if (other == null)
            {
                return false;
            }

            // Identity is checked before the readings, so two controls with different definitionId
            // or dataId are unequal even when their readings match.
            if (!definitionId.Equals(other.definitionId))
            {
                return false;
            }
            if (!dataId.Equals(other.dataId))
            {
                return false;
            }
            // Null differs from empty here; "0" and "00" also count as different readings.
            if (km == null && other.km != null)
            {
                return false;
            }
            if (km != null && other.km == null)
            {
                return false;
            }
            if (km != null && other.km != null)
            {
                if (!km.Equals(other.km))
                {
                    return false;
                }
            }

            // Hours uses the same null rules as km: null against "12" is unequal, and "12" against
            // "12" passes on to the image check.
            if (hours == null && other.hours != null)
            {
                return false;
            }
            if (hours != null && other.hours == null)
            {
                return false;
            }
            if (hours != null && other.hours != null)
            {
                if (!hours.Equals(other.hours))
                {
                    return false;
                }
            }

            // Images are compared last by the base helper, so a control whose readings all match
            // can still be unequal because of its images.
            if (!DefinitionWithImagesEquals(other))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Like the other controls, the clone gets its own copies of the images.
        /// </summary>
        public SDMachine Clone()
        {
            // The initializer writes the backing fields hours and km directly, so building the
            // copy raises no property-change notifications for the readings.
            var clone = new SDMachine()
            {
                definitionId = this.definitionId,
                dataId = this.dataId,
                lable = this.lable,
                information = this.information,
                type = this.type,
                ordinal = this.ordinal,
                hours = this.hours,
                km = this.km,
                LabelHours = this.LabelHours,
                LabelKm = this.LabelKm
            };

            if (this.images != null && this.images.Count > 0)
            {
                for (int i = 0; i < this.images.Count; i++)
                {
                    var img = this.images[i];
                    // Only the six listed fields are copied; any other ImageMetaData members keep
                    // their default values in the copy.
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

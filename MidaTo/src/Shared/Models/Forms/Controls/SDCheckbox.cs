/*
 * Models a form control with three labelled checkboxes, an optional comment and the inherited
 * image list. Every property setter goes through SetProperty, Equals compares the entered values
 * and images, and Clone produces a copy whose image entries are built afresh.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.Forms.Controls
{
    public class SDCheckbox : DefinitionWithImages, System.IEquatable<SDCheckbox>
    {
        public string CheckBox1Label
        {
            get { return checkBox1Label; }
            set { SetProperty(ref checkBox1Label, value); }
        }

        public string CheckBox2Label
        {
            get { return checkBox2Label; }
            set { SetProperty(ref checkBox2Label, value); }
        }

        public string CheckBox3Label
        {
            get { return checkBox3Label; }
            set { SetProperty(ref checkBox3Label, value); }
        }

        public bool CheckBox1Value
        {
            get { return checkBox1Value; }
            set { SetProperty(ref checkBox1Value, value); }
        }

        public bool CheckBox2Value
        {
            get { return checkBox2Value; }
            set { SetProperty(ref checkBox2Value, value); }
        }

        public bool CheckBox3Value
        {
            get { return checkBox3Value; }
            set { SetProperty(ref checkBox3Value, value); }
        }

        public bool ShowComment
        {
            get { return showComment; }
            set { SetProperty(ref showComment, value); }
        }

        public string Comment
        {
            get { return comment; }
            set { SetProperty(ref comment, value); }
        }

        string checkBox1Label;
        string checkBox2Label;
        string checkBox3Label;
        bool checkBox1Value;
        bool checkBox2Value;
        bool checkBox3Value;
        bool showComment;
        string comment;

        /// <summary>
        /// Sets the picture type for this control's images; the base constructor has already
        /// created the empty image lists.
        /// </summary>
        public SDCheckbox()
        {
            pictureType = Shared.PictureType.FormDefinitons3;
        }

        #region Equals

        /// <summary>
        /// other must be an SDCheckbox: the cast throws for any other DefinitionBase subtype.
        /// </summary>
        public override bool Equals(DefinitionBase other)
        {
            if (other == null) return false;
            return Equals((SDCheckbox)other);
        }

        /// <summary>
        /// Compares the ids, the three checkbox values, ShowComment, the comment (two nulls count
        /// as equal) and the images; the labels are not part of the comparison. The image check
        /// sorts both image lists in place.
        /// </summary>
        public bool Equals(SDCheckbox other)
        {
            if (other == null) return false;
            if (!this.definitionId.Equals(other.definitionId)) return false;
            if (!this.dataId.Equals(other.dataId)) return false;
            if (!this.checkBox1Value.Equals(other.checkBox1Value)) return false;
            if (!this.checkBox2Value.Equals(other.checkBox2Value)) return false;
            if (!this.checkBox3Value.Equals(other.checkBox3Value)) return false;
            if (!this.showComment.Equals(other.showComment)) return false;
            if (this.comment == null && other.comment != null) return false;
            if (this.comment != null && other.comment == null) return false;
            if (this.comment != null && other.comment != null)
            {
                if (!this.comment.Equals(other.comment)) return false;
            }
            if (!this.DefinitionWithImagesEquals(other)) return false;

            return true;
        }

        #endregion Equals

        #region Clone

        /// <summary>
        /// Copies the base fields and all checkbox fields directly and builds a new ImageMetaData
        /// for each image with its Url, Status and location values, so changes to the clone's image
        /// list leave this one untouched. The clone's backup list is the empty one its constructor
        /// created, and pictureType also comes from that constructor.
        /// </summary>
        public SDCheckbox Clone()
        {
            var item = new SDCheckbox();
            item.definitionId = definitionId;
            item.dataId = dataId;
            item.lable = lable;
            item.information = information;
            item.type = type;
            item.ordinal = ordinal;
            item.checkBox1Label = checkBox1Label;
            item.checkBox2Label = checkBox2Label;
            item.checkBox3Label = checkBox3Label;
            item.checkBox1Value = checkBox1Value;
            item.checkBox2Value = checkBox2Value;
            item.checkBox3Value = checkBox3Value;
            item.showComment = showComment;
            item.comment = comment;
            // The new list is created even when this.images is null or empty, so the clone never
            // ends up with a null image list.
            item.images = new ObservableList<ImageMetaData>();
            if (this.images != null && this.images.Count > 0)
            {
                var i = 0;
                for (i = 0; i < this.images.Count; i++)
                {
                    var source = this.images[i];
                    var picture = new ImageMetaData
                    {
                        Url = source.Url,
                        Status = source.Status,
                        Latitude = source.Latitude,
                        Longitude = source.Longitude,
                        Altitude = source.Altitude,
                        Accuracy = source.Accuracy
                    };
                    item.images.Add(picture);
                }
            }
            return item;
        }

        #endregion Clone
    }
}

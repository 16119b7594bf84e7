/*
 * Models one goods consumption record on top of GoodItemWithWorkHourType, adding price, sum, total
 * cost, user, invoicing data, a flow and a location. The setters of Price, FlowId, Flow,
 * LocationId and Location compare the record with the backup stored by SetBackup and pass the
 * result to Track. Those comparisons only mean something after a backup has been set; with no
 * backup, Equals returns false. Equals(GoodsConsumption) does the field-by-field comparison, and
 * Clone builds a copy with new nested objects that can serve as that backup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Goods.Consumption
{
    /// <summary>
    /// Equality here covers Id, amount, price, date, texts, related entities by Id, flow, location,
    /// commodity lines and images. Sum, User, TotalCost and the invoicing fields are left out.
    /// </summary>
    public class GoodsConsumption : GoodItemWithWorkHourType, ICloneable, IEquatable<GoodsConsumption>
    {
        private double price;
        private double sum;

        private GoodsCategory category;
        private UserPermission user;
        private double totalCost;

        public double Price
        {
            get => price;

            set
            {
                SetProperty(ref this.price, value);
                // This runs after the new value is stored, so the comparison sees the edit.
                // Setting Price back to the backup's value makes Equals true again if nothing else
                // differs.
                var equals = this.Equals();
                Track(ref equals);
            }
        }

        /// <summary>
        /// Unlike Price, this setter does not call Track, and Equals ignores Sum, so changing Sum
        /// alone is not reported as a difference from the backup.
        /// </summary>
        public double Sum
        {
            get => sum;

            set
            {
                SetProperty(ref this.sum, value);
            }
        }

        public UserPermission User
        {
            get => user;

            set
            {
                SetProperty(ref this.user, value);
            }
        }

        public double TotalCost
        {
            get => totalCost;

            set
            {
                SetProperty(ref this.totalCost, value);
            }
        }

        public bool Invoiced { get; set; }
        /// <summary>
        /// Newtonsoft.Json skips this property when serialising and deserialising.
        /// </summary>
        [JsonIgnore]
        public string ChangeLog { get; set; }
        public object ToBeInvoiced { get; set; }


        public override GoodsMode Mode => GoodsMode.ConsumptionMode;


        private int? flowId;

        public int? FlowId
        {
            get => flowId;
            set
            {
                SetProperty(ref flowId, value);
                var equals = this.Equals();
                Track(ref equals);
            }
        }


        private GoodsFlow flow;

        public GoodsFlow Flow
        {
            get => flow;
            set
            {
                SetProperty(ref this.flow, value);
                // This writes the field directly, so the FlowId setter does not run; a null Flow
                // clears the id.
                this.flowId = flow?.Id;

                var equals = Equals();
                Track(ref equals);
            }
        }

        private int? locationId;

        public int? LocationId
        {
            get => locationId;
            set
            {
                SetProperty(ref locationId, value);
                var equals = this.Equals();
                Track(ref equals);
            }
        }

        private GoodsLocation location;

        public GoodsLocation Location
        {
            get => location;
            set
            {
                SetProperty(ref this.location, value);
                // As with Flow, the id follows the object, and a null Location clears it.
                locationId = location?.Id;
                var equals = this.Equals();
                Track(ref equals);
            }
        }

        /// <summary>
        /// With no backup, or a backup of another type, the cast yields null and the result is
        /// false.
        /// </summary>
        public override bool Equals()
        {
            return Equals(this._backup as GoodsConsumption);
        }

        public bool Equals(GoodsConsumption other)
        {
            if (other == null)
                return false;

            bool result;
            if (!this.id.Equals(other.id))
                return false;

            if (!this.amount.Equals(other.amount))
                return false;

            if (!this.price.Equals(other.price))
                return false;

            if (!this.date.Equals(other.date))
                return false;

            // Two nulls count as equal and a single null does not. Non-null strings are compared
            // ordinally, so "A" and "a" differ.
            if ((this.dccNumber != null && other.dccNumber == null) || (this.dccNumber == null && other.dccNumber != null) || (this.dccNumber != null && other.dccNumber != null && string.Compare(this.dccNumber, other.dccNumber, StringComparison.Ordinal) != 0))
                return false;

            if ((this.comment != null && other.comment == null) || (this.comment == null && other.comment != null) || (this.comment != null && other.comment != null && string.Compare(this.comment, other.comment, StringComparison.Ordinal) != 0))
                return false;

            // Projects and subprojects are matched by Id only, so a renamed project with the same
            // Id still counts as equal.
            if ((this.project == null && other.project != null) || (this.project != null && other.project == null) || (this.project != null && other.project != null && this.project.Id != other.project.Id))
                return false;

            if ((this.subProject == null && other.subProject != null) || (this.subProject != null && other.subProject == null) || (this.subProject != null && other.subProject != null && this.subProject.Id != other.subProject.Id))
                return false;

            // Signatures match when Email, Name and Url all agree; two null signatures also match.
            if ((this.signature == null && other.signature != null) || (this.signature != null && other.signature == null) ||
                (this.signature != null && other.signature != null &&
                    (this.signature.Email != other.signature.Email || this.signature.Name != other.signature.Name || this.signature.Url != other.signature.Url)))
                return false;

            // This is a nullable comparison: null equals null, but null against a value such as 5
            // does not match.
            if (!this.flowId.Equals(other.flowId))
                return false;

            if (!this.locationId.Equals(other.locationId))
                return false;

            // Differing line counts fail at once. Otherwise both sides are sorted by Id and
            // compared pair by pair on Id and Amount, so order does not matter: [Id 2 amount 5, Id
            // 1 amount 3] matches [Id 1 amount 3, Id 2 amount 5].
            if (this.Commodity.Count.Equals(other.Commodity.Count))
            {
                result = true;
                var sourceCommodity = new List<GoodsItem>(this.commodity);
                var destinationCommodity = new List<GoodsItem>(other.commodity);

                sourceCommodity.Sort((x, y) => x.Id.CompareTo(y.Id));
                other.Commodity.Sort((x, y) => x.Id.CompareTo(y.Id));

                for (var i = 0; i < sourceCommodity.Count; i++)
                {
                    if (!sourceCommodity[i].Id.Equals(other.Commodity[i].Id))
                    {
                        result = false;
                        break;
                    }
                    if (!sourceCommodity[i].Amount.Equals(other.Commodity[i].Amount))
                    {
                        result = false;
                        break;
                    }
                }

                sourceCommodity.Clear();
                destinationCommodity.Clear();
                sourceCommodity = null;
                destinationCommodity = null;

                if (!result)
                    return result;
            }
            else
                return false;


            if ((this.type == null && other.type != null) || (this.type != null && other.type == null) || (this.type != null && other.type != null && this.type.Id != other.type.Id))
                return false;

            // Images are checked as sets in both directions with ImageMetaDataComparer. Except
            // works on distinct elements, so duplicates and order are ignored, and [A, A] matches
            // [A].
            if (this.images.Except(other.Images, new ImageMetaDataComparer()).Count() > 0)
                return false;

            if (other.Images.Except(this.images, new ImageMetaDataComparer()).Count() > 0)
                return false;

            return true;
        }

        /// <summary>
        /// Copies the fields Equals reads plus pricing and offline data. Nested objects such as the
        /// type, project, commodity lines, images and signature become new instances, so edits to
        /// the copy do not touch this record.
        /// </summary>
        public override object Clone()
        {
            var project = this.Project as Project;
            // The initializer goes through the property setters, so Price, FlowId and LocationId
            // run their Track calls on the new object, which has no backup yet.
            var item = new GoodsConsumption
            {
                Id = Id,
                Date = Date,
                Amount = this.amount,
                Price = this.price,
                Comment = this.comment,
                Invoiced = this.Invoiced,
                ToBeInvoiced = this.ToBeInvoiced,
                Sum = this.sum,
                Deviation = this.deviation,
                Change = this.change,
                PriceWork = this.priceWork,
                Offline = this.Offline,
                OfflineRegisteredDate = this.OfflineRegisteredDate,
                FlowId = flowId,
                LocationId = locationId,
                GoodsStorageRequired = GoodsStorageRequired
            };

            // Only Id and Name are carried over for the type, project and subproject.
            // HasSubprojects is read from Project when it is a Project and is false otherwise.
            item.Type = this.type == null ? null : new WorkHours.WorkHourType { Id = Type.Id, Name = Type.Name };
            item.DccNumber = this.dccNumber;
            item.ProjectInner = Project == null ? null : new ProjectInner { Id = Project.Id, Name = Project.Name, HasSubprojects = project?.HasSubProjects ?? false };
            item.SubProject = SubProject == null ? null : new SubProject { Id = SubProject.Id, Name = SubProject.Name };

            // Each commodity line is rebuilt with its own category and unit objects; a null
            // category or unit stays null.
            if (this.commodity != null)
            {
                item.commodity = new ObservableList<GoodsItem>();
                for (var i = 0; i < this.commodity.Count; i++)
                {
                    var c = new GoodsItem
                    {
                        Amount = this.commodity[i].Amount,
                        Price = this.commodity[i].Price
                    };

                    if (this.commodity[i].Category != null)
                    {
                        c.Category = new GoodsCategory
                        {
                            Id = this.commodity[i].Category.Id,
                            Name = this.commodity[i].Category.Name,
                            AlternativeId = this.commodity[i].Category.AlternativeId,
                            Production = commodity[i].Category.Production,
                            LogicAttributeIsSelected = commodity[i].Category.LogicAttributeIsSelected
                        };
                    }
                    c.Number = this.commodity[i].Number;
                    c.Id = this.commodity[i].Id;
                    if (this.commodity[i].Unit != null)
                    {
                        c.Unit = new GoodsUnit { Id = this.commodity[i].Unit.Id, Name = this.commodity[i].Unit.Name };
                    }
                    c.Name = this.commodity[i].Name;
                    item.commodity.Add(c);
                }
            }
            // The copy always gets an image list, which is empty when the source list is null or
            // empty.
            item.images = new ObservableList<ImageMetaData>();
            if (this.images != null && images.Count > 0)
            {
                for (var i = 0; i < this.images.Count; i++)
                {
                    ImageMetaData image = this.images[i];
                    var img = new ImageMetaData
                    {
                        Url = image.Url,
                        Status = image.Status,
                        Latitude = image.Latitude,
                        Longitude = image.Longitude,
                        Altitude = image.Altitude,
                        Accuracy = image.Accuracy
                    };
                    item.images.Add(img);
                }
            }

            string url = string.Empty;
            string name = string.Empty;
            string email = string.Empty;

            // The copy always receives a Signature object, whose fields stay empty strings when
            // this record has none.
            if (this.signature != null)
            {
                name = this.signature.Name;
                email = this.signature.Email;
                url = this.signature.Url;
            }
            item.Signature = new Signature { Url = url, Name = name, Email = email };
            return item;
        }

        /// <summary>
        /// Stores the snapshot that later setter calls compare against and resets the changed flag,
        /// so tracking starts over from this point.
        /// </summary>
        public void SetBackup(ref GoodsConsumption backup)
        {
            this._backup = backup;
            changed = false;
        }

        /// <summary>
        /// Accepts only a GoodsConsumption and throws ArgumentException for any other
        /// GoodsItemBase.
        /// </summary>
        public override void SetBackup(ref GoodsItemBase backup)
        {
            if (!(backup is GoodsConsumption))
                throw new ArgumentException("Unsupported Type!");

            this._backup = backup as GoodsConsumption;
            Changed = false;
        }

        /// <summary>
        /// Defaults to true and is copied by Clone.
        /// </summary>
        public bool GoodsStorageRequired { get; set; } = true;

        /// <summary>
        /// Starting with an empty commodity list lets Equals read Commodity.Count on a freshly
        /// built record.
        /// </summary>
        public GoodsConsumption()
        {
            this.Commodity = new ObservableList<GoodsItem>();
        }
    }
}

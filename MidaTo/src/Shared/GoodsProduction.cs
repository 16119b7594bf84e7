/*
 * A production registration entry that tracks edits against a snapshot. Each tracked setter stores
 * its value through SetProperty, then compares the whole entry with the snapshot via Equals() and
 * passes the result to Track, so an edit that restores the snapshot's values compares equal again.
 * SetBackup must run first to install the snapshot and clear Changed; until then Equals(null)
 * returns false on every set. Clone builds an independent copy for editing, and Equals decides
 * field by field whether that copy still matches, with commodity and image checks that ignore
 * order.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Goods;

namespace MidaTo.Shared
{
    public class GoodsProduction : GoodsItemBase, ICloneable, IEquatable<GoodsProduction>
    {
        /// <summary>
        /// The snapshot installed by SetBackup that Equals() compares against. Clone does not copy
        /// it, so a clone starts with no snapshot.
        /// </summary>
        private GoodsProduction backup;
        private bool logicAttributeIsSelected;
        private double price;
        private string alternativeId;
        private GoodsUnit unit;
        private string number;
        private Machine machine;

        private double? fuelConsumption;

        private double? duration;

        public double Price {
            get { return price; }
            set
            {
                // Every tracked setter follows this order: store first, then compare, so Equals()
                // sees the new value. Comparing first would report the previous state.
                SetProperty(ref price, value);
                var equals = Equals();
                Track(ref equals);


            }
        }

        public GoodsUnit Unit
        {
            get { return unit; }
            set
            {
                SetProperty(ref unit, value);
                var equals = Equals();
                Track(ref equals);
            }
        }

        public string Number
        {
            get { return number; }
            set
            {
                SetProperty(ref number, value);
                var equals = Equals();
                Track(ref equals);
            }
        }

        /// <summary>
        /// The display flags ShowMachine, ShowFuelConsumption, ShowTime, ShowVolume and Force take
        /// no part in Equals or tracking, and Clone leaves them at their defaults.
        /// </summary>
        public bool ShowMachine { get; set; }

        /// <summary>
        /// Serialized under the JSON name Vehicle. Equals compares machines by Id only.
        /// </summary>
        [JsonProperty("Vehicle")]
        public Machine Machine
        {
            get
            {
                return machine;
            }
            set
            {
                SetProperty(ref machine, value);
                var equals = Equals();
                Track(ref equals);
            }
        }

        public double? FuelConsumption
        {
            get { return fuelConsumption; }
            set { SetProperty(ref fuelConsumption, value); var equals = Equals(); Track(ref equals); }
        }

        /// <summary>
        /// Serialized under the JSON name Hours.
        /// </summary>
        [JsonProperty("Hours")]
        public double? Duration
        {
            get { return duration; }
            set { SetProperty(ref duration, value); var equals = Equals(); Track(ref equals); }
        }

        /// <summary>
        /// Excluded from JSON and not tracked. This setter and the one for LogicAttributeIsSelected
        /// skip Track, and Equals ignores both properties.
        /// </summary>
        [JsonIgnore]
        public override string AlternativeId
        {
            get { return alternativeId; }
            set { SetProperty(ref alternativeId, value); }
        }

        [JsonIgnore]
        public override bool LogicAttributeIsSelected
        {
            get { return logicAttributeIsSelected; }
            set { SetProperty(ref logicAttributeIsSelected, value); }
        }

        /// <summary>
        /// Fixed to ProductionMode, which PictureType.FromGoodsMode maps to picture code 2.
        /// </summary>
        public override GoodsMode Mode
        {
            get
            {
                return GoodsMode.ProductionMode;
            }
        }

        public bool ShowFuelConsumption { get; internal set; }

        public bool ShowTime { get; internal set; }

        public bool ShowVolume { get; internal set; }

        [JsonIgnore]
        public bool Force
        {
            get;
            internal set;
        }

        /// <summary>
        /// Returns false at the first difference it finds. Scalar fields are checked before the
        /// commodity list, machine, signature and images. AlternativeId, the display flags and
        /// image coordinates are not compared.
        /// </summary>
        public bool Equals(GoodsProduction other)
        {
            if (other == null)
                return false;

            if (!id.Equals(other.id))
                return false;

            if (!amount.Equals(other.amount))
                return false;

            if (!date.Equals(other.date))
                return false;

            if (!fuelConsumption.Equals(other.fuelConsumption))
                return false;

            if (!duration.Equals(other.duration))
                return false;

            if (!price.Equals(other.price))
                return false;

            // Uses ordinal comparison, so "a1" and "A1" differ, and two null numbers compare
            // equal.
            if (string.Compare(number, other.number, StringComparison.Ordinal) != 0)
                return false;

            // Each reference field here and below uses the same three-way test. One side null and
            // the other set is a difference, both null is a match, and when both are set only
            // their Id is compared (for comment, the ordinal text).
            if (unit == null && other.unit != null || unit != null && other.unit == null || unit != null && other.unit != null && !object.Equals(unit.Id, other.unit.Id))
                return false;

            if (comment == null && other.comment != null || comment != null && other.comment == null || comment != null && other.comment != null && string.Compare(comment, other.comment, StringComparison.Ordinal) != 0)
                return false;

            if (project == null && other.project != null || project != null && other.project == null || project != null && other.project != null && project.Id != other.project.Id)
                return false;

            if (subProject == null && other.subProject != null || subProject != null && other.subProject == null || subProject != null && other.subProject != null && subProject.Id != other.subProject.Id)
                return false;

            // The commodity lists must be the same length. They are then compared after sorting
            // copies by Id, so order does not matter. Example: [Id 2 amount 5, Id 1 amount 3]
            // against [Id 1 amount 3, Id 2 amount 5] sorts both to Ids 1, 2 and matches. Only Id
            // and Amount are compared for each item.
            if (Commodity.Count.Equals(other.Commodity.Count))
            {


                var equals = true;
                // Sorting copies leaves both inherited commodity lists in their original order.
                var a = new List<GoodsItem>(commodity);
                var b = new List<GoodsItem>(other.commodity);

                a.Sort((x, y) =>
                {
                    return x.Id.CompareTo(y.Id);
                });

                b.Sort((x, y) =>
                {
                    return x.Id.CompareTo(y.Id);
                });


                for (var i = 0; i < a.Count; i++)
                {
                    if (!a[i].Id.Equals(b[i].Id))
                    {
                        equals = false;
                        break;
                    }

                    if (!a[i].Amount.Equals(b[i].Amount))
                    {
                        equals = false;
                        break;
                    }
                }

                a.Clear();
                b.Clear();

                a = null;
                b = null;

                if (!equals)
                    return equals;
            }
            else
            {
                return false;
            }

            if (machine == null && other.machine != null || machine != null && other.machine == null || machine != null && other.machine != null && machine.Id != other.machine.Id)
                return false;


            // Signatures match only when Email, Name and Url are all equal.
            if (signature == null && other.signature != null || signature != null && other.signature == null || signature != null && other.signature != null &&
                (signature.Email != other.signature.Email || signature.Name != other.signature.Name || signature.Url != other.signature.Url))
                return false;

            // Images are compared as sets in both directions with ImageMetaDataComparer, which
            // uses Url and Status. Except removes duplicates, so [a, a] and [a] count as equal,
            // and order is ignored.
            if (Images.Except(other.Images, new ImageMetaDataComparer()).Count() > 0)
            {
                return false;
            }

            if (other.Images.Except(Images, new ImageMetaDataComparer()).Count() > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares against the snapshot from SetBackup and returns false while no snapshot is set.
        /// </summary>
        public override bool Equals()
        {
            return Equals(backup);
        }

        /// <summary>
        /// Rejects any GoodsItemBase that is not a GoodsProduction, stores that reference itself
        /// rather than a copy, and resets Changed. Later edits to that same object therefore also
        /// change what Equals() compares against.
        /// </summary>
        public override void SetBackup(ref GoodsItemBase backup)
        {
            if (!(backup is GoodsProduction))
                throw new ArgumentException("Unsupported Type!");

            this.backup = backup as GoodsProduction;
            this.Changed = false;
        }

        /// <summary>
        /// Copies scalar fields directly and rebuilds project, subproject, unit, each commodity,
        /// each image and the signature as new objects, so edits to the clone's parts leave the
        /// original untouched. The machine is shared by reference.
        /// </summary>
        public override object Clone()
        {
            // HasSubProjects can only be read when Project is a Project; for any other type the
            // copy gets false.
            var p = Project as Project;

            var cloned = new GoodsProduction
            {
                id = id,
                Date = date,
                ProjectInner = Project == null ? null : new ProjectInner
                {
                    Id = Project.Id,
                    Name = Project.Name,
                    HasSubprojects = p?.HasSubProjects ?? false
                },
                SubProject = SubProject == null ? null : new SubProject
                {
                    Id = SubProject.Id,
                    Name = SubProject.Name
                },
                duration = duration,
                comment = comment,
                amount = amount,
                fuelConsumption = fuelConsumption,
                machine = machine,
                number = number,
                price = price,
                unit = unit == null ? null : new GoodsUnit
                {
                    Id = unit.Id,
                    Name = unit.Name
                },
                Offline = Offline,
                OfflineRegisteredDate = OfflineRegisteredDate

            };

            if (commodity != null)
            {
                cloned.commodity = new ObservableList<GoodsItem>();
                for (int i = 0; i < commodity.Count; i++)
                {
                    // Each item copy takes Amount, Price, Number, Id, Name and new copies of
                    // Category and Unit; a null Category or Unit stays null on the copy.
                    var comm = new GoodsItem()
                    {
                        Amount = commodity[i].Amount,
                        Price = commodity[i].Price
                    };

                    if (commodity[i].Category != null)
                    {
                        comm.Category = new GoodsCategory()
                        {
                            Id = commodity[i].Category.Id,
                            Name = commodity[i].Category.Name,
                            AlternativeId = commodity[i].Category.AlternativeId,
                            Production = commodity[i].Category.Production,
                            LogicAttributeIsSelected = commodity[i].Category.LogicAttributeIsSelected
                        };
                    }

                    comm.Number = commodity[i].Number;
                    comm.Id = commodity[i].Id;

                    if (commodity[i].Unit != null)
                    {
                        comm.Unit = new GoodsUnit
                        {
                            Id = commodity[i].Unit.Id,
                            Name = commodity[i].Unit.Name
                        };
                    }

                    comm.Name = commodity[i].Name;

                    cloned.commodity.Add(comm);
                }
            }

            // The clone always gets a new image list, which is empty when the source list is null
            // or empty.
            cloned.images = new ObservableList<ImageMetaData>();

            if (images != null && images.Count > 0)
            {
                for (int i = 0; i < images.Count; i++)
                {
                    var image = images[i];
                    var newImage = new ImageMetaData
                    {
                        Url = image.Url,
                        Status = image.Status,
                        Latitude = image.Latitude,
                        Longitude = image.Longitude,
                        Altitude = image.Altitude,
                        Accuracy = image.Accuracy
                    };

                    cloned.images.Add(newImage);
                }
            }

            // A missing signature becomes one with empty Url, Name and Email, so the clone's
            // Signature is never null.
            string signatureUrl = string.Empty;
            string signatureName = string.Empty;
            string signatureEmail = string.Empty;

            if (signature != null)
            {
                signatureName = signature.Name;
                signatureEmail = signature.Email;
                signatureUrl = signature.Url;
            }

            cloned.Signature = new Signature
            {
                Url = signatureUrl,
                Name = signatureName,
                Email = signatureEmail

            };


            return cloned;
        }

        /// <summary>
        /// Sets product to the first commodity and raises a change for "Product". With an empty
        /// list, product is left as it was.
        /// </summary>
        public void Process()
        {
            if (commodity.Count > 0)
                SetProperty(ref product, commodity[0], "Product");
        }
    }
}

/*
 * Holds one goods-transport record: vehicle and trailer, product amounts, pick-up and delivery
 * places with their clocks, distance, agreed cost, signature and images. Every tracked setter
 * stores its value, compares the whole record against the snapshot handed to SetBackup, and passes
 * that result to Track. Until SetBackup has supplied a GoodsTransportation snapshot, that
 * comparison is always false. Some setters chain into others: clearing Vehicle clears Trailer, and
 * setting a delivery place can stamp DeliveredClock. Clone builds a detached copy, and the two
 * Suggest methods fill amounts from the chosen machine's capacity.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using MidaTo.Shared;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.Goods
{
    /// <summary>
    /// A transport entry in the goods model. Its Mode is fixed to TransportationMode, and it adds
    /// its own field-by-field equality so edits can be measured against a stored snapshot.
    /// </summary>
    public class GoodsTransportation : GoodItemWithWorkHourType, ICloneable, IEquatable<GoodsTransportation>
    {
        #region fields

        /// <summary>
        /// The vehicle and the trailer are held as whole Machine objects, but Equals compares them
        /// only by Id, so two different instances with the same Id count as unchanged.
        /// </summary>
        private MidaTo.Shared.Models.Machines.Machine vehicle = null;
        private MidaTo.Shared.Models.Machines.Machine trailer = null;
        /// <summary>
        /// Filled by hand or by SuggestAmountFromTrailer, which sets it to null when the trailer
        /// has no usable capacity for the product's unit.
        /// </summary>
        private double? amountTrailer = null;
        /// <summary>
        /// Free-text and list-chosen pick-up places are kept side by side. Equals checks each one
        /// separately, the text without regard to case and the Location by Id.
        /// </summary>
        private string pickedUpLocationString = null;
        private Location pickedUpLocation = null;
        private TimeSpan? pickedUpClock = null;
        /// <summary>
        /// Assigning either of the two delivery-place members through its property can set
        /// deliveredClock as a side effect.
        /// </summary>
        private string deliveredLocationString = null;
        private Location deliveredLocation = null;
        private TimeSpan? deliveredClock = null;
        /// <summary>
        /// Nothing in this class derives these two durations from the pick-up or delivery clocks.
        /// They hold whatever is assigned.
        /// </summary>
        private TimeSpan? latency = null;
        private TimeSpan? workingHours = null;
        private double? kilometre = null;
        private double? agreedCost = null;

        #endregion fields

        #region constructors

        /// <summary>
        /// Builds a blank record with Id 0 and today's date. numberOfLoads starts at 1 from its
        /// field initializer.
        /// </summary>
        public GoodsTransportation() : base()
        {
            id = 0;
            // Assigned to the field, not the Date property, so constructing a record does not
            // trigger the transportation ticker reload.
            date = DateTime.Now;
            // These repeat the null field initializers, so a new instance starts with no clocks,
            // no latency and no working hours.
            pickedUpClock = null;
            deliveredClock = null;
            latency = null;
            workingHours = null;
        }

        #endregion constructors

        #region public properties

        [Descriptor(TypeDescriptor.Select)]
        public MidaTo.Shared.Models.Machines.Machine Vehicle
        {
            get { return vehicle; }
            set
            {
                // Because Trailer is assigned through its property, it runs its own comparison and
                // sets TrailerUsed to false before this setter's own Equals call. That call then
                // sees both machines cleared.
                SetProperty<MidaTo.Shared.Models.Machines.Machine>(ref vehicle, value);
                if (vehicle == null)
                {
                    Trailer = null;
                }
                // Equals() compares against the _backup snapshot. Its result is what Track receives,
                // after the field has been updated.
                bool identical = Equals();
                Track(ref identical);
            }
        }

        public override DateTime Date
        {
            get { return base.Date; }
            set
            {
                base.Date = value;
                // The ticker reload reads the field after the base setter has run, so it gets the
                // date just stored. RefresDate and Clone also go through this property, so both
                // cause a reload.
                GoodsViewModel.ReloadTransportationTicker(date);
            }
        }

        public MidaTo.Shared.Models.Machines.Machine Trailer
        {
            get { return trailer; }
            set
            {
                // TrailerUsed is updated only after Track has run, and it is not part of Equals.
                // It therefore follows the trailer but never affects the reported change state.
                SetProperty<MidaTo.Shared.Models.Machines.Machine>(ref trailer, value);
                bool identical = Equals();
                Track(ref identical);
                TrailerUsed = value != null;
            }
        }

        /// <summary>
        /// Id of the trailer, 0 when none is set (dynamic)
        /// </summary>
        [JsonIgnore]
        public override int TrailerId => trailer != null ? trailer.Id : 0;

        /// <summary>
        /// Number of loads used as the multiplier in both Suggest methods. Changing it does not
        /// recompute Amount or AmountTrailer, so one of those methods must be called again.
        /// </summary>
        public int? NumberOfLoads
        {
            get { return numberOfLoads; }
            set
            {
                SetProperty<int?>(ref numberOfLoads, value);
                bool identical = Equals();
                Track(ref identical);
            }
        }

        public double? AmountTrailer
        {
            get { return amountTrailer; }
            set
            {
                SetProperty<double?>(ref amountTrailer, value);
                bool identical = Equals();
                Track(ref identical);
            }
        }

        public string PickedUpLocationString
        {
            get { return pickedUpLocationString; }
            set
            {
                SetProperty<string>(ref pickedUpLocationString, value);
                bool identical = Equals();
                Track(ref identical);
            }
        }

        public Location PickedUpLocation
        {
            get { return pickedUpLocation; }
            set
            {
                SetProperty<MidaTo.Shared.Models.Location>(ref pickedUpLocation, value);
                bool identical = Equals();
                Track(ref identical);
            }
        }

        /// <summary>
        /// Unlike the delivery side, no pick-up setter fills this clock automatically. It changes
        /// only when assigned directly.
        /// </summary>
        public TimeSpan? PickedUpClock
        {
            get { return pickedUpClock; }
            set
            {
                SetProperty<TimeSpan?>(ref pickedUpClock, value);
                bool identical = Equals();
                Track(ref identical);
            }
        }

        public string DeliveredLocationString
        {
            get { return deliveredLocationString; }
            set
            {
                // Only a real change passes this check, so assigning the same string again neither
                // tracks nor touches DeliveredClock. The check is case-sensitive, while Equals
                // ignores case. So "yard" to "Yard" passes here, but Track may still receive true.
                if (deliveredLocationString != value)
                {
                    SetProperty<string>(ref deliveredLocationString, value);
                    bool identical = Equals();
                    Track(ref identical);
                    if (!string.IsNullOrEmpty(value))
                    {
                        // Stamps the current time of day only when no clock is set yet. Example:
                        // with DeliveredClock null, setting "Depot" at 14:05:30 gives 14:05:30,
                        // while an existing 09:00 stays 09:00.
                        if (!DeliveredClock.HasValue) DeliveredClock = new TimeSpan(DateTime.Now.TimeOfDay.Ticks);
                    }
                    else
                    {
                        // An empty or null text clears the clock, even one entered by hand. The
                        // DeliveredLocation setter never does this.
                        DeliveredClock = null;
                    }
                }
            }
        }

        /// <summary>
        /// Id of the pick-up location, 0 when none is set (dynamic)
        /// </summary>
        [JsonIgnore]
        public int PickedUpLocationId => pickedUpLocation != null ? pickedUpLocation.Id : 0;

        /// <summary>
        /// Id of the delivery location, 0 when none is set (dynamic)
        /// </summary>
        [JsonIgnore]
        public int DeliveredToLocationId => deliveredLocation != null ? deliveredLocation.Id : 0;

        public MidaTo.Shared.Models.Location DeliveredLocation
        {
            get { return deliveredLocation; }
            set
            {
                // Only a different reference passes this check, so assigning the same Location
                // instance again does nothing.
                if (deliveredLocation != value)
                {
                    SetProperty<MidaTo.Shared.Models.Location>(ref deliveredLocation, value);
                    bool identical = Equals();
                    Track(ref identical);
                    // The clock is stamped only when none is set. Clearing the location with a
                    // clock already set leaves that clock in place. The null branch below runs
                    // only when the clock is already empty.
                    if (!DeliveredClock.HasValue)
                    {
                        if (value != null) DeliveredClock = new TimeSpan(DateTime.Now.TimeOfDay.Ticks);
                        else DeliveredClock = null;
                    }
                }
            }
        }

        /// <summary>
        /// Assigning this after a delivery place overrides the automatic stamp. Clone relies on
        /// that order to keep the source's clock rather than the current time.
        /// </summary>
        public TimeSpan? DeliveredClock
        {
            get { return deliveredClock; }
            set
            {
                SetProperty<TimeSpan?>(ref deliveredClock, value);
                bool identical = Equals();
                Track(ref identical);
            }
        }

        /// <summary>
        /// Stored as given and compared by value in Equals, null included.
        /// </summary>
        public TimeSpan? Latency
        {
            get { return latency; }
            set
            {
                SetProperty<TimeSpan?>(ref latency, value);
                bool identical = Equals();
                Track(ref identical);
            }
        }

        public TimeSpan? WorkingHours
        {
            get { return workingHours; }
            set
            {
                SetProperty<TimeSpan?>(ref workingHours, value);
                bool identical = Equals();
                Track(ref identical);
            }
        }

        public double? Kilometre
        {
            get { return kilometre; }
            set
            {
                SetProperty<double?>(ref kilometre, value);
                bool identical = Equals();
                Track(ref identical);
            }
        }

        public double? AgreedCost
        {
            get { return agreedCost; }
            set
            {
                SetProperty<double?>(ref agreedCost, value);
                bool identical = Equals();
                Track(ref identical);
            }
        }

        /// <summary>
        /// Fixed for this type. The setter-free override tells callers which goods mode this record
        /// belongs to.
        /// </summary>
        public override GoodsMode Mode { get { return GoodsMode.TransportationMode; } }

        #region json ignore properties

        /// <summary>
        /// These visibility flags are excluded from JSON and are not compared in Equals, so
        /// toggling them never changes the tracked state.
        /// </summary>
        [JsonIgnore]
        public bool ShowVehicle { get; set; }

        [JsonIgnore]
        public bool ShowTrailer { get; set; }

        [JsonIgnore]
        public bool ShowNumberOfLoads { get; set; }

        [JsonIgnore]
        public bool ShowAmountTrailer { get; set; }

        [JsonIgnore]
        public bool ShowPickedUpAt { get; set; }

        [JsonIgnore]
        public bool ShowPickedUpAtList { get; set; }

        [JsonIgnore]
        public bool ShowTime { get; set; }

        [JsonIgnore]
        public bool ShowPickedUpClock { get; set; }

        [JsonIgnore]
        public bool ShowDeliveredTo { get; set; }

        [JsonIgnore]
        public bool ShowDeliveredToList { get; set; }

        [JsonIgnore]
        public bool ShowDeliveredToClock { get; set; }

        [JsonIgnore]
        public bool ShowLatency { get; set; }

        [JsonIgnore]
        public bool ShowWorkHours { get; set; }

        [JsonIgnore]
        public bool ShowMileage { get; set; }

        [JsonIgnore]
        public bool ShowAgreedCost { get; set; }

        #endregion json ignore properties

        /// <summary>
        /// Only for overview and printing
        /// </summary>
        public string ProjectName { get { if (project != null) return project.Name; else return string.Empty; } }

        /// <summary>
        /// Only for overview and printing
        /// </summary>
        public string SubProjectName { get { if (subProject != null) return subProject.Name; else return string.Empty; } }

        /// <summary>
        /// Only for overview and printing
        /// </summary>
        public string VehicleName { get { if (vehicle != null) return vehicle.Name; else return string.Empty; } }

        /// <summary>
        /// Only for overview and printing
        /// </summary>
        public string ProductName { get { if (product != null) return product.Name; else return string.Empty; } }

        #endregion public properties

        /// <summary>
        /// Kept in step by the Trailer setter. It has no JsonIgnore, unlike the Show flags, and
        /// Equals does not compare it.
        /// </summary>
        public bool TrailerUsed { get; set; }

        /// <summary>
        /// Stores the snapshot and clears the lowercase changed field directly. It skips both
        /// base.SetBackup and the Changed property that the other overload uses.
        /// </summary>
        [Obsolete("will be removed subsequently")]
        public void SetBackup(ref GoodsTransportation backup)
        {
            _backup = backup;
            changed = false; // sets item state
        }

        /// <summary>
        /// Only a GoodsTransportation is accepted as a snapshot, and any other type throws. The
        /// base class gets the snapshot first, then it is kept in _backup for Equals(). Changed is
        /// reset to false so the item starts out unchanged.
        /// </summary>
        public override void SetBackup(ref GoodsItemBase backup)
        {
            // The type is checked before anything is stored, so a wrong type leaves both the base
            // state and _backup untouched.
            if (!(backup is GoodsTransportation))
            {
                throw new ArgumentException("Unsupported Type!");
            }
            base.SetBackup(ref backup);
            _backup = backup as GoodsTransportation;
            Changed = false; // sets item state
        }


        /// <summary>
        /// New records start with one load, so the Suggest methods multiply capacity by 1 until
        /// NumberOfLoads is changed.
        /// </summary>
        private int? numberOfLoads = 1;

        /// <summary>
        /// Returns a copy with new Machine, project, product, Location, signature and image
        /// objects, built from the members listed below. Each property setter runs Equals on the
        /// clone, whose _backup has not been set, so each of them passes false to Track. The copy
        /// gets no backup of its own.
        /// </summary>
        public override object Clone()
        {
            // Only a full Project carries HasSubProjects, so when Project holds another type the
            // clone's HasSubprojects is false.
            Project project = this.Project as Project;
            // Initializer order matters. Trailer comes after Vehicle, so a null vehicle cannot
            // clear a copied trailer. DeliveredClock comes after DeliveredLocationString and
            // DeliveredLocation, so the time-of-day stamp they may set is replaced by the source's
            // clock. pickedUpLocationString and images are written to fields, bypassing their
            // setters.
            GoodsTransportation clone = new GoodsTransportation()
            {
                Id = this.Id,
                Date = this.Date,
                Deviation = this.deviation,
                Change = this.change,
                PriceWork = this.priceWork,
                Type = this.Type != null ? new WorkHourType()
                {
                    Id = this.Type.Id,
                    Name = this.Type.Name,
                } : null,
                DccNumber = this.dccNumber,
                Vehicle = this.Vehicle != null ? new MidaTo.Shared.Models.Machines.Machine()
                {
                    Id = this.Vehicle.Id,
                    Category = this.Vehicle.Category,
                    CategoryId = this.Vehicle.CategoryId,
                    InternalNumber = this.Vehicle.InternalNumber,
                    Name = this.Vehicle.Name,
                    IsTrailer = this.Vehicle.IsTrailer,
                } : null,
                Trailer = this.Trailer != null ? new MidaTo.Shared.Models.Machines.Machine()
                {
                    Id = this.Trailer.Id,
                    Category = this.Trailer.Category,
                    CategoryId = this.Trailer.CategoryId,
                    InternalNumber = this.Trailer.InternalNumber,
                    Name = this.Trailer.Name,
                    IsTrailer = this.Trailer.IsTrailer,
                } : null,
                ProjectInner = this.Project != null ? new MidaTo.Shared.Models.Projects.ProjectInner()
                {
                    Id = this.Project.Id,
                    Name = this.Project.Name,
                    HasSubprojects = project != null ? project.HasSubProjects : false,
                } : null,
                SubProject = this.SubProject != null ? new MidaTo.Shared.Models.Projects.SubProject()
                {
                    Id = this.SubProject.Id,
                    Name = this.SubProject.Name,
                } : null,
                Product = this.Product != null ? new GoodsItem()
                {
                    Id = this.Product.Id,
                    Name = this.Product.Name,
                    Number = this.Product.Number,
                    Amount = this.Product.Amount,
                    Price = this.Product.Price,
                    Category = this.Product.Category,
                    Unit = this.Product.Unit,
                } : null,
                NumberOfLoads = this.NumberOfLoads,
                Amount = this.Amount,
                AmountTrailer = this.AmountTrailer,
                pickedUpLocationString = this.PickedUpLocationString,
                PickedUpLocation = this.PickedUpLocation != null ? new Location()
                {
                    Id = this.PickedUpLocation.Id,
                    Name = this.PickedUpLocation.Name,
                    Number = this.PickedUpLocation.Number,
                    Active = this.PickedUpLocation.Active,
                    Amount = this.PickedUpLocation.Amount,
                    CompanyId = this.PickedUpLocation.CompanyId,
                    TOG_Delivered = this.PickedUpLocation.TOG_Delivered,
                    TOG_PickedUp = this.PickedUpLocation.TOG_PickedUp,
                    Tools = this.PickedUpLocation.Tools
                } : null,
                PickedUpClock = this.PickedUpClock,
                DeliveredLocationString = this.DeliveredLocationString,
                DeliveredLocation = this.DeliveredLocation != null ? new Location()
                {
                    Id = this.DeliveredLocation.Id,
                    Name = this.DeliveredLocation.Name,
                    Number = this.DeliveredLocation.Number,
                    Active = this.DeliveredLocation.Active,
                    Amount = this.DeliveredLocation.Amount,
                    CompanyId = this.DeliveredLocation.CompanyId,
                    TOG_Delivered = this.DeliveredLocation.TOG_Delivered,
                    TOG_PickedUp = this.DeliveredLocation.TOG_PickedUp,
                    Tools = this.DeliveredLocation.Tools
                } : null,
                DeliveredClock = this.DeliveredClock,
                Latency = this.Latency,
                WorkingHours = this.WorkingHours,
                Kilometre = this.Kilometre,
                AgreedCost = this.AgreedCost,
                Comment = this.Comment,
                Signature = new Signature()
                {
                    Url = string.Empty,
                    Name = string.Empty,
                    Email = string.Empty,
                },
                images = new ObservableList<ImageMetaData>(),
            };
            // safety first if state is corrupted
            if (signature != null)
            {
                // The signature was first created with empty strings. When the source has one, its
                // Name, Email and Url are copied in. Otherwise the clone keeps the empty signature
                // rather than null.
                clone.Signature.Name = this.signature.Name;
                clone.Signature.Email = this.signature.Email;
                clone.Signature.Url = this.signature.Url;
            }
            // Each image is rebuilt as a new ImageMetaData from Url, Status, coordinates and
            // Accuracy. Other members of ImageMetaData are not carried over.
            if (this.images != null)
            {
                if (this.images.Count > 0)
                {
                    for (int i = 0; i < this.images.Count; i++)
                    {
                        ImageMetaData image = this.images[i];
                        ImageMetaData clonedImage = new ImageMetaData()
                        {
                            Url = image.Url,
                            Status = image.Status,
                            Latitude = image.Latitude,
                            Longitude = image.Longitude,
                            Altitude= image.Altitude,
                            Accuracy = image.Accuracy
                        };
                        clone.images.Add(clonedImage);
                    }
                }
            }
            
            return clone;
        }

        /// <summary>
        /// Compares field by field in a fixed order and returns false at the first difference.
        /// deviation, change, priceWork, TrailerUsed and the Show flags take no part in the
        /// comparison. Related objects such as machines, projects, product, type and locations are
        /// matched by Id only.
        /// </summary>
        public bool Equals(GoodsTransportation other)
        {
            // A null argument is also what Equals() passes when no GoodsTransportation snapshot is
            // stored, so that case always reports a difference.
            if (other == null)
            {
                return false;
            }
            if (!this.id.Equals(other.id))
            {
                return false;
            }
            else
            {
                // Lifted comparison on int?: two nulls are equal, and null versus 1 differs.
                if (this.numberOfLoads != other.numberOfLoads)
                {
                    return false;
                }
                else
                {
                    // Nullable double Equals treats null and null as equal and otherwise compares
                    // the values exactly.
                    if (!this.amount.Equals(other.amount))
                    {
                        return false;
                    }
                    else
                    {
                        if (!this.amountTrailer.Equals(other.amountTrailer))
                        {
                            return false;
                        }
                        else
                        {
                            if (!this.kilometre.Equals(other.kilometre))
                            {
                                return false;
                            }
                            else
                            {
                                if (!this.agreedCost.Equals(other.agreedCost))
                                {
                                    return false;
                                }
                                else
                                {
                                    // Null-safe, case-insensitive string match. "ab12" and "AB12"
                                    // are equal, but null and "" differ because only one side is
                                    // null.
                                    if (this.dccNumber != null && other.dccNumber == null || this.dccNumber == null && other.dccNumber != null || this.dccNumber != null && other.dccNumber != null && String.Compare(this.dccNumber, other.dccNumber, StringComparison.OrdinalIgnoreCase) != 0)
                                    {
                                        return false;
                                    }
                                    else
                                    {
                                        if (this.comment != null && other.comment == null || this.comment == null && other.comment != null || this.comment != null && other.comment != null && String.Compare(this.comment, other.comment, StringComparison.OrdinalIgnoreCase) != 0)
                                        {
                                            return false;
                                        }
                                        else
                                        {
                                            // Both sides null counts as equal, one null differs,
                                            // and two instances with the same Id are equal
                                            // whatever their names.
                                            if (this.type == null && other.type != null || (this.type != null && other.type == null || this.type != null && other.type != null && this.type.Id != other.type.Id))
                                            {
                                                return false;
                                            }
                                            else
                                            {
                                                // DateTime.Equals compares ticks, so a record at
                                                // 10:00:00.001 differs from a snapshot at 10:00:00.
                                                if (!this.date.Equals(other.date))
                                                {
                                                    return false;
                                                }
                                                else
                                                {
                                                    if (this.vehicle == null && other.vehicle != null || (this.vehicle != null && other.vehicle == null || this.vehicle != null && other.vehicle != null && this.vehicle.Id != other.vehicle.Id))
                                                    {
                                                        return false;
                                                    }
                                                    else
                                                    {
                                                        if (this.trailer == null && other.trailer != null || (this.trailer != null && other.trailer == null || this.trailer != null && other.trailer != null && this.trailer.Id != other.trailer.Id))
                                                        {
                                                            return false;
                                                        }
                                                        else
                                                        {
                                                            if (this.project == null && other.project != null || (this.project != null && other.project == null || this.project != null && other.project != null && this.project.Id != other.project.Id))
                                                            {
                                                                return false;
                                                            }
                                                            else
                                                            {
                                                                if (this.subProject == null && other.subProject != null || (this.subProject != null && other.subProject == null || this.subProject != null && other.subProject != null && this.subProject.Id != other.subProject.Id))
                                                                {
                                                                    return false;
                                                                }
                                                                else
                                                                {
                                                                    if (this.product == null && other.product != null || (this.product != null && other.product == null || this.product != null && other.product != null && this.product.Id != other.product.Id))
                                                                    {
                                                                        return false;
                                                                    }
                                                                    else
                                                                    {
                                                                        if (this.pickedUpLocationString != null && other.pickedUpLocationString == null || this.pickedUpLocationString == null && other.pickedUpLocationString != null || this.pickedUpLocationString != null && other.pickedUpLocationString != null && String.Compare(this.pickedUpLocationString, other.pickedUpLocationString, StringComparison.OrdinalIgnoreCase) != 0)
                                                                        {
                                                                            return false;
                                                                        }
                                                                        else
                                                                        {
                                                                            if (this.pickedUpLocation == null && other.pickedUpLocation != null || (this.pickedUpLocation != null && other.pickedUpLocation == null || this.pickedUpLocation != null && other.pickedUpLocation != null && this.pickedUpLocation.Id != other.pickedUpLocation.Id))
                                                                            {
                                                                                return false;
                                                                            }
                                                                            else
                                                                            {
                                                                                // For TimeSpan? both unset is equal, one unset
                                                                                // differs, and two set values must match to the
                                                                                // tick.
                                                                                if (this.pickedUpClock.HasValue && !other.pickedUpClock.HasValue || (!this.pickedUpClock.HasValue && other.pickedUpClock.HasValue || this.pickedUpClock.HasValue && other.pickedUpClock.HasValue && !this.pickedUpClock.Equals(other.pickedUpClock)))
                                                                                {
                                                                                    return false;
                                                                                }
                                                                                else
                                                                                {
                                                                                    if (this.deliveredLocationString != null && other.deliveredLocationString == null || this.deliveredLocationString == null && other.deliveredLocationString != null || this.deliveredLocationString != null && other.deliveredLocationString != null && String.Compare(this.deliveredLocationString, other.deliveredLocationString, StringComparison.OrdinalIgnoreCase) != 0)
                                                                                    {
                                                                                        return false;
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        if (this.deliveredLocation == null && other.deliveredLocation != null || (this.deliveredLocation != null && other.deliveredLocation == null || this.deliveredLocation != null && other.deliveredLocation != null && this.deliveredLocation.Id != other.deliveredLocation.Id))
                                                                                        {
                                                                                            return false;
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            if (this.deliveredClock.HasValue && !other.deliveredClock.HasValue || (!this.deliveredClock.HasValue && other.deliveredClock.HasValue || this.deliveredClock.HasValue && other.deliveredClock.HasValue && !this.deliveredClock.Equals(other.deliveredClock)))
                                                                                            {
                                                                                                return false;
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                if (this.latency.HasValue && !other.latency.HasValue || (!this.latency.HasValue && other.latency.HasValue || this.latency.HasValue && other.latency.HasValue && !this.latency.Equals(other.latency)))
                                                                                                {
                                                                                                    return false;
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    if (this.workingHours.HasValue && !other.workingHours.HasValue || (!this.workingHours.HasValue && other.workingHours.HasValue || this.workingHours.HasValue && other.workingHours.HasValue && !this.workingHours.Equals(other.workingHours)))
                                                                                                    {
                                                                                                        return false;
                                                                                                    }
                                                                                                    else
                                                                                                    {
                                                                                                        // Signature members are compared with ==, so here
                                                                                                        // the match is case-sensitive, unlike dccNumber,
                                                                                                        // comment and the location texts.
                                                                                                        if (this.signature == null && other.signature != null || (this.signature != null && other.signature == null || this.signature != null && other.signature != null && (this.signature.Email != other.signature.Email || this.signature.Name != other.signature.Name || this.signature.Url != other.signature.Url)))
                                                                                                        {
                                                                                                            return false;
                                                                                                        }
                                                                                                        else
                                                                                                        {
                                                                                                            // Set difference in both directions with
                                                                                                            // ImageMetaDataComparer, so order and duplicates are
                                                                                                            // ignored. [A, A] equals [A], and [A] against [A, B]
                                                                                                            // fails on the second check.
                                                                                                            if (this.images.Except(other.Images, new ImageMetaDataComparer()).Count() > 0)
                                                                                                            {
                                                                                                                return false;
                                                                                                            }
                                                                                                            if (other.Images.Except(this.images, new ImageMetaDataComparer()).Count() > 0)
                                                                                                            {
                                                                                                                return false;
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached only when every comparison above found no difference.
            return true;
        }

        /// <summary>
        /// Compares this record with the instance stored in _backup by SetBackup. If _backup is null or is
        /// not a GoodsTransportation, the typed Equals gets null and returns false, so every
        /// property setter then reports a difference to Track.
        /// </summary>
        public override bool Equals()
        {
            return this.Equals(_backup as GoodsTransportation);
        }

        /// <summary>
        /// Sets Amount from the vehicle's capacity for the product's unit. It does nothing once the
        /// record is signed or when product, vehicle or unit is missing, and then Amount keeps its
        /// old value.
        /// </summary>
        public void SuggestAmountFromMachine()
        {
            if (!IsSigned)
            {
                if (product != null && vehicle != null && product.Unit != null)
                {
                    switch (product.Unit.Id)
                    {
                        case 2: // m3
                            {
                                // Capacity is multiplied by the number of loads. Example: MaxM3 12
                                // with NumberOfLoads 3 gives Amount 36, and with NumberOfLoads
                                // null gives 12. NumberOfLoads 0 gives 0.
                                if (this.Vehicle.MaxM3 > 0)
                                {
                                    this.Amount = this.NumberOfLoads.HasValue ? this.Vehicle.MaxM3 * this.NumberOfLoads.Value : this.Vehicle.MaxM3;
                                }
                                else
                                {
                                    // A vehicle with no positive capacity for this unit sets
                                    // Amount to Double.MinValue, not null as the trailer version
                                    // does.
                                    this.Amount = Double.MinValue;
                                }
                            }
                            break;
                        case 5: // ton
                            {
                                if (this.Vehicle.MaxTon > 0)
                                {
                                    this.Amount = this.NumberOfLoads.HasValue ? this.Vehicle.MaxTon * this.NumberOfLoads.Value : this.Vehicle.MaxTon;
                                }
                                else
                                {
                                    this.Amount = Double.MinValue;
                                }
                            }
                            break;
                        default:
                            {
                                // Units other than the two handled ids also set Double.MinValue,
                                // even when the vehicle has capacities.
                                this.Amount = Double.MinValue;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Same rules as SuggestAmountFromMachine, applied to the trailer and AmountTrailer. The
        /// amount goes through the AmountTrailer setter, so the result is tracked.
        /// </summary>
        public void SuggestAmountFromTrailer()
        {
            if (!IsSigned)
            {
                if (product != null && trailer != null && product.Unit != null)
                {
                    switch (product.Unit.Id)
                    {
                        case 2: // m3
                            {
                                if (this.Trailer.MaxM3 > 0)
                                {
                                    this.AmountTrailer = this.NumberOfLoads.HasValue ? this.Trailer.MaxM3 * this.NumberOfLoads.Value : this.Trailer.MaxM3;
                                }
                                else
                                {
                                    // Without a positive trailer capacity the trailer amount is
                                    // cleared to null, which also happens for unhandled units.
                                    this.AmountTrailer = null;
                                }
                            }
                            break;
                        case 5: // ton
                            {
                                if (this.Trailer.MaxTon > 0)
                                {
                                    this.AmountTrailer = this.NumberOfLoads.HasValue ? this.Trailer.MaxTon * this.NumberOfLoads.Value : this.Trailer.MaxTon;
                                }
                                else
                                {
                                    this.AmountTrailer = null;
                                }
                            }
                            break;
                        default:
                            {
                                this.AmountTrailer = null;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Goes through the Date property, so the base setter and the transportation ticker reload
        /// both run.
        /// </summary>
        public void RefresDate(DateTime date)
        {
            Date = date;
        }
    }
}

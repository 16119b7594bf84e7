/*
 * Models an order whose tracked setters detect edits by comparing the whole order with a stored
 * baseline order after each assignment. SetBackup stores that baseline. Afterwards each tracked
 * setter calls Equals(), which compares the scalar fields and the permission, recipient and image
 * lists against the baseline, and hands the result to Track. Track sets Changed and raises
 * EditStateChanged unless SuppresTrackEvent is set. Separately, each list has a local undo path:
 * Backup* copies element references into a per-list backup list, Restore* copies them back, and
 * the *Local methods compare a list with its own backup list. Clone builds a copy whose customer,
 * position and list items are new objects.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using MidaTo.Shared.Models.Departments;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Orders
{
    public class Order : ProjectBase, IEquatable<Order>, ICloneable
    {
        private DateTime createdDate;
        private bool showInRegistrations;
        private bool hasPictures;
        /// <summary>
        /// When true, Track still updates Changed but raises no event, while TrackImages,
        /// TrackRecipients, TrackWorkers and TrackPermissions return at once without touching their
        /// flags either.
        /// </summary>
        private bool suppressTrackEvent = false;
        /// <summary>
        /// Scalar edit flag written through Changed by Track and reset by SetBackup; the Changed
        /// getter ORs it with changedImages, changedRecipients and changedPermissions.
        /// </summary>
        private bool changed = false;

        /// <summary>
        /// Current images and a snapshot filled by BackupImages; EqualsImagesLocal compares the
        /// two, and RestoreImagesBackup copies the snapshot back into images.
        /// </summary>
        protected ObservableList<ImageMetaData> images;
        protected ObservableList<ImageMetaData> imagesBackup;
        private Customer customer;
        private OrderType orderType;

        private ObservableList<UserPermission> recipients;
        private ObservableList<UserPermission> recipientsBackup;

        private ObservableList<UserPermission> workers;
        private ObservableList<UserPermission> workersBackup;

        private ObservableList<UserPermission> permissions;
        private ObservableList<UserPermission> permissionsBackup;

        private ObservableList<Department> departments;
        private ObservableList<Department> departmentsBackup;

        /// <summary>
        /// Baseline stored by SetBackup, by reference. While it is null, Equals() returns false.
        /// EqualsPermissions(), EqualsRecipients(), EqualsImages(), EqualsDepartments() and
        /// EqualsWorkers() read its lists directly, so they need SetBackup to have been called with
        /// a non-null order.
        /// </summary>
        private Order backup;

        private bool smsToRecipients;
        private string contactPerson;
        private bool emailToCustomer;
        private bool smsToCustomer;
        private string linkToDocuments;
        private int? completedBefore;
        private DateTime smsReminder = DateTime.MinValue;
        private LocationPoint position;
        private string positionDetails;
        private string comments;
        private bool completed;
        /// <summary>
        /// Per-list edit flags set by the matching Track* methods; changedWorkers is written by
        /// TrackWorkers but is not part of the Changed getter.
        /// </summary>
        private bool changedImages;
        private bool changedRecipients;
        private bool changedPermissions;
        private bool changedWorkers;
        private string externalReference;
        private bool showCustomer;

        /// <summary>
        /// Creates every list and its backup list empty, so the Backup*, Restore* and Equals*
        /// methods work on a fresh order. Fields are written directly, so no tracking or event runs
        /// here.
        /// </summary>
        public Order()
        {
            images = new ObservableList<ImageMetaData>();

            imagesBackup = new ObservableList<ImageMetaData>();

            recipients = new ObservableList<UserPermission>();
            recipientsBackup = new ObservableList<UserPermission>();

            workers = new ObservableList<UserPermission>();
            workersBackup = new ObservableList<UserPermission>();

            permissions = new ObservableList<UserPermission>();
            permissionsBackup = new ObservableList<UserPermission>();

            departments = new ObservableList<Department>();
            departmentsBackup = new ObservableList<Department>();

            smsToRecipients = true;

            smsReminder = DateTime.MinValue;
            isOrder = true;
        }

        /// <summary>
        /// Doesn't chain to the parameterless constructor, so all list fields stay null and isOrder
        /// isn't set. Name and Number go through their tracked setters; with no backup, Equals() is
        /// false, so Changed ends up true.
        /// </summary>
        public Order(MidaTo.Shared.Models.DTO.OrderDTO dto)
        {
            Id = dto.Id;
            Name = dto.Name;
            Number = dto.Number;
            CreatedDate = dto.CreatedDate;
            ShowInRegistrations = dto.ShowInRegistrations;
        }

        public Customer Customer
        {
            get { return customer; }
            set
            {
                SetProperty(ref customer, value);
                // Shared pattern of every tracked setter: store the value, compare the whole order
                // with the backup, then report the result to Track.
                var unchanged = Equals(); Track(ref unchanged);
            }
        }

        /// <summary>
        /// Always reports Order; assignments are ignored so the type can't be changed.
        /// </summary>
        public override ProjectBaseType ProjectType
        {
            get { return ProjectBaseType.Order; }
            set { }
        }

        [Descriptor(TypeDescriptor.Enter)]
        public string Number
        {
            get { return number; }
            set
            {
                // Values longer than 20 characters are dropped silently: a 21-character string
                // leaves number as it was and skips tracking. Null is accepted.
                if (value!=null && value.Length > 20)
                {
                    return;
                }
                    
                SetProperty(ref number, value, "Number", true);
                var unchanged = Equals(); Track(ref unchanged);
            }
        }

        [Descriptor(TypeDescriptor.Enter)]
        public override string Name
        {
            get { return name; }
            set
            {
                SetProperty(ref name, value, "Name", true);
                var unchanged = Equals(); Track(ref unchanged);
            }
        }

        [Descriptor(TypeDescriptor.Select)]
        public OrderType OrderType
        {
            get { return orderType; }
            set
            {
                // Equals compares order types by Id only, so assigning another OrderType instance
                // with the same Id counts as unchanged.
                SetProperty(ref orderType, value, "OrderType", false);
                var unchanged = Equals(); Track(ref unchanged);
            }
        }

        public ObservableList<Department> Departments
        {
            get { return departments; }
            private set
            {
                // Departments aren't part of Equals(Order); their changes are only seen through
                // EqualsDepartments and EqualsDepartmentsLocal.
                SetProperty(ref departments, value, "Departments", false);
            }
        }

        [Descriptor(TypeDescriptor.Select)]
        public ObservableList<UserPermission> Recipients
        {
            get { return recipients; }
            set
            {
                // Replacing the list doesn't call Track; the new list is still compared by the
                // next tracked setter's Equals().
                SetProperty(ref recipients, value, "Recipients", false);
            }
        }

        public ObservableList<UserPermission> Workers
        {
            get { return workers; }
            set
            {
                // Workers aren't part of Equals(Order); only EqualsWorkers compares them against
                // the backup.
                SetProperty(ref workers, value, "Workers", false);
            }
        }

        public ObservableList<UserPermission> Permissions
        {
            get { return permissions; }
            private set
            {
                SetProperty(ref permissions, value, "Permissions", false);
            }
        }

        public DateTime CreatedDate
        {
            get;
            set;
        }

        public bool ShowInRegistrations
        {
            get;
            set;
        }

        public bool SmsToRecipients
        {
            get { return smsToRecipients; }
            set
            {
                SetProperty(ref smsToRecipients, value, "SmsToRecipients", false);
                var unchanged = Equals(); Track(ref unchanged);
            }
        }

        public int CustomerId
        {
            get;
            set;
        }

        public string ContactPerson
        {
            get { return contactPerson; }
            set
            {
                SetProperty(ref contactPerson, value, "ContactPerson", false);
                var unchanged = Equals(); Track(ref unchanged);
            }
        }

        public bool EmailToCustomer
        {
            get { return emailToCustomer; }
            set
            {
                SetProperty(ref emailToCustomer, value, "EmailToCustomer", false);
                var unchanged = Equals(); Track(ref unchanged);
            }
        }

        public bool SmsToCustomer
        {
            get { return smsToCustomer; }
            set
            {
                SetProperty(ref smsToCustomer, value, "SmsToCustomer", false);
                var unchanged = Equals(); Track(ref unchanged);
            }
        }

        /// <summary>
        /// Serialized under the JSON name CompletedIn. Equals uses Nullable&lt;int&gt;.Equals, so
        /// null and 0 differ.
        /// </summary>
        [JsonProperty("CompletedIn")]
		[Descriptor(TypeDescriptor.Enter)]
		public int? CompletedBefore
        {
            get { return completedBefore; }
            set
            {
                SetProperty(ref completedBefore, value, "CompletedBefore", false);
                var unchanged = Equals(); Track(ref unchanged);
            }
        }

        public DateTime SmsReminder
        {
            get { return smsReminder; }
            set
            {
                SetProperty(ref smsReminder, value, "SmsReminder", false);
                var unchanged = Equals(); Track(ref unchanged);
            }
        }

        /// <summary>
        /// Serialized under the JSON name DocumentUrl.
        /// </summary>
        [JsonProperty("DocumentUrl")]
        public string LinkToDocuments
        {
            get { return linkToDocuments; }
            set
            {
                SetProperty(ref linkToDocuments, value, "LinkToDocuments", false);
                var unchanged = Equals(); Track(ref unchanged);
            }
        }

        public LocationPoint Position
        {
            get { return position; }
            set
			{
				SetProperty(ref position, value, "Position");
				var unchanged = Equals(); Track(ref unchanged);
			}
        }

        /// <summary>
        /// Serialized under the JSON name Location.
        /// </summary>
        [JsonProperty("Location")]
        public string PositionDetails
        {
            get { return positionDetails; }
            set
            {
                SetProperty(ref positionDetails, value, "PositionDetails", false);
                var unchanged = Equals(); Track(ref unchanged);
            }
        }

        public string Comments
        {
            get { return comments; }
            set
            {
                SetProperty(ref comments, value, "Comments", false);
                var unchanged = Equals(); Track(ref unchanged);
            }
        }

        public string ExternalReference
        {
            get { return externalReference; }
            set
            {
                SetProperty(ref externalReference, value, "ExternalReference", false);
                var unchanged = Equals(); Track(ref unchanged);
            }
        }

        public bool HasPictures
        {
            get;
            set;
        }

        public double SumHours {
            get; 
            set;
        }

        public double SumGoods {
            get; 
            set;
        }
        public bool Finished {
            get;
            set;
        }

        public bool Completed
        {
            get { return completed; }
            set
            {
                SetProperty(ref completed, value, "Completed", false);
                var unchanged = Equals(); Track(ref unchanged);
            }
        }
        public bool Billable
        {
            get;
            set;
        }

        /// <summary>
        /// Not serialized. The setter writes only the scalar flag, so setting false can still leave
        /// the getter true while an image, recipient or permission flag is set.
        /// </summary>
        [JsonIgnore]
        public bool Changed
        {
            get { return changed || changedImages || changedRecipients || changedPermissions; }
            // Writes the field directly rather than through Track, so no EditStateChanged is
            // raised.
            set { SetProperty(ref changed, value, "Changed", false); }
        }

        [JsonIgnore]
        public bool SuppresTrackEvent
        {
            get { return suppressTrackEvent; }
            set { suppressTrackEvent = value; }
        }

        /// <summary>
        /// Compares with the stored backup; false when no backup has been set.
        /// </summary>
        public bool Equals()
        {
            return Equals(backup);
        }

        /// <summary>
        /// Checks id, then the reference and value fields in a fixed order, then the permission,
        /// recipient and image lists, returning false at the first difference. Departments,
        /// workers, CreatedDate, ShowInRegistrations, the show flags and the sums aren't compared.
        /// </summary>
        public bool Equals(Order other)
        {
            if (other == null)
            {
                return false;
            }

            if (!id.Equals(other.id))
            {
                return false;
            }

            // Each reference field uses three checks. Null on only one side fails, both null
            // passes, and both set compares with Equals. String Equals is ordinal and
            // case-sensitive, so "Ab" and "ab" differ.
            if (name == null && other.name != null)
            {
                return false;
            }
            if (name != null && other.name == null)
            {
                return false;
            }
            if (name != null && other.name != null && !name.Equals(other.name))
            {
                return false;
            }

            if (number == null && other.number != null)
            {
                return false;
            }
            if (number != null && other.number == null)
            {
                return false;
            }
            if (number != null && other.number != null && !number.Equals(other.number))
            {
                return false;
            }

            // Order types match when their Ids match, whatever their names.
            if (orderType == null && other.orderType != null)
            {
                return false;
            }
            if (orderType != null && other.orderType == null)
            {
                return false;
            }
            if (orderType != null && other.orderType != null)
            {
                if (!orderType.Id.Equals(other.orderType.Id))
                {
                    return false;
                }
            }

            // Customers match when their Ids match, so renaming the same customer is not seen as a
            // change.
            if (customer == null && other.customer != null)
            {
                return false;
            }
            if (customer != null && other.customer == null)
            {
                return false;
            }
            if (customer != null && other.customer != null)
            {
                if (!customer.Id.Equals(other.customer.Id))
                {
                    return false;
                }
            }

            if (contactPerson == null && other.contactPerson != null)
            {
                return false;
            }
            if (contactPerson != null && other.contactPerson == null)
            {
                return false;
            }
            if (contactPerson != null && other.contactPerson != null && !contactPerson.Equals(other.contactPerson))
            {
                return false;
            }

            // Value-type fields compare directly with no null handling.
            if (!emailToCustomer.Equals(other.emailToCustomer))
            {
                return false;
            }

            if (!smsToCustomer.Equals(other.smsToCustomer))
            {
                return false;
            }

            if (!smsToRecipients.Equals(other.smsToRecipients))
            {
                return false;
            }
            if (!completedBefore.Equals(other.completedBefore))
            {
                return false;
            }
            if (!smsReminder.Equals(other.smsReminder))
            {
                return false;
            }
            if (!completed.Equals(other.completed))
            {
                return false;
            }
            if (linkToDocuments == null && other.linkToDocuments != null)
            {
                return false;
            }
            if (linkToDocuments != null && other.linkToDocuments == null)
            {
                return false;
            }
            if (linkToDocuments != null && other.linkToDocuments != null && !linkToDocuments.Equals(other.linkToDocuments))
            {
                return false;
            }

            if (position == null && other.position != null)
            {
                return false;
            }
            if (position != null && other.position == null)
            {
                return false;
            }
            if (position != null && other.position != null && !position.Equals(other.position))
            {
                return false;
            }

            if (positionDetails == null && other.positionDetails != null)
            {
                return false;
            }
            if (positionDetails != null && other.positionDetails == null)
            {
                return false;
            }
            if (positionDetails != null && other.positionDetails != null && !positionDetails.Equals(other.positionDetails))
            {
                return false;
            }

            if (comments == null && other.comments != null)
            {
                return false;
            }
            if (comments != null && other.comments == null)
            {
                return false;
            }
            if (comments != null && other.comments != null && !comments.Equals(other.comments))
            {
                return false;
            }

            if (externalReference == null && other.externalReference != null)
            {
                return false;
            }
            if (externalReference != null && other.externalReference == null)
            {
                return false;
            }
            if (externalReference != null && other.externalReference != null && !externalReference.Equals(other.externalReference))
            {
                return false;
            }

            // The list checks below compare against the other order's lists.
            if (!EqualsPermissions(other))
            {
                return false;
            }

            if (!EqualsRecipients(other))
            {
                return false;
            }

            // EqualsImages sorts both image lists in place, so every call to Equals reorders the
            // images of this order and of other.
            if (!EqualsImages(other))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Handlers receive the new edited state by ref; true means the order now differs from its
        /// baseline.
        /// </summary>
        public event OnEditStateChanged EditStateChanged;

        public virtual void Track(ref bool unchanged)
        {
            // Runs even when suppressTrackEvent is set, so the flag stays accurate while the event
            // is muted.
            Changed = !unchanged;

            var handler = EditStateChanged;
            if (handler != null && !suppressTrackEvent)
            {
                // A local copy is passed, so anything a handler writes to it doesn't reach the
                // caller's unchanged variable.
                var state = !unchanged;
                handler(ref state);
            }
        }

        /// <summary>
        /// Unlike Track, this returns before anything when suppressed, so changedImages keeps its
        /// old value. Otherwise it raises the event first, then stores the flag.
        /// </summary>
        public virtual void TrackImages(ref bool unchanged)
        {
            if (suppressTrackEvent)
            {
                return;
            }
            
            var handler = EditStateChanged;
            if (handler != null)
            {
                var state = !unchanged;
                handler(ref state);
            }

            changedImages = !unchanged;
        }

        /// <summary>
        /// Same flow as TrackImages, storing changedRecipients, which feeds Changed.
        /// </summary>
        public virtual void TrackRecipients(ref bool unchanged)
        {
            if (suppressTrackEvent)
            {
                return;
            }
            
            var handler = EditStateChanged;
            if (handler != null)
            {
                var state = !unchanged;
                handler(ref state);
            }

            changedRecipients = !unchanged;
        }

        /// <summary>
        /// Same flow as TrackImages; changedWorkers is not read by Changed.
        /// </summary>
        public virtual void TrackWorkers(ref bool unchanged)
        {
            if (suppressTrackEvent)
            {
                return;
            }
            
            var handler = EditStateChanged;
            if (handler != null)
            {
                var state = !unchanged;
                handler(ref state);
            }

            changedWorkers = !unchanged;
        }

        /// <summary>
        /// Same flow as TrackImages, storing changedPermissions, which feeds Changed.
        /// </summary>
        public virtual void TrackPermissions(ref bool unchanged)
        {
            if (suppressTrackEvent)
            {
                return;
            }
            
            var handler = EditStateChanged;
            if (handler != null)
            {
                var state = !unchanged;
                handler(ref state);
            }

            changedPermissions = !unchanged;
        }

        public virtual void ClearEvents()
        {
            // Drops every subscriber at once.
            if (EditStateChanged != null) EditStateChanged = null;
        }

        [JsonIgnore]
        public ObservableList<ImageMetaData> Images
        {
            get
            {
                return images;
            }
            set
            {
                // Not serialized; replacing the list raises no tracking.
                SetProperty(ref images, value, "Images", false);
            }
        }

        [JsonIgnore]
        public ObservableList<ImageMetaData> ImagesBackup
        {
            get
            {
                return imagesBackup;
            }
            set
            {
                SetProperty(ref imagesBackup, value, "ImagesBackup", false);
            }
        }

        public bool ShowCustomer
        {
            get
            {
                // A saved order (id other than 0) without a customer always reports false. An
                // unsaved order with id 0 returns the stored flag.
                if (id != 0 && Customer == null)
                    return false;
                return showCustomer;
            }
            set
            {
                SetProperty(ref showCustomer, value);
            }
        }

        public bool ShowGoods { get; set; }
        public bool ShowWorkhours { get; set; }

        /// <summary>
        /// Refills the existing images list instead of replacing it, so references held to Images
        /// stay valid. The elements are the same objects as in imagesBackup.
        /// </summary>
        public void RestoreImagesBackup()
        {
            images.Clear();
            for(var i=0;i<imagesBackup.Count;i++)
            {
                images.Add(imagesBackup[i]);
            }
        }

        public void BackupImages()
        {
            // Copies references only; later edits to an image object show in both lists.
            imagesBackup.Clear();
            for(var i=0;i<images.Count;i++)
            {
                imagesBackup.Add(images[i]);
            }
        }

        /// <summary>
        /// Writes fields directly, so no setter, tracking or event runs. The clone has no backup,
        /// no event handlers, empty backup lists and an empty workers list.
        /// </summary>
        public object Clone()
        {
            Order clone = new Order();
            clone.id = id;
            clone.name = name;
            clone.number = number;
            clone.comments = comments;
            clone.externalReference = externalReference;
            // The order type is shared by reference, not copied.
            clone.orderType = orderType;
            clone.linkToDocuments = linkToDocuments;
            clone.completed = completed;
            clone.contactPerson = contactPerson;
            clone.createdDate = createdDate;
            // The new customer carries only Id, Name and AlternativeId.
            clone.customer = customer != null ? new Customer { Id = customer.Id, Name = customer.Name, AlternativeId = customer.AlternativeId } : null;
            clone.permissions = new ObservableList<UserPermission>();
            if (permissions != null && permissions.Count > 0)
            {
                for (int i = 0; i < permissions.Count; i++)
                {
                    UserPermission item = permissions[i];
                    // Each permission is rebuilt from Id, Name and AlternativeId. The same copying
                    // is done for departments and recipients below.
                    UserPermission newItem = new UserPermission { Id = item.Id, Name = item.Name, AlternativeId = item.AlternativeId };
                    clone.permissions.Add(newItem);
                }
            }
            clone.departments = new ObservableList<Department>();
            if (departments != null && departments.Count > 0)
            {
                for (int i = 0; i < departments.Count; i++)
                {
                    Department item = departments[i];
                    Department newItem = new Department { Id = item.Id, Name = item.Name, AlternativeId = item.AlternativeId };
                    clone.departments.Add(newItem);
                }
            }
            clone.recipients = new ObservableList<UserPermission>();
            if (recipients != null && recipients.Count > 0)
            {
                for (int i = 0; i < recipients.Count; i++)
                {
                    UserPermission item = recipients[i];
                    UserPermission newItem = new UserPermission { Id = item.Id, Name = item.Name, AlternativeId = item.AlternativeId };
                    clone.recipients.Add(newItem);
                }
            }
            // The position is rebuilt field by field, so later edits to the original's position
            // don't reach the clone.
            clone.position = position != null ? new LocationPoint { Lat = position.Lat, Lon = position.Lon, Accuracy = position.Accuracy, BatteryStatus = position.BatteryStatus, Height = position.Height, PositionDate = position.PositionDate, Speed = position.Speed } : null;
            clone.positionDetails = positionDetails;
            clone.Finished = Finished;
            clone.SumHours = SumHours;
            clone.SumGoods = SumGoods;
            clone.smsReminder = smsReminder;
            clone.smsToCustomer = smsToCustomer;
            clone.smsToRecipients = smsToRecipients;
            clone.emailToCustomer = emailToCustomer;
            clone.hasPictures = hasPictures;
            clone.completed = completed;
            // When completedBefore is null, the clone keeps its default null.
            if (completedBefore.HasValue)
            {
                clone.completedBefore = completedBefore.Value;
            }
            clone.images = new ObservableList<ImageMetaData>();
            if (images != null && images.Count > 0)
            {
                for (int i = 0; i < images.Count; i++)
                {
                    ImageMetaData item = images[i];
                    // Only Url, Accuracy, Altitude, Latitude, Longitude and Status are copied;
                    // EqualsImages reads only Status and Url.
                    ImageMetaData newItem = new ImageMetaData
                    {
                        Url = item.Url,
                        Accuracy = item.Accuracy,
                        Altitude = item.Altitude,
                        Latitude = item.Latitude,
                        Longitude = item.Longitude,
                        Status = item.Status
                    };
                    clone.images.Add(newItem);
                }
            }
            // The clone starts as unchanged even though it has no backup.
            clone.changed = false;
            return clone;
        }

        #region permissions, recipients, workers

        public void BackupRecipients()
        {
            // Snapshot for the local undo path. It copies references, and the backup list keeps
            // its identity.
            recipientsBackup.Clear();
            for (int i = 0; i < recipients.Count; i++)
            {
                recipientsBackup.Add(recipients[i]);
            }
        }

        public void RestoreRecipients()
        {
            // Calling this before BackupRecipients empties recipients, because the backup list
            // starts empty. The same holds for the other Restore* methods.
            recipients.Clear();
            for (int i = 0; i < recipientsBackup.Count; i++)
            {
                recipients.Add(recipientsBackup[i]);
            }
        }

        public void BackupWorkers()
        {
            workersBackup.Clear();
            for (int i = 0; i < workers.Count; i++)
            {
                workersBackup.Add(workers[i]);
            }
        }

        public void RestoreWorkers()
        {
            workers.Clear();
            for (int i = 0; i < workersBackup.Count; i++)
            {
                workers.Add(workersBackup[i]);
            }
        }

        public void BackupPermissions()
        {
            permissionsBackup.Clear();
            for (int i = 0; i < permissions.Count; i++)
            {
                permissionsBackup.Add(permissions[i]);
            }
        }

        public void RestorePermissions()
        {
            permissions.Clear();
            for (int i = 0; i < permissionsBackup.Count; i++)
            {
                permissions.Add(permissionsBackup[i]);
            }
        }


        #region Departments

        /// <summary>
        /// Snapshot of department references for RestoreDepartments and EqualsDepartmentsLocal.
        /// </summary>
        public void BackupDepartments()
        {
            departmentsBackup.Clear();
            for (int i = 0; i < departments.Count; i++)
            {
                departmentsBackup.Add(departments[i]);
            }
        }

        public void RestoreDepartments()
        {
            departments.Clear();
            for (int i = 0; i < departmentsBackup.Count; i++)
            {
                departments.Add(departmentsBackup[i]);
            }
        }

        public bool EqualsDepartments()
        {
            // Set comparison through LINQ Except using the element type's default equality. Order
            // and duplicates are ignored, so [A, A, B] equals [B, A].
            var left = departments.Except(backup.departments).Count() > 0;
            var right = backup.departments.Except(departments).Count() > 0;

            return !(left || right);
        }

        public bool EqualsDepartmentsLocal()
        {
            // Same set comparison, but against the local snapshot instead of the backup order.
            var left = departments.Except(departmentsBackup).Count() > 0;
            var right = departmentsBackup.Except(departments).Count() > 0;

            return !(left || right);
        }

        #endregion Departments

        #region Permissions

        public bool EqualsPermissions()
        {
            // Compares with the backup order's permission list.
            return EqualsPermissions(backup);
        }

        private bool EqualsPermissions(Order other)
        {
            // Set difference in both directions; the lists are equal only when neither side has an
            // element missing from the other.
            var left = permissions.Except(other.permissions).Count() > 0;
            var right = other.permissions.Except(permissions).Count() > 0;

            return !(left || right);
        }

        public bool EqualsPermissionsLocal()
        {
            // Same set comparison against the snapshot taken by BackupPermissions.
            var left = permissions.Except(permissionsBackup).Count() > 0;
            var right = permissionsBackup.Except(permissions).Count() > 0;

            return !(left || right);
        }

        #endregion

        #region Recipients

        public bool EqualsRecipients()
        {
            // Compares with the backup order's recipient list.
            return EqualsRecipients(backup);
        }

        private bool EqualsRecipients(Order other)
        {
            // Set difference in both directions, as in EqualsPermissions, so duplicates and order
            // don't matter.
            var left = recipients.Except(other.recipients).Count() > 0;
            var right = other.recipients.Except(recipients).Count() > 0;

            return !(left || right);
        }

        #endregion

        public bool EqualsWorkers()
        {
            // Compares workers with the backup order's workers; Equals(Order) doesn't include this
            // check.
            var left = workers.Except(backup.workers).Count() > 0;
            var right = backup.workers.Except(workers).Count() > 0;

            return !(left || right);
        }

        public bool EqualsRecipientsLocal()
        {
            // Same set comparison against the snapshot taken by BackupRecipients.
            var left = recipients.Except(recipientsBackup).Count() > 0;
            var right = recipientsBackup.Except(recipients).Count() > 0;

            return !(left || right);
        }
        #endregion

        #region Images

        /// <summary>
        /// Unlike the set checks, this compares as sorted sequences. Counts must match, then each
        /// position must have the same Status and the same Url.
        /// </summary>
        public bool EqualsImagesLocal()
        {
            bool sameUrls = true;
            if (images.Count != imagesBackup.Count)
            {
                sameUrls = false;
            }
            else
            {
                // Both lists are sorted in place with ImageMetaDataComparer, so this comparison
                // also reorders images and imagesBackup.
                images.Sort(new ImageMetaDataComparer());
                imagesBackup.Sort(new ImageMetaDataComparer());

                for (int i = 0; i < images.Count; i++)
                {
                    // Stops at the first differing status. The URL loop below still runs, but the
                    // result is already false.
                    if (images[i].Status != imagesBackup[i].Status)
                    {
                        sameUrls = false;
                        break;
                    }
                }

                for (int i = 0; i < images.Count; i++)
                {
                    // URLs compare case-insensitively. For example, "a.JPG" and "a.jpg" with equal
                    // statuses count as the same image.
                    if (String.Compare(images[i].Url, imagesBackup[i].Url, true) != 0)
                    {
                        sameUrls = false;
                    }
                }
            }

            return sameUrls;
        }

        public bool EqualsImages()
        {
            return EqualsImages(backup);
        }

        /// <summary>
        /// Same algorithm as EqualsImagesLocal, but against another order's images. It sorts both
        /// orders' lists in place.
        /// </summary>
        private bool EqualsImages(Order other)
        {
            bool sameUrls = true;
            if (images.Count != other.images.Count)
            {
                sameUrls = false;
            }
            else
            {
                images.Sort(new ImageMetaDataComparer());
                other.images.Sort(new ImageMetaDataComparer());

                for (int i = 0; i < images.Count; i++)
                {
                    if (images[i].Status != other.images[i].Status)
                    {
                        sameUrls = false;
                        break;
                    }
                }

                for (int i = 0; i < images.Count; i++)
                {
                    if (String.Compare(images[i].Url, other.images[i].Url, true) != 0)
                    {
                        sameUrls = false;
                    }
                }
            }

            return sameUrls;
        }

        #endregion Images


        public void SetBackup(ref Order backup)
        {
            // The reference is kept, not copied, so later edits to that object change what
            // Equals() compares against.
            this.backup = backup;
            // Resets only the scalar flag. The image, recipient, permission and worker flags keep
            // their values, and no event is raised.
            changed = false;
        }
    }

    /// <summary>
    /// Identified by Id alone: Equals and CompareTo ignore Name, AlternativeId, LongId and
    /// LogicAttributeIsSelected.
    /// </summary>
    public class OrderType : INamed, IEquatable<INamed>, IComparable<INamed>
    {
        /// <summary>
        /// Gets or sets the alternative id.
        /// </summary>
        /// <value>The alternative id.</value>
        public string AlternativeId { get; set; }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this 
        /// <see cref="MidaTo.Shared.Models.Orders.OrderType"/> logic attribute is selected.
        /// </summary>
        /// <value><c>true</c> if logic attribute is selected; otherwise, <c>false</c>.</value>
        public bool LogicAttributeIsSelected { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        public virtual long LongId { get; set; }

        /// <summary>
        /// Makes it possible to compare for example check lists
        /// </summary>
        /// <param name="other">Other.</param>
        public int CompareTo(INamed other)
        {
            if (other == null)
            {
                return -1;
            }
            // Orders by Id. For example, Id 3 against Id 7 gives -1.
            return Id.CompareTo(other.Id);
        }

        /// <summary>
        /// Makes it possible to compare for example check lists
        /// </summary>
        /// <param name="other">Other.</param>
        public bool Equals(INamed other)
        {
            if (other == null)
            {
                return false;
            }
            return Id.Equals(other.Id);
        }
    }
}

/*
 * Holds the state behind the order screens: the orders, order types, departments, customers and
 * permissions copied from the cache; the order and customer being edited; and one pick list that
 * switches between those lists. Each list property rebuilds its collection from the cache when the
 * local copy is empty or the cache's sync time has changed. The Get...Async methods refresh the
 * cache and then clear the local copy, so the next read rebuilds it. Setting CollectionContext
 * points the pick list at one list and marks the entries the current order already holds.
 * ContextAwareSelectedIndex then assigns or toggles the tapped entry, and
 * CommitMultiContextAwareCollection writes the marked entries back into the order.
 * SetCurrentItemAsync loads or creates an order and takes the backup that the save, cancel and
 * reset methods compare against.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.PushNotifications;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Net;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Orders;
using MidaTo.Shared.Models.Results.Departments;
using MidaTo.Shared.Models.Results.Permissions;
using MidaTo.Shared.Models.Results.Customers;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Results.Goods.Consumption;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.Departments;
using MidaTo.Shared.Models.Customers;
using MidaTo.Shared.Models.Results.Goods.Consumption;
using MidaTo.Shared.Models.Results.Customers;
using MidaTo.Shared.Models.Results.Goods;
using System.Linq;
using System.Timers;
using MidaTo.Shared.Models.Goods.Consumption;
using MidaTo.Shared.Models.Results.Goods.Consumption;
using MidaTo.Shared.Models.DTO;

namespace MidaTo.Shared.ViewModels
{
    /// <summary>
    /// The constructor is private and Instance creates the object on first use, so every caller of
    /// Instance shares the same lists, current order and pick-list state.
    /// </summary>
    public class OrdersViewModel : PushListenerViewModel, ICustomerOperations
    {

        private ObservableCollection<Order> availableOrders;
        private ObservableCollection<Order> myOrders;
        private ObservableCollection<INamed> orderTypes;
        private ObservableCollection<INamed> departments;
        private ObservableCollection<INamed> customers;
        private ObservableCollection<INamed> permissions;
        private ObservableCollection<INamed> recipients;
        private ObservableCollection<INamed> filteredRecipients;
        /// <summary>
        /// Ids of the departments chosen for the current order. When this list is not empty,
        /// Recipients returns filteredRecipients instead of the full recipient list.
        /// CommitDepartments fills it, and SetCurrentItemAsync and Reset empty it.
        /// </summary>
        private List<int> departmentsFilter;


        /// <summary>
        /// The list the pick list is bound to. The ContextAwareCollection getter narrows it by the
        /// search term. The CollectionContext setter points it at one of the list properties, so it
        /// is usually the same instance as that property's collection and not a copy.
        /// </summary>
        private ObservableCollection<INamed> contextAwareCollection;
        private int contextAwareSelectedIndex;
        private OrdersCollectionContext collectionContext;
        private string contextAwareSearchTerm;
        /// <summary>
        /// The term most recently applied. The ContextAwareSearchTerm setter compares new values
        /// with it case-insensitively, so typing "Ab" after "ab" raises no refresh.
        /// </summary>
        private string lastContextAwareSearchTerm;

        /// <summary>
        /// Each sync-time field stores the cache's sync time from when its collection was last
        /// rebuilt. A mismatch with the cache's current value makes the matching getter copy the
        /// cache again.
        /// </summary>
        private DateTime syncTimeAvailableOrders;
        private DateTime syncTimeOrderTypes;
        private DateTime syncTimeMyOrders;
        private DateTime syncTimeDepartments;
        private DateTime syncTimeCustomers;
        private DateTime syncTimePermissions;
        private DateTime syncTimeRecepients;

        private OrderEditMode orderMode;

        /// <summary>
        /// The order being edited. Many methods use this field without a null check, so a current
        /// order must be set through SetCurrentItemAsync or CreateNewAsync before the pick-list,
        /// commit and image methods run.
        /// </summary>
        private Order currentItem;
        private ObservableCollection<WorkhourItemCompact> orderHoursCollection;
        private ObservableCollection<GoodsConsumption> orderGoodsCollection;
        private CustomerEx currentCustomer;
        private static OrdersViewModel instance;
        /// <summary>
        /// A clone of the order taken at the end of SetCurrentItemAsync and SaveOrderWorkersAsync.
        /// CancelCurrentItemAsync passes it back to SetCurrentItemAsync, which reloads that order
        /// by its Id.
        /// </summary>
        private Order backup;

        public List<int> DepartmentsFilter { get { return this.departmentsFilter; } }

        public OrderEditMode OrderMode
        {
            get
            {
                return this.orderMode;
            }
            set
            {
                SetProperty(ref this.orderMode, value);
            }
        }

        public ObservableCollection<Order> AvailableOrders
        {
            get
            {
                // An empty local list is rebuilt on every read as well. After
                // GetAvailableOrdersAsync clears the list, the next read copies the refreshed
                // cache. Each rebuild creates a new collection instance without going through
                // SetProperty, so bound views see it only through the OnPropertyChanged call that
                // the fetch methods raise.
                if (availableOrders == null || availableOrders.Count == 0 || syncTimeAvailableOrders != cache.SyncTimeAvailableOrders)
                {
                    availableOrders = new ObservableCollection<Order>(cache.AvailableOrders);
                    syncTimeAvailableOrders = cache.SyncTimeAvailableOrders;
                }
                return availableOrders;
            }
            private set
            {
                SetProperty(ref this.availableOrders, value, nameof(AvailableOrders));
            }
        }

        public ObservableCollection<Order> MyOrders
        {
            get
            {
                // Follows the same rebuild rule as AvailableOrders, driven by the cache's MyOrders
                // and its own sync time.
                if (this.myOrders == null || this.myOrders.Count == 0 || syncTimeMyOrders != cache.SyncTimeMyOrders)
                {
                    this.myOrders = new ObservableCollection<Order>(cache.MyOrders);
                    syncTimeMyOrders = cache.SyncTimeMyOrders;
                }
                return this.myOrders;
            }
            private set
            {
                SetProperty(ref this.myOrders, value, nameof(MyOrders));
            }
        }

        public ObservableCollection<INamed> OrderTypes
        {
            get
            {

                // Rebuilt from the cache when empty or when the order-type sync time differs.
                // GetInitializeAsync reads this property to decide whether order types still need
                // to be fetched.
                if (orderTypes == null || orderTypes.Count == 0 || syncTimeOrderTypes != cache.SyncTimeOrderTypes)
                {
                    this.orderTypes = new ObservableCollection<INamed>(cache.OrderTypes);
                    syncTimeOrderTypes = cache.SyncTimeOrderTypes;
                }
                return this.orderTypes;
            }
            private set
            {
                SetProperty(ref this.orderTypes, value, nameof(OrderTypes));
            }
        }


        /// <summary>
        /// True once FilterDepartments has narrowed the departments list to departments that have
        /// at least one user. The department and permission fetches and SetCurrentItemAsync reset
        /// it, so the filter runs again on the next read.
        /// </summary>
        bool departmentsFiltered;
        public ObservableCollection<INamed> Departments
        {
            get
            {

                // This value is true when the cache has not been synced since the last rebuild. A
                // false value forces both the rebuild and the filtering below.
                bool oldFilterStatus = syncTimeDepartments == cache.SyncTimeDepartments;

                if (departments == null || departments.Count == 0 || !oldFilterStatus)
                {
                    this.departments = new ObservableCollection<INamed>(cache.Departments);

                    // Filters when recipients are already known and filtering has not yet run, or
                    // when the cache has newer departments. This getter reads recipients.Count
                    // directly, so it relies on Reset having created that collection.
                    if (((recipients.Count > 0) && !departmentsFiltered) || !oldFilterStatus)
                    {
                        FilterDepartments();
                    }

                    if (departmentsFiltered)
                    {

                        // After filtering, an entry with Id 1, named by
                        // StringService.WithoutDepartment, goes at the top. For example, cache
                        // departments {4, 7, 9} with users only in 4 and 9 give {1, 4, 9}.
                        // FilterDepartments skips a list that holds only this entry.
                        departments.Insert(0, new Department { Id = 1, Name = StringService.WithoutDepartment });

                    }

                    syncTimeDepartments = cache.SyncTimeDepartments;
                }


                return this.departments;
            }
            private set
            {
                SetProperty(ref this.departments, value, nameof(Departments));
            }
        }

        public ObservableCollection<INamed> Customers
        {
            get
            {
                if (customers == null || customers.Count == 0 || syncTimeCustomers != cache.SyncTimeCustomers)
                {
                    // Keeps only Customer entries whose Active flag is set, so inactive customers
                    // cannot be picked for an order. Other INamed types in the cache are dropped.
                    this.customers = new ObservableCollection<INamed>(cache.Customers.Where(t =>
                    {
                        return t is Customer && (t as Customer).Active;
                    }));

                    syncTimeCustomers = cache.SyncTimeCustomers;
                }

                return this.customers;
            }
            private set
            {
                SetProperty(ref this.customers, value, nameof(Customers));
            }
        }


        public ObservableCollection<INamed> Permissions
        {
            get
            {
                // Permissions, Recipients and AllRecipients share syncTimePermissions. After a
                // cache sync, only the first of the three to be read sees the stamp differ. The
                // others still rebuild because GetPermissionsAsync clears both permissions and
                // recipients.
                bool oldFilterStatus = syncTimePermissions == cache.SyncTimePermissions;
                if (this.permissions == null || this.permissions.Count == 0 || !oldFilterStatus)
                {
                    // Keeps only entries whose Role is 2 or 3. The cast assumes every cached
                    // permission is a UserPermission.
                    this.permissions = new ObservableCollection<INamed>(cache.Permissions.Where(x => { return (x as UserPermission).Role > 1 && (x as UserPermission).Role < 4; }));
                    syncTimePermissions = cache.SyncTimePermissions;

                    // The department filter is also refreshed from here, since a new permission
                    // set can change which departments have users.
                    if ((departments.Count > 0 && !departmentsFiltered) || !oldFilterStatus)
                        FilterDepartments();
                }
                return this.permissions;
            }
            private set
            {
                SetProperty(ref this.permissions, value, nameof(Permissions));
            }
        }

        /// <summary>
        /// The complete recipient list, without the department narrowing that Recipients applies.
        /// FilterDepartments reads it to learn which departments have at least one user.
        /// </summary>
        private ObservableCollection<INamed> AllRecipients
        {
            get
            {
                bool oldFilterStatus = syncTimePermissions == cache.SyncTimePermissions;
                if (recipients == null || recipients.Count == 0 || !oldFilterStatus)
                {
                    this.recipients = new ObservableCollection<INamed>(cache.Permissions);
                    syncTimePermissions = cache.SyncTimePermissions;
                }


                return recipients;
            }
        }

        public ObservableCollection<INamed> Recipients
        {
            get
            {
                bool oldFilterStatus = syncTimePermissions == cache.SyncTimePermissions;
                if (this.recipients == null || this.recipients.Count == 0 || !oldFilterStatus)
                {
                    this.recipients = new ObservableCollection<INamed>(cache.Permissions);
                    syncTimePermissions = cache.SyncTimePermissions;

                    // Each departments check tests for null first, because Reset reads this getter
                    // through CollectionContext before the departments collection exists.
                    if ((departments != null && departments.Count > 0 && !departmentsFiltered) || (departments != null && !oldFilterStatus))
                        FilterDepartments();


                }

                // While departments are chosen, callers get the list that FilterRecipients built,
                // not the whole list. Callers that add to or remove from Recipients therefore
                // change filteredRecipients in that case.
                if (departmentsFilter != null && departmentsFilter.Count > 0)
                {
                    return this.filteredRecipients;
                }

                return this.recipients;

            }
            private set
            {
                SetProperty(ref this.recipients, value, nameof(Recipients));
            }
        }

        public Order CurrentItem
        {
            get
            {
                return currentItem;
            }
            set
            {
                SetProperty(ref currentItem, value, nameof(CurrentItem));
            }
        }
        public CustomerEx CurrentCustomer
        {
            get
            {
                return this.currentCustomer;
            }
            set
            {
                SetProperty(ref currentCustomer, value, nameof(CurrentCustomer));
            }
        }

        /// <summary>
        /// With a search term, this returns a new collection of entries whose Name contains the
        /// term, compared case-insensitively under the current culture. Marked entries and the
        /// Int32.MinValue row stay visible even when they do not match. For example, "Alpha",
        /// "Beta" (marked) and "Gamma" with the term "al" give Alpha and Beta. Because the result
        /// is a new list, its indexes differ from the full list's indexes.
        /// </summary>
        public ObservableCollection<INamed> ContextAwareCollection
        {
            get
            {
                if (!string.IsNullOrEmpty(contextAwareSearchTerm))
                {
                    return new ObservableCollection<INamed>(contextAwareCollection.Where(x =>
                        CultureInfo.CurrentCulture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0 || x.LogicAttributeIsSelected || x.Id == int.MinValue));
                }

                return contextAwareCollection;
            }
            set
            {
                contextAwareCollection = value;
            }
        }
        /// <summary>
        /// Switches the pick list to another source. The setter clears the search term, points
        /// contextAwareCollection at the matching list and marks that list's entries from the
        /// current order. Assigning the same value again is used elsewhere to rebuild the pick
        /// list.
        /// </summary>
        public OrdersCollectionContext CollectionContext
        {
            get
            {
                return this.collectionContext;
            }
            set
            {
                SetProperty(ref this.collectionContext, value, nameof(CollectionContext));
                // This goes through the ContextAwareSearchTerm setter, which raises a refresh only
                // when the previous term was not already empty.
                ContextAwareSearchTerm = string.Empty;

                // Removes the select-all row that an earlier Workers context inserted into the
                // shared Recipients collection, so that row never appears twice or in other
                // contexts.
                if (Recipients != null && Recipients.Count > 0 && Recipients[0].Id == int.MinValue)
                {
                    Recipients.RemoveAt(0);
                }

                switch (collectionContext)
                {
                    case OrdersCollectionContext.OrderTypes:
                        contextAwareCollection = OrderTypes;

                        break;
                    case OrdersCollectionContext.Customers:
                        contextAwareCollection = Customers;

                        break;
                    case OrdersCollectionContext.Departments:
                        contextAwareCollection = Departments;
                        PrepareDepartments();

                        break;
                    case OrdersCollectionContext.Recipients:
                        contextAwareCollection = Recipients;
                        PrepareRecipients();
                        break;

                    case OrdersCollectionContext.Workers:
                        contextAwareCollection = Recipients;
                        // The Int32.MinValue row is inserted into the Recipients collection
                        // itself, which is filteredRecipients while departments are chosen.
                        // PrepareWorkers leaves this row unmarked, and SelectAllWorkers changes
                        // its label.
                        contextAwareCollection.Insert(0, new UserPermission { Id = Int32.MinValue, Name = StringService.All });
                        PrepareWorkers();
                        break;

                    case OrdersCollectionContext.Permissions:

                        contextAwareCollection = Permissions;
                        PreparePermissions();

                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Context aware search term.
        /// </summary>
        /// <value>The Context aware search term.</value>
        public string ContextAwareSearchTerm
        {
            get
            {
                return this.contextAwareSearchTerm;
            }
            set
            {
                // Compares against the last applied term, ignoring case, so a term that differs
                // from the last one only in case raises no refresh. Afterwards the
                // ContextAwareCollection notification makes the view read the filtered list again.
                if (string.Compare(this.lastContextAwareSearchTerm, value, true) != 0)  // Changed?
                {
                    SetProperty(ref this.contextAwareSearchTerm, value, nameof(ContextAwareSearchTerm));
                    OnPropertyChanged(nameof(ContextAwareCollection));
                    this.lastContextAwareSearchTerm = contextAwareSearchTerm;
                }
            }
        }



        /// <summary>
        /// The index points into the visible, possibly filtered, ContextAwareCollection. The setter
        /// finds the same entry in the full list for the context and then either assigns it to the
        /// order or toggles its mark. Negative values are ignored, and an index beyond the visible
        /// list throws.
        /// </summary>
        public int ContextAwareSelectedIndex
        {
            get
            {
                return this.contextAwareSelectedIndex;
            }
            set
            {
                if (value < 0)
                {
                    return;
                }
                SetProperty(ref this.contextAwareSelectedIndex, value, nameof(ContextAwareSelectedIndex));

                ObservableCollection<INamed> tmp = null;
                int found = -1;
                INamed contextItem = ContextAwareCollection[contextAwareSelectedIndex];
                switch (this.collectionContext)
                {
                    case OrdersCollectionContext.Customers:

                        tmp = this.Customers;
                        break;
                    case OrdersCollectionContext.OrderTypes:
                        tmp = this.OrderTypes;
                        break;
                    case OrdersCollectionContext.Departments:
                        tmp = this.Departments;
                        break;
                    case OrdersCollectionContext.Recipients:
                        tmp = this.Recipients;
                        break;
                    case OrdersCollectionContext.Workers:
                        tmp = this.Recipients;
                        break;

                    case OrdersCollectionContext.Permissions:
                        tmp = this.Permissions;
                        break;

                    default:
                        break;
                }

                if (tmp != null)
                {
                    INamed selectedDetectItem = null;
                    switch (this.collectionContext)
                    {
                        case OrdersCollectionContext.None:
                            selectedDetectItem = null;
                            break;

                        case OrdersCollectionContext.Recipients:
                        case OrdersCollectionContext.Workers:
                        case OrdersCollectionContext.Permissions:
                            // Permission-based lists are matched by AlternativeId with a
                            // case-insensitive comparison. The filtered view is a new list, so the
                            // tapped entry has to be found again in the source list.
                            selectedDetectItem = tmp.FirstOrDefault(x => { return string.Equals(x.AlternativeId, contextItem.AlternativeId, StringComparison.OrdinalIgnoreCase); });
                            break;

                        default:
                            // The other lists are matched by Id. For example, a tap at visible
                            // index 0 of a filtered customer list finds that customer's position
                            // in Customers.
                            selectedDetectItem = tmp.FirstOrDefault(x => { return x.Id == contextItem.Id; });
                            break;

                    }

                    if (selectedDetectItem != null)
                    {

                        found = tmp.IndexOf(selectedDetectItem);

                    }
                }

                if (found > -1)
                {
                    INamed tmpItem = null;

                    switch (collectionContext)
                    {

                        case OrdersCollectionContext.Customers:
                            // Customers and order types are single picks that go straight into the
                            // order. A customer entry with Id -1 clears the order's customer
                            // instead of setting it.
                            tmpItem = customers[found];
                            currentItem.Customer = tmpItem.Id == -1 ? null : tmpItem as Customer;
                            break;
                        case OrdersCollectionContext.OrderTypes:
                            tmpItem = OrderTypes[found];
                            CurrentItem.OrderType = tmpItem as OrderType;
                            break;
                        case OrdersCollectionContext.Departments:
                            tmpItem = Departments[found];
                            // Departments, recipients and permissions are multiple picks. A tap
                            // only flips the entry's mark, and nothing reaches the order until
                            // CommitMultiContextAwareCollection runs.
                            tmpItem.LogicAttributeIsSelected = !tmpItem.LogicAttributeIsSelected;
                            break;

                        case OrdersCollectionContext.Recipients:

                            tmpItem = Recipients[found];

                            tmpItem.LogicAttributeIsSelected = !tmpItem.LogicAttributeIsSelected;

                            break;

                        case OrdersCollectionContext.Workers:

                            tmpItem = Recipients[found];

                            // Tapping the Int32.MinValue row selects or clears all workers at
                            // once, instead of toggling that row.
                            if (tmpItem.Id == Int32.MinValue)
                            {
                                SelectAllWorkers();
                                break;
                            }

                            // Entries already in the order's Workers, as Contains finds them,
                            // cannot be toggled here, so workers already on the order cannot be
                            // unmarked.
                            if (currentItem.Workers.Contains(tmpItem))
                                break;

                            tmpItem.LogicAttributeIsSelected = !tmpItem.LogicAttributeIsSelected;
                            break;

                        case OrdersCollectionContext.Permissions:

                            tmpItem = Permissions[found];
                            tmpItem.LogicAttributeIsSelected = !tmpItem.LogicAttributeIsSelected;

                            break;


                    }
                }
            }
        }


        /// <summary>
        /// Writes the marked entries of the current multiple-pick context into the order. Customers
        /// and order types need no commit because ContextAwareSelectedIndex assigns them at once.
        /// </summary>
        public void CommitMultiContextAwareCollection()
        {
            switch (collectionContext)
            {
                case OrdersCollectionContext.Departments:
                    this.CommitDepartments();

                    break;
                case OrdersCollectionContext.Recipients:
                    this.CommitRecipients();
                    break;

                case OrdersCollectionContext.Workers:
                    this.CommitWorkers();
                    break;

                case OrdersCollectionContext.Permissions:
                    this.CommitPermissions();

                    break;

                default:
                    break;


            }

        }

        /// <summary>
        /// Discards unsaved marks. Each case calls the order's Restore method and then the matching
        /// Prepare method, so the marks match the restored order again.
        /// </summary>
        public void ContextAwareCollectionReset()
        {
            switch (collectionContext)
            {
                case OrdersCollectionContext.Departments:
                    currentItem.RestoreDepartments();
                    PrepareDepartments();
                    break;
                case OrdersCollectionContext.Recipients:
                    currentItem.RestoreRecipients();
                    PrepareRecipients();
                    break;

                case OrdersCollectionContext.Workers:
                    currentItem.RestoreRecipients();
                    PrepareWorkers();
                    break;

                case OrdersCollectionContext.Permissions:
                    currentItem.RestorePermissions();
                    PreparePermissions();
                    break;

                default:
                    break;


            }


        }

        /// <summary>
        /// Replaces the order's recipients with the entries marked in Recipients. While departments
        /// are chosen, that is the department-filtered list. The baseline is taken right after the
        /// copy and before the tracking call.
        /// </summary>
        private void CommitRecipients()
        {


            this.currentItem.Recipients.Clear();

            // items is a deferred query, so Count and each ElementAt run the filter over
            // Recipients again. Recipients is not changed inside the loop, so every pass sees the
            // same matches.
            var items = this.Recipients.Where(item => item.LogicAttributeIsSelected);
            int count = items.Count();
            for (int i = 0; i < count; i++)
            {
                // The as-cast assumes each marked entry is a UserPermission.
                this.currentItem.Recipients.Add(items.ElementAt(i) as UserPermission);
            }

            // -- baseLine
            currentItem.BackupRecipients();


            // -- track
            bool unchanged = this.currentItem.EqualsRecipients();
            this.currentItem.TrackRecipients(ref unchanged);


            // Clears the search term so the next context starts with its full list.
            ContextAwareSearchTerm = string.Empty;
        }

        /// <summary>
        /// Follows the same copy, backup and tracking pattern as CommitRecipients, for the order's
        /// permissions taken from the Permissions list.
        /// </summary>
        private void CommitPermissions()
        {


            this.currentItem.Permissions.Clear();

            var items = this.Permissions.Where(item => item.LogicAttributeIsSelected);
            int count = items.Count();
            for (int i = 0; i < count; i++)
            {
                this.currentItem.Permissions.Add(items.ElementAt(i) as UserPermission);
            }

            // -- baseLine
            currentItem.BackupPermissions();


            // -- track
            bool unchanged = this.currentItem.EqualsRecipients();
            this.currentItem.TrackPermissions(ref unchanged);


            ContextAwareSearchTerm = string.Empty;
        }

        private void CommitWorkers()
        {

            this.currentItem.Workers.Clear();

            // The select-all row is excluded by its Int32.MinValue Id, so only real users become
            // workers even when that row is marked.
            var items = this.Recipients.Where(item => { return item.Id != Int32.MinValue && item.LogicAttributeIsSelected; });
            int count = items.Count();
            for (int i = 0; i < count; i++)
            {
                this.currentItem.Workers.Add(items.ElementAt(i) as UserPermission);
            }

            // -- baseLine
            currentItem.BackupWorkers();


            // -- track
            bool unchanged = this.currentItem.EqualsWorkers();
            this.currentItem.TrackWorkers(ref unchanged);


            ContextAwareSearchTerm = string.Empty;
        }


        /// <summary>
        /// Copies the marked departments into the order. When the choice has changed, it removes
        /// recipients outside those departments and narrows the recipient list to users in them.
        /// With no department marked, the department filter is emptied so Recipients shows everyone
        /// again, and the method returns before any recipient is removed.
        /// </summary>
        private void CommitDepartments()
        {
            var items = this.Departments.Where(item => item.LogicAttributeIsSelected);
            int count = items.Count();
            currentItem.Departments.Clear();
            if (count == 0)
            {
                this.departmentsFilter.Clear();
                currentItem.BackupDepartments();
                return;
            }
            // The chosen ids are collected as int? so that they can be compared with the
            // recipients' nullable DepartmentId values.
            List<int?> ids = new List<int?>();
            for (int i = 0; i < count; i++)
            {
                var item = items.ElementAt(i);
                this.currentItem.Departments.Add(item as Department);
                ids.Add(item.Id);
            }

            // Recipients are removed only when the department choice differs from the order's
            // local baseline. Committing the same choice again leaves the recipients untouched.
            if (!currentItem.EqualsDepartmentsLocal())
            {
                if (currentItem.Recipients.Count > 0)
                {
                    int removedCount = 0;
                    for (int i = 0; i < currentItem.Recipients.Count; i++)
                    {
                        var item = currentItem.Recipients[i];
                        if (item.DepartmentId.HasValue)
                        {
                            if (ids.Contains(item.DepartmentId.Value))
                            {
                                continue;
                            }
                        }

                        // Recipients with no department, or with a department outside the choice,
                        // are removed. For example, a choice of {4, 9} with recipients in 4, in no
                        // department and in 7 keeps only the recipient in 4.
                        currentItem.Recipients.RemoveAt(i);
                        removedCount++;
                        // Steps back after RemoveAt, so the entry that moved into this position is
                        // checked next.
                        i--;
                    }
                    if (removedCount > 0)
                    {
                        currentItem.BackupRecipients();
                    }
                }

                currentItem.BackupDepartments();

                departmentsFilter.Clear();
                for (int i = 0; i < currentItem.Departments.Count; i++)
                {

                    departmentsFilter.Add(currentItem.Departments[i].Id);
                }

                // Rebuilds filteredRecipients from the new departmentsFilter, so Recipients now
                // returns only users in the chosen departments.
                FilterRecipients();

                // When exactly one user is left, it is picked for the order automatically. The
                // context switch marks that user from the order, index 0 toggles that sole entry,
                // and CommitRecipients writes the result into the order.
                if (Recipients.Count == 1)
                {
                    var prevContext = collectionContext;

                    this.CollectionContext = OrdersCollectionContext.Recipients;
                    this.ContextAwareSelectedIndex = 0;
                    this.CommitRecipients();

                    // Restores the field without the setter, so the search term is not cleared
                    // again and no Prepare method runs for the earlier context.
                    collectionContext = prevContext;
                }
            }

            ContextAwareSearchTerm = string.Empty;
        }

        private void FilterRecipients()
        {

            // Reads cache.Permissions directly, so the Role filter that Permissions applies does
            // not apply here. Entries that are not UserPermission, or that have no department,
            // never pass.
            var filteredDepartments = cache.Permissions.Where(x =>
            {
                if (x is UserPermission)
                {
                    if ((x as UserPermission).DepartmentId != null)
                        return departmentsFilter.Contains((x as UserPermission).DepartmentId.Value);
                }
                return false;

            });

            int modifedEntriesCount = filteredDepartments.Count();

            // If no permission matches the filter, filteredRecipients becomes empty, so no
            // recipient of an earlier filter stays.
            this.filteredRecipients.Clear();
            if (modifedEntriesCount > 0)
            {

                for (int i = 0; i < modifedEntriesCount; i++)
                {
                    this.filteredRecipients.Add(filteredDepartments.ElementAt(i));
                }
            }


        }



        /// <summary>
        /// Marks each department that the current order already holds, matched by Id, and unmarks
        /// all the others.
        /// </summary>
        private void PrepareDepartments()
        {
            for (int i = 0; i < this.Departments.Count; i++)
            {
                int id = this.Departments[i].Id;

                if (this.currentItem.Departments.FirstOrDefault(x => { return x.Id == id; }) != null)
                {
                    this.Departments[i].LogicAttributeIsSelected = true;
                }
                else
                {
                    this.Departments[i].LogicAttributeIsSelected = false;
                }
            }
        }

        /// <summary>
        /// Marks each recipient that the current order already holds and unmarks the rest. The
        /// select-all row is always left unmarked.
        /// </summary>
        private void PrepareRecipients()
        {
            for (int i = 0; i < this.Recipients.Count; i++)
            {
                // Removes null entries and steps back the index, so the entry that moved into
                // this place is read next.
                if (this.Recipients[i] == null)
                {
                    this.Recipients.RemoveAt(i);
                    i--;
                    continue;

                }

                if (this.Recipients[i].Id == Int32.MinValue)
                {
                    this.Recipients[i].LogicAttributeIsSelected = false;
                    continue;
                }


                string id = this.Recipients[i].AlternativeId;
                if (this.Recipients[i] is UserPermission)
                {
                    // Matches by AlternativeId with ==, which is case-sensitive, unlike the
                    // case-insensitive match in ContextAwareSelectedIndex.
                    if (this.currentItem.Recipients.FirstOrDefault(x => { return x.AlternativeId == id; }) != null)
                    {
                        this.Recipients[i].LogicAttributeIsSelected = true;
                    }
                    else
                    {
                        this.Recipients[i].LogicAttributeIsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Marks entries from the order's Workers instead of its Recipients. The select-all row is
        /// always left unmarked, so SelectAllWorkers starts from the select state.
        /// </summary>
        private void PrepareWorkers()
        {
            for (int i = 0; i < this.Recipients.Count; i++)
            {

                if (this.Recipients[i].Id == Int32.MinValue)
                {
                    this.Recipients[i].LogicAttributeIsSelected = false;
                    continue;
                }


                string id = this.Recipients[i].AlternativeId;
                // Every non-sentinel entry must be a UserPermission; a user with no department
                // reads as null.
                int? depId = (this.Recipients[i] as UserPermission).DepartmentId;
                if (this.currentItem.Workers.FirstOrDefault(x => { return x.AlternativeId == id; }) != null)
                {
                    this.Recipients[i].LogicAttributeIsSelected = true;

                }
                else
                {

                    this.Recipients[i].LogicAttributeIsSelected = false;
                }
            }
        }

        /// <summary>
        /// Selects or clears every row of the workers pick list with one action. It works only in
        /// the Workers context while an existing order is being edited.
        /// </summary>
        public void SelectAllWorkers()
        {
            if (this.collectionContext != OrdersCollectionContext.Workers)
                return;

            if (this.orderMode != OrderEditMode.EditMyOrder)
                return;

            // The new state is the opposite of the select-all row's current mark. This relies on
            // the row being at index 0, where the CollectionContext setter inserts it.
            bool newSelectedStatus = !ContextAwareCollection[0].LogicAttributeIsSelected;

            for (int i = 0; i < ContextAwareCollection.Count; i++)
            {
                // Selecting marks every row. Clearing leaves workers already on the order marked,
                // in line with the rule that they cannot be unmarked one by one. With a search
                // term, only rows in the filtered view change.
                if (!this.currentItem.Workers.Contains(ContextAwareCollection[i]) || newSelectedStatus)
                {
                    ContextAwareCollection[i].LogicAttributeIsSelected = newSelectedStatus;
                }
            }

            newSelectedStatus = !newSelectedStatus;
            // After selecting all, the row reads StringService.None, so the next tap clears. After
            // clearing, it reads StringService.All. For example, an unmarked row leads to all rows
            // marked and the label None.
            ContextAwareCollection[0].Name = newSelectedStatus ? StringService.All : StringService.None;
        }

        private void PreparePermissions()
        {
            for (int i = 0; i < this.Permissions.Count; i++)
            {
                if (this.currentItem.Permissions.FirstOrDefault(x => { return x.AlternativeId == this.Permissions[i].AlternativeId; }) != null)
                {
                    this.Permissions[i].LogicAttributeIsSelected = true;
                }
                else
                {
                    this.Permissions[i].LogicAttributeIsSelected = false;
                }
            }
        }




        /// <summary>
        /// Set when a page of goods comes back shorter than requested, meaning no further page
        /// exists. A forced reload in GetOrderGoodsAsync clears it.
        /// </summary>
        public bool OrderGoodsOverwiewBottomReached { get; private set; }

        /// <summary>
        /// Uses a double-checked lock on syncRoot to create the single instance. Every read also
        /// sets Settings.Instance.TopListener to this view model, even when the instance already
        /// existed.
        /// </summary>
        public static OrdersViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new OrdersViewModel();
                        }
                    }
                }

                Settings.Instance.TopListener = instance;

                return instance;
            }
        }

        /// <summary>
        /// The work-hour rows of the current order. GetOrderHoursAsync fills it, and switching or
        /// re-saving workers empties it.
        /// </summary>
        public ObservableCollection<WorkhourItemCompact> OrderHoursCollection
        {
            get
            {
                return this.orderHoursCollection;
            }
            private set
            {
                SetProperty(ref this.orderHoursCollection, value, nameof(OrderHoursCollection));
            }
        }

        /// <summary>
        /// The goods consumptions of the current order, loaded page by page through
        /// GetOrderGoodsAsync.
        /// </summary>
        public ObservableCollection<GoodsConsumption> OrderGoodsCollection
        {
            get
            {
                return this.orderGoodsCollection;
            }
            private set
            {
                SetProperty(ref this.orderGoodsCollection, value, nameof(OrderGoodsCollection));
            }
        }

        private OrdersViewModel()
        {
            // Reset creates every collection, so the getters and fetch methods can clear them
            // without null checks.
            Reset();
        }


        // -- Init


        public async Task<BaseResult> GetInitializeAsync()
        {
            // Loading is cleared once every fetch has finished, as a fetch that finds its list
            // loaded returns without clearing it.
            Loading = true;
            // The order lists are always emptied here. The AvailableOrders and MyOrders getters
            // then copy the cache again, and the two fetches go to the server only when the cache
            // has no orders. Customers, departments, permissions and order types are fetched only
            // when still missing.
            List<Task<BaseResult>> tasks = new List<Task<BaseResult>>();
            if (availableOrders == null)
            {
                availableOrders = new ObservableCollection<Order>();
            }
            else
            {
                availableOrders.Clear();
            }

            tasks.Add(this.GetAvailableOrdersAsync());

            if (myOrders == null)
            {
                myOrders = new ObservableCollection<Order>();
            }
            else
            {
                myOrders.Clear();
            }

            tasks.Add(this.GetMyOrdersAsync());

            if (cache.Customers.Count == 0)
            {
                tasks.Add(this.GetCustomersAsync());
            }


            if (cache.Departments.Count == 0)
            {
                tasks.Add(this.GetDepartmentsAsync());
            }

            if (cache.Permissions.Count == 0)
            {
                tasks.Add(this.GetPermissionsAsync());
            }

            if (this.OrderTypes == null || this.OrderTypes.Count == 0)
            {
                tasks.Add(this.GetOrderTypesAsync());
            }

            // The fetches run concurrently. The first non-OK result in the order the tasks were
            // added is returned. For example, if both customers and departments fail, the
            // customers result is returned.
            var results = await Task.WhenAll(tasks);
            Loading = false;

            foreach (var item in results)
            {
                if (item.StatusCode != HttpStatusCode.OK)
                {
                    return item;
                }
            }

            return new BaseResult { StatusCode = HttpStatusCode.OK };
        }

        /// <summary>
        /// Reads AvailableOrders, which may recopy the cache, and fetches only when that list is
        /// empty or force is set. On success the local list is cleared, and the notification below
        /// makes bound views read the getter, which recopies the refreshed cache. The notification
        /// is raised even when the fetch fails.
        /// </summary>
        public async Task<BaseResult> GetAvailableOrdersAsync(bool force = false)
        {
            OrderResult result = new OrderResult();

            if (AvailableOrders != null && AvailableOrders.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                result = await cache.GetOrdersAsync();

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // -- Flush the old state
                    availableOrders.Clear();
                }

                OnPropertyChanged(nameof(AvailableOrders));
                Loading = false;
            }

            return result;
        }

        /// <summary>
        /// Works like GetAvailableOrdersAsync, but for the user's own orders and the cache's
        /// MyOrders.
        /// </summary>
        public async Task<BaseResult> GetMyOrdersAsync(bool force = false)
        {
            OrderResult result = new OrderResult();

            if (MyOrders != null && MyOrders.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                result = await cache.GetMyOrdersAsync();

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // -- Flush the old state
                    myOrders.Clear();
                }
                OnPropertyChanged(nameof(MyOrders));
                Loading = false;



            }

            return result;
        }

        /// <summary>
        /// Forces both order lists to refetch concurrently. A failure in the available list is
        /// reported before a failure in the user's list.
        /// </summary>
        public async Task<BaseResult> ReloadOrders()
        {
            var tasks = new List<Task<BaseResult>> { this.GetAvailableOrdersAsync(true), this.GetMyOrdersAsync(true) };
            var results = await Task.WhenAll(tasks);

            foreach (var item in results)
            {
                if (item.StatusCode != HttpStatusCode.OK)
                {
                    return item;
                }
            }

            return new BaseResult { StatusCode = HttpStatusCode.OK };
        }

        /// <summary>
        /// Refetches order types when they are missing or force is set. Whether or not a fetch ran,
        /// an open order-type pick list is switched to None and back, so the setter points it at
        /// the freshly rebuilt OrderTypes collection.
        /// </summary>
        public async Task<BaseResult> GetOrderTypesAsync(bool force = false)
        {
            OrderTypeResult result = new OrderTypeResult();

            if (OrderTypes != null && OrderTypes.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                result = await cache.GetOrderTypesAsync();

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // -- Flush the old state
                    orderTypes.Clear();
                    OnPropertyChanged(nameof(OrderTypes));
                }
                Loading = false;
            }
            if (this.collectionContext == OrdersCollectionContext.OrderTypes)
            {
                var prevContext = collectionContext;
                CollectionContext = OrdersCollectionContext.None;
                this.CollectionContext = prevContext;
            }
            return result;
        }

        /// <summary>
        /// Forces a refetch of the source behind the current pick list and then rebuilds the list.
        /// Department and permission contexts reset departmentsFiltered, so the department filter
        /// runs again on the new data. With no context, the result is NotModified and nothing is
        /// fetched.
        /// </summary>
        public async Task<BaseResult> RefreshContextAwareCollectionAsync()
        {
            Task<BaseResult> task = null;
            switch (this.collectionContext)
            {

                case OrdersCollectionContext.OrderTypes:
                    task = this.GetOrderTypesAsync(true);
                    break;
                case OrdersCollectionContext.Customers:
                    task = this.GetCustomersAsync(true);
                    break;
                case OrdersCollectionContext.Departments:
                    departmentsFiltered = false;
                    task = GetDepartmentsAsync(true);
                    break;
                case OrdersCollectionContext.Permissions:
                case OrdersCollectionContext.Recipients:
                case OrdersCollectionContext.Workers:
                    departmentsFiltered = false;
                    task = GetPermissionsAsync(true);
                    break;
                default:
                    task = Task.FromResult<BaseResult>(new BaseResult { StatusCode = HttpStatusCode.NotModified });
                    break;
            }

            var result = await task;

            // -- This looks stupid, but 
            string cs = this.ContextAwareSearchTerm;

            // -- No. This is forcing update
            this.CollectionContext = this.collectionContext;

            // Assigning the context cleared the term, so putting it back goes through the setter
            // as a change and filters the view again. For example, "ab" becomes "" and then "ab"
            // again, which raises a refresh.
            ContextAwareSearchTerm = cs;

            return result;
        }

        /// <summary>
        /// On success both permissions and recipients are cleared, because all three
        /// permission-based getters share one sync stamp. departmentsFiltered is also reset, so the
        /// next reads rebuild and filter again.
        /// </summary>
        public async Task<BaseResult> GetPermissionsAsync(bool force = false)
        {
            UserPermissionsResult result = new UserPermissionsResult();

            if (Permissions != null && Permissions.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                result = await cache.GetUserPermissionsAsync();

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // -- Flush the old state
                    permissions.Clear();
                    recipients.Clear();
                    departmentsFiltered = false;
                    OnPropertyChanged(nameof(Recipients));
                    OnPropertyChanged(nameof(Permissions));
                }

                Loading = false;
            }


            return result;
        }

        /// <summary>
        /// Narrows departments to those in which at least one user from the full recipient list
        /// works. For example, users in departments 4, 4, none and 9 keep departments 4 and 9. The
        /// field gets a new collection instance, and departmentsFiltered records that the filter
        /// ran.
        /// </summary>
        private void FilterDepartments()
        {
            List<int> depDict = new List<int>();

            var r = AllRecipients;

            // Does nothing when there are no users, no departments, or only the Id 1 entry that
            // the Departments getter inserts. departmentsFiltered then stays as it was.
            if (r.Count == 0 || departments.Count == 0 || (departments.Count == 1 && departments[0].Id == 1))
            {
                return;
            }

            for (int i = 0; i < r.Count; i++)
            {
                // Int32.MinValue marks "no department" here. Entries that are not UserPermission
                // and users without a department are therefore left out.
                int departmentId = Int32.MinValue;
                var perm = r[i] as UserPermission;

                if (perm != null)
                {
                    if (perm.DepartmentId != null)
                        departmentId = perm.DepartmentId.Value;
                }

                if (departmentId != Int32.MinValue)
                {
                    if (!depDict.Contains(departmentId))
                    {
                        depDict.Add(departmentId);
                    }
                }
            }

            departments = new ObservableCollection<INamed>(departments.Where(x =>
            {
                return depDict.Contains(x.Id);
            }));

            departmentsFiltered = true;
        }

        /// <summary>
        /// Refetches customers when the active-customer list is empty or force is set. On success
        /// it clears the local copy, so the next read of Customers rebuilds it from the cache.
        /// </summary>
        public async Task<BaseResult> GetCustomersAsync(bool force = false)
        {
            CustomersResult result = new CustomersResult();

            if (Customers != null && Customers.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                result = await cache.GetCustomersAsync();

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // -- Flush the old state
                    customers.Clear();
                    OnPropertyChanged(nameof(Customers));
                }

                Loading = false;
            }


            return result;
        }

        /// <summary>
        /// Starts editing a blank customer through SetCurrentCustomerAsync, which also gives the
        /// customer its backup.
        /// </summary>
        public async Task<BaseResult> CreateNewCustomerAsync()
        {
            var result = new BaseResult { StatusCode = HttpStatusCode.OK };


            var tmp = new CustomerEx();

            return await SetCurrentCustomerAsync(tmp);
        }

        /// <summary>
        /// Nothing in this method is awaited, so it completes synchronously and always reports OK.
        /// </summary>
        public async Task<CustomerResult> SetCurrentCustomerAsync(CustomerEx item)
        {

            var result = new CustomerResult { StatusCode = HttpStatusCode.OK };

            // The given customer replaces the current one, and a new backup is taken of it.
            currentCustomer = item;


            // The clone becomes the customer's baseline. CancelCurrentCustomer compares against it
            // and can return to it.
            var backup = (CustomerEx)currentCustomer.Clone();

            currentCustomer.SetBackup(ref backup);

            return result;
        }

        /// <summary>
        /// Validates the current customer before sending it. An invalid customer returns
        /// ExpectationFailed, with the validation code in Result. After a successful save, the
        /// customers are refetched and the saved customer is put on the current order.
        /// </summary>
        public async Task<SaveCustomerResult> SaveCurrentCustomerAsync()
        {
            SaveCustomerResult result = new SaveCustomerResult();

            int id = -1;

            Loading = true;

            ValidationResult validationResult = null;
            // The rules fill validationResult through the ref argument. The code reads Valid from
            // it next and relies on it being set.
            RegistrationRules.Instance.Validate(ref validationResult, ref currentCustomer);


            if (!validationResult.Valid)
            {
                result.StatusCode = HttpStatusCode.ExpectationFailed;
                result.Title = StringService.Error;
                result.Error = validationResult.Error;
                result.Result = validationResult.Code;
                Loading = false;
                return result;
            }

            result = await dManager.SaveCustomerAsync(currentCustomer);

            // Reads result.Customer before checking the status; a failed save returns no Customer
            // and keeps the id at -1.
            id = result.Customer?.Id ?? id;
            if (result.StatusCode == HttpStatusCode.OK)
            {
                var customerResult = await cache.GetCustomersAsync();
                if (customerResult.StatusCode == HttpStatusCode.OK)
                {
                    customers.Clear();
                    // Clearing customers and reselecting the Customers context rebuilds the list
                    // from the refreshed cache and points the pick list at it.
                    CollectionContext = OrdersCollectionContext.Customers;

                    // Looks up the saved customer by its returned Id among active customers. If
                    // the save failed to return a customer, or the customer is inactive, the
                    // order's customer becomes null.
                    currentItem.Customer = this.Customers.FirstOrDefault(x => { return x.Id == id; }) as Customer;


                }
            }

            Loading = false;
            return result;
        }

        /// <summary>
        /// Without force, unsaved changes return MultipleChoices, so the caller can ask before
        /// discarding them. With force, preserveRegistration decides the outcome: an existing
        /// customer is reset to its backup, a new one is replaced by a blank customer, and without
        /// the flag the current customer is cleared.
        /// </summary>
        public async Task<BaseResult> CancelCurrentCustomer(bool force = false, bool preserveRegistration = false)
        {
            BaseResult result = new BaseResult { StatusCode = HttpStatusCode.OK };

            if (currentItem == null)
            {
                return result;
            }
            // -- Check the state of a current item 
            if (!force)
            {
                // Calls Equals with no arguments, which this code uses as the check that the
                // customer still matches its backup.
                if (!currentCustomer.Equals())
                {
                    result.StatusCode = HttpStatusCode.MultipleChoices;
                    result.Title = StringService.Warning;
                    result.Error = StringService.RegisterNotSaved;
                    return result;
                }
            }
            // -- Otherwise act accordingly to the flag

            else
            {
                if (preserveRegistration)
                {
                    if (currentCustomer.Id > 0)
                    {
                        await this.SetCurrentCustomerAsync(currentCustomer.Backup);
                    }
                    else
                    {
                        await this.CreateNewCustomerAsync();
                    }
                }
                else
                {
                    currentCustomer = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Refetches departments when they are missing or force is set. On success it clears the
        /// local copy, so the next read of Departments rebuilds and filters it.
        /// </summary>
        public async Task<BaseResult> GetDepartmentsAsync(bool force = false)
        {
            DepartmentsResult result = new DepartmentsResult();

            if (Departments != null && Departments.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                result = await cache.GetDepartmentsAsync();

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // -- Flush the old state
                    departments.Clear();

                    OnPropertyChanged(nameof(Departments));
                }
                Loading = false;
            }
            return result;
        }

        /// <summary>
        /// Unmarks every pick list and then hands a new Order to SetCurrentItemAsync. Its Id is not
        /// above zero, so the create path runs there.
        /// </summary>
        public async Task<BaseResult> CreateNewAsync()
        {
            BaseResult result = new BaseResult();

            Order item = null;
            ClearSelections();
            CreateNew(ref item);

            return await SetCurrentItemAsync(item);
        }

        /// <summary>
        /// Uploads every image of the current order that is not yet on the server and links each
        /// one to all the given order ids. The returned list holds one result per attempted upload.
        /// Images whose bytes cannot be read are skipped and get no result.
        /// </summary>
        private async Task<List<BaseResult>> UploadImagesAsync(int[] ids)
        {
            var result = new ImagesResult { StatusCode = HttpStatusCode.OK };

            var results = new List<BaseResult>();

            for (int i = 0; i < currentItem.Images.Count; i++)
            {
                var imd = currentItem.Images[i];

                if (imd.Status != ImageStatus.Web)
                {
                    var bytes = await MediaService.GetBytesAsync(imd.Url);

                    if (bytes != null)
                    {
                        // Passes the same leading value 3 that SetCurrentItemAsync uses when it
                        // reads an order's images back with GetImages.
                        var image = new ImageDTO(3, null, null, null, null, imd.Latitude, imd.Longitude, imd.Altitude,
                            imd.Accuracy, imd.Url, string.Empty, null, imd.RoadReference, imd.DateTimeStr);
                        result = await dManager.UploadImageAsync(bytes, ids, image);

                        if (result.StatusCode == HttpStatusCode.OK)
                        {
                            // The local file is deleted only while online. Offline, the file stays
                            // on disk even though the image is marked as uploaded.
                            if (!IsOffline)
                            {
                                var fileToDelete = imd.Url;

                                MediaService.DeleteImageFile(fileToDelete);
                            }

                            imd.Status = ImageStatus.Web;
                            // Stores the returned address with the first and last characters
                            // removed when it starts with a quote. For example, "\"img.jpg\""
                            // becomes img.jpg.
                            imd.Url = result.Urls[0].StartsWith("\"") ? result.Urls[0].Substring(1, result.Urls[0].Length - 2) : result.Urls[0];
                        }
                        else
                        {
                            // A failed upload keeps the local file and marks the image Fail, so
                            // RemoveImage can still remove it and a forced cancel deletes its
                            // file.
                            imd.Status = ImageStatus.Fail;
                        }
                        results.Add(result);
                    }
                }


            }

            return results;
        }

        /// <summary>
        /// Unmarks every entry in the department, permission and recipient lists. Reading these
        /// properties can first rebuild them from the cache.
        /// </summary>
        private void ClearSelections()
        {
            for (int i = 0; i < Departments.Count; i++)
            {
                if (Departments[i].LogicAttributeIsSelected)
                {
                    Departments[i].LogicAttributeIsSelected = false;
                }
            }

            for (int i = 0; i < Permissions.Count; i++)
            {
                if (Permissions[i].LogicAttributeIsSelected)
                {
                    Permissions[i].LogicAttributeIsSelected = false;
                }
            }

            for (int i = 0; i < Recipients.Count; i++)
            {
                if (Recipients[i].LogicAttributeIsSelected)
                {
                    Recipients[i].LogicAttributeIsSelected = false;
                }
            }
        }

        /// <summary>
        /// Asks the server for the next order number and writes it into the current order only when
        /// the call succeeds.
        /// </summary>
        public async Task<BaseResult> GetOrderNumberAsync()
        {
            Loading = true;

            OrderNumberResult result = new OrderNumberResult();

            result = await dManager.GetOrderNumberAsync();

            if (result.StatusCode == HttpStatusCode.OK)
            {
                currentItem.Number = result.Number;
            }

            Loading = false;

            return result;
        }

        /// <summary>
        /// Loads the current order's work hours unless they are already loaded and force is not
        /// set, and keeps the order's hour total in step. It throws when no order is current.
        /// </summary>
        public async Task<BaseResult> GetOrderHoursAsync(bool force = false)
        {
            ChartItemsResult result = new ChartItemsResult();
            if (currentItem == null)
            {
                // -- Raise something serious
                throw new Exception("CurrentItem null");
            }

            if (orderHoursCollection != null && orderHoursCollection.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                result = await dManager.GetOrderWorkHoursAsync(currentItem.Id);
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    if (orderHoursCollection == null)
                    {
                        orderHoursCollection = new ObservableCollection<WorkhourItemCompact>();
                    }
                    else
                    {
                        orderHoursCollection.Clear();
                    }

                    var totalSpentTime = TimeSpan.Zero;
                    for (int i = 0; i < result.Items.Count; i++)
                    {
                        orderHoursCollection.Add(result.Items[i]);
                        totalSpentTime = totalSpentTime.Add(result.Items[i].TimeTotal);
                        
                    }
                    // TotalMinutes/60 gives the total in hours. For example, entries of 90 and 45
                    // minutes give 135/60 = 2.25. SumHours is assigned only when the value
                    // differs.
                    if (this.currentItem.SumHours != totalSpentTime.TotalMinutes/60)
                    {
                        this.currentItem.SumHours = totalSpentTime.TotalMinutes/60;
                    }
                    OnPropertyChanged(nameof(OrderHoursCollection));
                }
            }


            return result;
        }

        /// <summary>
        /// Loads goods consumptions page by page. By default the next page starts after the rows
        /// already loaded. force reloads from the start, overrideCount replaces the page size, and
        /// addedCount enlarges the request.
        /// </summary>
        public async Task<BaseResult> GetOrderGoodsAsync(bool force = false, int overrideCount = 0, int addedCount = 0)
        {
            ConsumptionsResult result = new ConsumptionsResult();
            if (currentItem == null)
            {
                // -- Raise something serious
                throw new Exception("CurrentItem null");
            }

            int amount = cache.PageSize;
            int offset = orderGoodsCollection.Count;

            if (force)
            {
                offset = 0;
                // A forced reload asks for at least the number of rows already shown. For example,
                // with a page size of 20 and 45 rows loaded, it requests offset 0 and amount 45,
                // or 47 with addedCount 2.
                amount = orderGoodsCollection.Count > cache.PageSize ? orderGoodsCollection.Count : cache.PageSize;
                OrderGoodsOverwiewBottomReached = false;
            }

            if (overrideCount > 0)
            {
                amount = overrideCount;
            }

            if (addedCount > 0)
            {
                amount += addedCount;
            }

            // Without force and with 45 rows loaded, this requests offset 45 and amount 20.
            result = await dManager.GetOrderGoodsConsumptionsAsync(currentItem.Id, offset, amount);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                if (force)
                {
                    orderGoodsCollection.Clear();
                }

                // The sum starts from the goods already loaded, so a next page adds to it.
                double totalCostSum = orderGoodsCollection.Sum(x => x.TotalCost);
                for (int i = 0; i < result.Items.Count; i++)
                {
                    orderGoodsCollection.Add(result.Items[i]);
                    totalCostSum += result.Items[i].TotalCost;
                }

                // SumGoods is assigned only when the total differs from the value already stored.
                if (currentItem.SumGoods != totalCostSum)
                {
                    currentItem.SumGoods = totalCostSum;
                }

                // A short page marks the end. For example, 12 rows returned for a request of 20
                // sets the flag, so no further page needs to be requested.
                if (result.Items.Count < amount)
                {
                    OrderGoodsOverwiewBottomReached = true;
                }

                OnPropertyChanged(nameof(OrderGoodsCollection));
            }

            return result;
        }

        /// <summary>
        /// Hands back a blank order through the ref parameter.
        /// </summary>
        private void CreateNew(ref Order order)
        {
            order = new Order();
        }

        /// <summary>
        /// In Create mode, the order is validated before it is sent, and an invalid order returns
        /// NotAcceptable with the validation code in Id. In edit mode, the order is sent without
        /// that check. In both modes, images not yet uploaded are sent after a successful save.
        /// </summary>
        public async Task<SaveOrderResult> SaveCurrentItemAsync()
        {
            SaveOrderResult result = new SaveOrderResult();
            if (orderMode == OrderEditMode.Create)
            {
                ValidationResult validationResult = null;
                RegistrationRules.Instance.Validate(ref validationResult, ref currentItem);

                if (validationResult.Valid)
                {
                    result = await dManager.SaveOrderAsync(currentItem);
                    if (result.StatusCode == HttpStatusCode.OK)
                    {
                        int length = result.Items.Count;
                        if (length > 0 && currentItem.Images.Count > 0)
                        {

                            // Creating an order can return several orders, for example one per
                            // recipient; the images are uploaded once, linked to each of them.
                            var results = await UploadImagesAsync(result.Items.Select(x => x.Id).ToArray());
                        }
                        // Both order lists are refetched so that the new orders appear.
                        await this.ReloadOrders();
                        // The forced cancel deletes the local files of images that are still Local
                        // or Fail. With preserveRegistration, the method then either reloads the
                        // order by its Id, when that Id is above zero, or starts a new blank
                        // order.
                        await this.CancelCurrentItemAsync(true, true);
                    }
                }
                else
                {
                    result.Title = StringService.Error;
                    result.Error = validationResult.Error;
                    result.StatusCode = HttpStatusCode.NotAcceptable;
                    result.Id = validationResult.Code;
                }
            }
            else
            {
                result = await dManager.SaveOrderAsync(currentItem);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // Keeps a message from the server if there is one, otherwise uses
                    // StringService.OrderUpdated.
                    result.Message = result.Message ?? StringService.OrderUpdated;
                }


                List<BaseResult> baseResults = new List<BaseResult>();

                if (result.StatusCode == HttpStatusCode.OK && currentItem.Images.Count > 0)
                {

                    // In edit mode, images are linked only to the order being edited.
                    var loadResults = await UploadImagesAsync(new int[] { currentItem.Id });

                    // Any failed upload adds StringService.HoweverErrorsWithImagesOccured to the
                    // message. The save itself still reports OK, and Error carries the same text
                    // as Message.
                    bool hadErrors = loadResults.FirstOrDefault(x => { return x.StatusCode != HttpStatusCode.OK; }) != null;

                    string message = StringService.OrderUpdated;

                    result.StatusCode = HttpStatusCode.OK;
                    if (hadErrors)
                    {
                        message += ", " + StringService.HoweverErrorsWithImagesOccured;
                    }

                    result.Message = message;
                    result.Error = message;
                }
            }

            return result;
        }

        /// <summary>
        /// Without force, an order that differs from its backup returns MultipleChoices so the
        /// caller can confirm. An unchanged order goes on to the same ending as a forced cancel.
        /// With force, the local files of images not yet uploaded are deleted first.
        /// </summary>
        public async Task<BaseResult> CancelCurrentItemAsync(bool force = false, bool preserveRegistration = true)
        {
            BaseResult result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;

            if (currentItem == null)
            {
                return result;
            }
            // -- Check the state of a current item 
            if (!force)
            {
                if (!currentItem.Equals())
                {
                    result.StatusCode = HttpStatusCode.MultipleChoices;
                    result.Title = StringService.Warning;
                    result.Error = StringService.RegisterNotSaved;
                    return result;
                }
            }
            // -- Otherwise act accordingly to the flag
            else
            {
                foreach (var im in currentItem.Images)
                {
                    if (im.Status == ImageStatus.Local || im.Status == ImageStatus.Fail)
                    {
                        MediaService.DeleteImageFile(im.LocalUrl);
                    }
                }
            }

            if (preserveRegistration)
            {
                if (currentItem.Id > 0)
                {
                    // Passing the backup makes SetCurrentItemAsync fetch that order from the
                    // server again by its Id, so the order is reloaded rather than copied field by
                    // field from the clone.
                    await this.SetCurrentItemAsync(backup);
                }
                else
                {
                    // An unsaved order is replaced by a new blank one, which also gets a fresh
                    // order number.
                    await this.CreateNewAsync();
                }
            }
            else
            {
                CurrentItem = null;
            }

            return result;
        }

        /// <summary>
        /// Makes an order current and rebuilds everything that depends on it. An order with an Id
        /// above zero is fetched from the server, together with its images, in EditMyOrder mode.
        /// Any other order is treated as new: it gets a number, Create mode is set, and a single
        /// available recipient or order type is picked automatically. The department filter is
        /// emptied first, so the recipient list starts unfiltered.
        /// </summary>
        public async Task<BaseResult> SetCurrentItemAsync(Order item)
        {

            OrderResult result = new OrderResult();

            departmentsFilter.Clear();
            departmentsFiltered = false;

            if (item == null)
            {
                // A null order throws before anything is fetched, although the department filter
                // has already been emptied above.
                throw new Exception("Invalid argument");
            }

            if (item.Id > 0)
            {
                result = await GetOrderByIdAsync(item.Id);

                // A failed fetch returns right away, so the mode, rules and backups below are left
                // as they were.
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    if (result.Items != null && result.Items.Count > 0)
                    {
                        this.CurrentItem = result.Items[0];
                        RegistrationRules.Instance.ObeyToRules(ref currentItem);

                        if (orderHoursCollection == null)
                        {
                            orderHoursCollection = new ObservableCollection<WorkhourItemCompact>();
                        }
                        else
                        {
                            // -- Flush the old data
                            orderHoursCollection.Clear();
                        }

                        if (orderGoodsCollection == null)
                        {
                            orderGoodsCollection = new ObservableCollection<GoodsConsumption>();
                        }
                        else
                        {
                            // -- Flush the old data
                            orderGoodsCollection.Clear();
                        }

                        // -- Cleanup current
                        ClearSelections();

                        // Images already on the server are added with Web status, so
                        // UploadImagesAsync skips them and RemoveImage leaves them in place.
                        var images = await dManager.GetImages(3, currentItem.Id);
                        if (images.StatusCode == HttpStatusCode.OK)
                        {
                            for (int i = 0; i < images.Urls.Count; i++)
                            {
                                var tmp = images.Urls[i];
                                this.currentItem.Images.Add(new ImageMetaData { Url = tmp, Status = ImageStatus.Web });
                            }
                        }
                    }
                }
                else
                {
                    return result;
                }
                // Sets the field directly, so no OrderMode notification is raised from here.
                this.orderMode = OrderEditMode.EditMyOrder;
            }
            else
            {
                //-- Cleanup current
                this.CurrentItem = item;
                await this.GetOrderNumberAsync();
                this.orderMode = OrderEditMode.Create;

                var prevContext = collectionContext;

                // Choosing the context marks the entries from the new order. Selecting index 0
                // then picks the only recipient or order type, so the user does not have to.
                if (Recipients.Count == 1)
                {
                    this.CollectionContext = OrdersCollectionContext.Recipients;
                    this.ContextAwareSelectedIndex = 0;
                }
                if (OrderTypes.Count == 1)
                {
                    this.CollectionContext = OrdersCollectionContext.OrderTypes;
                    this.ContextAwareSelectedIndex = 0;
                }

                // Restores the field without the setter, so the earlier context's marks are not
                // rebuilt.
                collectionContext = prevContext;

                result.StatusCode = HttpStatusCode.OK;

            }

            RegistrationRules.Instance.ObeyToRules(ref currentItem);

            this.FillDescriptors();

            // The list baselines are taken after the rules are applied and before the whole-order
            // clone. Changes made by the rules therefore count as part of the starting state.
            this.currentItem.BackupDepartments();
            this.currentItem.BackupPermissions();
            this.currentItem.BackupRecipients();

            // The clone becomes the order's baseline for the Equals() check in
            // CancelCurrentItemAsync and the source that CancelCurrentItemAsync reloads from.
            backup = (Order)currentItem.Clone();
            currentItem.SetBackup(ref backup);
            // Change tracking is switched back on only after the baseline exists. BackupImages
            // runs last, so images read from the server are part of the image baseline.
            currentItem.SuppresTrackEvent = false;
            this.currentItem.BackupImages();

            return result;
        }

        /// <summary>
        /// Registers a descriptor for five properties of the current order, plus whatever the
        /// inherited method registers. It requires a current order, because the property type comes
        /// from currentItem.GetType().
        /// </summary>
        protected override void FillDescriptors()
        {
            base.FillDescriptors();

            Type t = currentItem.GetType();
            string pName;


            pName = this.GetPropertyName(() => this.currentItem.CompletedBefore);
            base.GetDescriptor(ref pName, ref t);

            pName = this.GetPropertyName(() => this.currentItem.Number);
            base.GetDescriptor(ref pName, ref t);

            pName = this.GetPropertyName(() => this.currentItem.Name);
            base.GetDescriptor(ref pName, ref t);

            pName = this.GetPropertyName(() => this.currentItem.OrderType);
            base.GetDescriptor(ref pName, ref t);

            pName = this.GetPropertyName(() => this.currentItem.Recipients);
            base.GetDescriptor(ref pName, ref t);
        }

        /// <summary>
        /// On success the order is written straight into the field. The CurrentItem notification is
        /// raised whether or not the fetch succeeded.
        /// </summary>
        public async Task<OrderResult> GetOrderByIdAsync(int id)
        {
            OrderResult result = new OrderResult();

            Loading = true;

            result = await dManager.GetOrderByIdAsync(id);
            if (result.StatusCode == HttpStatusCode.OK && result.Items != null && result.Items.Count > 0)
            {
                currentItem = result.Items[0];
            }

            OnPropertyChanged(nameof(CurrentItem));

            Loading = false;
            return result;
        }

        /// <summary>
        /// Accepts the order on the server and, on success, refetches both order lists so it moves
        /// between them.
        /// </summary>
        public async Task<BaseResult> AcceptOrderAsync(int id)
        {
            Loading = true;
            OrderResult result = new OrderResult();

            result = await dManager.AcceptOrderAsync(id);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                await this.ReloadOrders();
            }


            Loading = false;

            return result;
        }

        /// <summary>
        /// Marks the current order complete on the server, passing its Billable flag. On success,
        /// pending images are uploaded against every returned order id, and the user's orders are
        /// refetched.
        /// </summary>
        public async Task<BaseResult> SetCurrentOrderComplited()
        {
            Loading = true;
            OrderResult result = new OrderResult();

            result = await dManager.SetOrderComplitedByIdAsync(this.currentItem.Id, this.currentItem.Billable);

            if (result.StatusCode == HttpStatusCode.OK)
            {

                int length = result.Items.Count;
                if (length > 0 && currentItem.Images.Count > 0)
                {

                    var results = await UploadImagesAsync(result.Items.Select(x => x.Id).ToArray());
                }

                await this.GetMyOrdersAsync(true);
            }


            Loading = false;
            return result;
        }

        /// <summary>
        /// Sends the AlternativeIds of the current workers. On success, the order's workers are
        /// replaced with the list from the first returned order, and the marks, work hours, goods
        /// and baselines are rebuilt around it.
        /// </summary>
        public async Task<BaseResult> SaveOrderWorkersAsync()
        {
            Loading = true;

            if (this.currentItem == null)
            {
                throw new Exception("Current order is null!");
            }


            if (this.Recipients == null)
            {
                throw new Exception("Current order  resipient is null!");
            }

            OrderResult result = new OrderResult();

            result = await dManager.SaveOrderWorkersByIdAsync(this.currentItem.Id, this.currentItem.Workers.Select(x => { return x.AlternativeId; }).ToArray());

            if (result.StatusCode == HttpStatusCode.OK)
            {
                // The Changed flag is saved here and put back after the new baseline. Saving
                // workers therefore neither clears nor sets the order's pending-change state.
                bool isChanged = CurrentItem.Changed;

                this.CurrentItem.Workers = result.Items[0].Workers;
                RegistrationRules.Instance.ObeyToRules(ref currentItem);

                if (orderHoursCollection == null)
                {
                    orderHoursCollection = new ObservableCollection<WorkhourItemCompact>();
                }
                else
                {
                    // -- Flush the old data
                    orderHoursCollection.Clear();
                }

                if (orderGoodsCollection == null)
                {
                    orderGoodsCollection = new ObservableCollection<GoodsConsumption>();
                }
                else
                {
                    // -- Flush the old data
                    orderGoodsCollection.Clear();
                }

                // -- Cleanup current
                ClearSelections();

                // Unmarking all lists and then marking the workers again makes the workers pick
                // list match the list the server returned.
                PrepareWorkers();

                this.currentItem.BackupDepartments();
                this.currentItem.BackupPermissions();
                this.currentItem.BackupRecipients();

                backup = (Order)currentItem.Clone();
                currentItem.SetBackup(ref backup);

                // Restoring stalled state
                CurrentItem.Changed = isChanged;
            }

            Loading = false;

            return result;
        }

        /// <summary>
        /// Writes the returned number into the current customer whatever the status code is, so the
        /// call needs a current customer.
        /// </summary>
        public async Task<CustomerNumberResult> GetNextCustomerNumber()
        {
            var result = await dManager.GetNextCustomerNumber();
            currentCustomer.CustomerNumber = result.Number;

            return result;
        }

        /// <summary>
        /// Adds a new local image to the end of the current order's list and records the change for
        /// tracking. It throws NullReferenceException when no order is current.
        /// </summary>
        public void AppendImage(ImageMetaData md)
        {
            if (currentItem == null)
            {
                throw new NullReferenceException("CurrentItem has not been set");
            }

            md.Status = ImageStatus.Local;
            currentItem.Images.Insert(currentItem.Images.Count, md);

            var imagesUnchanged = currentItem.EqualsImagesLocal();
            currentItem.Track(ref imagesUnchanged);
        }

        /// <summary>
        /// An index outside the list is ignored. The removed image's file stays on disk, because
        /// this method deletes no file.
        /// </summary>
        public void RemoveImage(int index)
        {
            if (index >= 0 && index < currentItem.Images.Count)
            {
                var image = currentItem.Images[index];
                // Only images that failed (Fail) or were never uploaded (Local) can be removed;
                // uploaded (Web) images stay.
                if (image.Status == ImageStatus.Fail || image.Status == ImageStatus.Local)
                {
                    currentItem.Images.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Without force, any difference between the images and their backup returns
        /// MultipleChoices, so the caller can confirm before the changes are lost. With force, the
        /// backup is restored. When both lists are empty, the method returns OK at once.
        /// </summary>
        public BaseResult ResetImages(bool force = false)
        {
            BaseResult result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;

            if (currentItem.Images.Count == 0 && currentItem.ImagesBackup.Count == 0)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            if (force)
            {
                currentItem.RestoreImagesBackup();
            }
            else
            {
                // The comparison is made in both directions. One image appended since the backup
                // makes this first count 1, and one image removed makes the second count 1.
                int deltaCount = currentItem.Images.Except(currentItem.ImagesBackup, new ImageMetaDataComparer()).Count();
                if (deltaCount > 0)
                {
                    result.StatusCode = HttpStatusCode.MultipleChoices;
                    result.Title = StringService.AlertInformation;
                    result.Error = StringService.UnsavedMachinesChangesWillBeLost;
                    return result;
                }

                // -- Extra measure
                int deltaCount2 = currentItem.ImagesBackup.Except(currentItem.Images, new ImageMetaDataComparer()).Count();
                if (deltaCount2 > 0)
                {
                    result.StatusCode = HttpStatusCode.MultipleChoices;
                    result.Title = StringService.AlertInformation;
                    result.Error = StringService.UnsavedMachinesChangesWillBeLost;
                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// Makes the current image list the new baseline that ResetImages compares against.
        /// </summary>
        public void SaveImages()
        {
            currentItem.BackupImages();
        }

        /// <summary>
        /// Does nothing for this view model.
        /// </summary>
        public override void Refresh()
        {

        }

        /// <summary>
        /// Does nothing for this view model.
        /// </summary>
        public override void ResetIntermidiateViewState()
        {

        }

        /// <summary>
        /// Returns the view model to its empty starting state by running Reset.
        /// </summary>
        public override void Clear()
        {
            Reset();
        }

        /// <summary>
        /// Empties every collection, or creates it on the first run. Existing instances are reused,
        /// so views bound to them keep working. The method then subscribes to three notification
        /// types.
        /// </summary>
        private void Reset()
        {
            // On the first run, this setter reads Recipients before the recipients field exists.
            // That getter creates the collection from the cache and skips the department checks
            // while departments is still null.
            this.CollectionContext = OrdersCollectionContext.None;

            departmentsFiltered = false;

            if (availableOrders == null)
            {
                availableOrders = new ObservableCollection<Order>();
            }
            else
            {
                availableOrders.Clear();
            }

            if (myOrders == null)
            {
                myOrders = new ObservableCollection<Order>();
            }
            else
            {
                myOrders.Clear();
            }

            if (orderTypes == null)
            {
                orderTypes = new ObservableCollection<INamed>();
            }
            else
            {
                orderTypes.Clear();
            }

            // This check repeats the orderTypes step above, so it only clears the same collection
            // again.
            if (orderTypes == null)
            {
                orderTypes = new ObservableCollection<INamed>();
            }
            else
            {
                orderTypes.Clear();
            }

            if (departments == null)
            {
                departments = new ObservableCollection<INamed>();
            }
            else
            {
                departments.Clear();
            }

            if (customers == null)
            {
                customers = new ObservableCollection<INamed>();
            }
            else
            {
                customers.Clear();
            }

            if (permissions == null)
            {
                permissions = new ObservableCollection<INamed>();
            }
            else
            {
                permissions.Clear();
            }

            if (orderGoodsCollection == null)
            {
                orderGoodsCollection = new ObservableCollection<GoodsConsumption>();
            }
            else
            {
                // -- Flush the old data
                orderGoodsCollection.Clear();
            }

            if (orderHoursCollection == null)
            {
                orderHoursCollection = new ObservableCollection<WorkhourItemCompact>();
            }
            else
            {
                // -- Flush the old data
                orderHoursCollection.Clear();
            }

            if (contextAwareCollection == null)
            {
                contextAwareCollection = new ObservableCollection<INamed>();
            }
            else
            {
                contextAwareCollection.Clear();
            }

            if (recipients == null)
            {
                recipients = new ObservableCollection<INamed>();
            }
            else
            {
                recipients.Clear();
            }

            if (departmentsFilter == null)
            {
                departmentsFilter = new List<int>();
            }
            else
            {
                departmentsFilter.Clear();
            }

            if (filteredRecipients == null)
            {
                filteredRecipients = new ObservableCollection<INamed>();
            }
            else
            {
                filteredRecipients.Clear();
            }

            // Registers for time-sheet parameter, goods and time-sheet changes. HandleLocalPush
            // receives them.
            ViewModelBase.Broker.Subscribe(
                this,
                NotificationType.TimeSheetParametersChanged,
                NotificationType.UserCardGoodsChanges,
                NotificationType.UserCardTimesheetChanged);
        }

        /// <summary>
        /// Forwards the notification type to RaisePulseUpdate on the synchronization context. It
        /// copies the type into a local first, because the ref argument needs a variable the lambda
        /// can capture.
        /// </summary>
        protected override void HandleLocalPush(PushNotification message)
        {
            var messageType = message.Type;
            ViewModelBase.SynchronizationContext.Post(o => { RaisePulseUpdate(ref messageType); }, null);

        }

        /// <summary>
        /// Localization notifications are ignored by this view model.
        /// </summary>
        protected override void HandleLocalizationPush(PushNotification message)
        {
        }

        /// <summary>
        /// Remote notifications are ignored by this view model.
        /// </summary>
        protected override void HandleRemotePush(PushNotification message)
        {
        }

        /// <summary>
        /// Assigning the current context to itself runs the setter again, which clears the search
        /// term, repoints the pick list and re-marks its entries. The method then returns the
        /// rebuilt list.
        /// </summary>
        public override IList<INamed> Rebuild(bool isMultiChoice)
        {

            CollectionContext = collectionContext;
            return this.ContextAwareCollection;
        }
    }
}

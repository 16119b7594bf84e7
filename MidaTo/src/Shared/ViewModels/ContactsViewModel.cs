/*
 * Holds one shared contacts view model: the contact list, the department, group and role pick
 * lists, and a filter, and exposes the contacts narrowed by that filter and a name search.
 * GetInitializeAsync loads contacts, departments and groups at once. CollectionContext chooses
 * which pick list is active, and ContextAwareSelectedIndex writes the picked entry back into the
 * filter. ContextAwareCollection may return a search-filtered copy of the active list, so indexes
 * from it are mapped back to the base list by Id. Reset runs on construction and Clear, and
 * HandleLocalPush rebuilds the active list on the synchronization context.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Contacts;
using MidaTo.Shared.Models.Departments;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Contacts;
using MidaTo.Shared.Models.Results.Departments;
using MidaTo.Shared.Models.UserObject;
using MidaTo.Shared.Services;

namespace MidaTo.Shared.ViewModels {
	public class ContactsViewModel : PushListenerViewModel {
		/// <summary>
		/// Cache sync stamp at the last Departments rebuild; if the cache stamp differs, the getter
		/// rebuilds the list.
		/// </summary>
		DateTime syncTimeDepartments;

		ContactsFilter filter;
		List<Contact> contacts;
		Contact currentItem;
		ContactsCollectionContext collectionContext;
		string contextAwareSearchTerm;
		ObservableCollection<INamed> contextAwareCollection;
		ObservableCollection<INamed> departments;
		ObservableCollection<INamed> roles;
		ObservableCollection<INamed> groups;
		int contextAwareSelectedIndex;
		string contactsSearchTerm;

		static ContactsViewModel instance;
		static object syncRoot = new object ();

		#region Public Properties

		public ContactsFilter Filter => filter;


		/// <summary>
		/// Builds a new list on every read: the department, role and group filters must all match,
		/// and then a non-blank search term must appear in Name, culture-aware and ignoring case.
		/// Example: Department Id 3 and term "an" keep only contacts with DepartmentId 3 whose name
		/// contains "an" or "AN".
		/// </summary>
		public List<Contact> Contacts {
			get {
				return contacts.Where (x => {
					if (filter.Department != null)
						if (!(x.DepartmentId == filter.Department.Id))
							return false;

					if (filter.Role.HasValue)
						if (x.Role != filter.Role.Value)
							return false;

					if (filter.Group != null)
						if (!(x.GroupId == filter.Group.Id))
							return false;

					if (!string.IsNullOrWhiteSpace (contactsSearchTerm))
						return CultureInfo.CurrentCulture.CompareInfo.IndexOf (x.Name, contactsSearchTerm, CompareOptions.IgnoreCase) >= 0;

					return true;
				}).ToList ();
			}

			private set { contacts = value; }
		}

		public Contact CurrentItem {
			get { return currentItem; }
			private set { currentItem = value; }
		}

		/// <summary>
		/// Double-checked locking creates the instance once, but every read also sets
		/// Settings.Instance.TopListener, so reading this property has a side effect.
		/// </summary>
		public static ContactsViewModel Instance {
			get {
				if (instance == null) {
					lock (syncRoot) {
						if (instance == null)
							instance = new ContactsViewModel ();
					}
				}
				Settings.Instance.TopListener = instance;
				return instance;
			}
		}
		#endregion

		#region Ctor

		/// <summary>
		/// Reset runs here so the lists and filter are non-null before any getter or load method
		/// uses them.
		/// </summary>
		ContactsViewModel () => Reset ();

		#endregion

		#region Public Methods

		public override void Clear () => Reset ();

		/// <summary>
		/// Resets this instance
		/// </summary>
		void Reset ()
		{
			// Existing collection objects are emptied rather than replaced, so anything holding
			// them still sees the same objects.
			if (contacts == null) {
				contacts = new List<Contact>();
			} else {
				contacts.Clear();
			}
			
			if (departments == null) {
				departments = new ObservableCollection<INamed> ();
			} else {
				departments.Clear ();
			}
			
			if (groups == null) {
				groups = new ObservableCollection<INamed> ();
			} else {
				groups.Clear ();
			}
			
			if (roles == null) {
				roles = new ObservableCollection<INamed> ();
			} else {
				roles.Clear ();
			}

			if (filter == null) {
				filter = new ContactsFilter ();
			} else {
				filter.Reset ();
			}

			ContactsSearchTerm = string.Empty;
			ContextAwareSearchTerm = string.Empty;

			// Registers for SyncFinished notifications each time the state is reset.
			Broker.Subscribe (this, NotificationType.SyncFinished);
		}

		public override void Refresh ()
		{ }

		public override void ResetIntermidiateViewState ()
		{ }

		/// <summary>
		/// isMultiChoice is not used; the active list is rebuilt for the current context and
		/// returned, with any search applied.
		/// </summary>
		public override IList<INamed> Rebuild (bool isMultiChoice)
		{
			RebuildInternal ();
			return ContextAwareCollection;
		}

		public ObservableCollection<INamed> Departments {
			get {
				bool timeSame = syncTimeDepartments == (DateTime)cache.SyncTimeDepartments;
				// Rebuilt when empty or when the cache was synced since the last build.
				if (departments == null || departments.Count == 0 || ! timeSame) {
					departments = new ObservableCollection<INamed> (cache.Departments);
					// The "without department" entry with Id 1 is added only when the cache has
					// departments, so an empty cache leaves the list empty and it is rebuilt on
					// every read.
					if (departments.Count > 0)
						departments.Insert (0, new Department {
							Id = 1,
							Name = StringService.WithoutDepartment
						});
					syncTimeDepartments = (DateTime)cache.SyncTimeDepartments;
				}
				return departments;
			}
			private set { SetProperty (ref departments, value); }
		}

		public ObservableCollection<INamed> Roles {
			get { return roles; }
			private set { SetProperty (ref roles, value); }
		}

		public ObservableCollection<INamed> Groups {
			get { return groups; }
			private set { SetProperty (ref groups, value); }
		}

		public ContactsCollectionContext CollectionContext {
			get { return collectionContext; }
			// Switching context clears the search and selection, points the active list at the
			// matching collection, and selects the entry matching the current filter, using -1
			// when the filter has no value. The index is set on the field, so the filter itself is
			// not rewritten. Example: Group context with filter.Group Id 7 selects the index of
			// group 7, or -1 if absent.
			set {
				collectionContext = value;

				// Reset
				contextAwareSelectedIndex = -1;
				ContextAwareSearchTerm = string.Empty;

				INamed itemToSelect = null;

				switch (collectionContext) {
					case ContactsCollectionContext.Department:
						contextAwareCollection = Departments;
						itemToSelect = Departments.FirstOrDefault (x =>
							x.Id == (filter == null || filter.Department == null ? -1 : filter.Department.Id));
						break;
					case ContactsCollectionContext.Group:
						contextAwareCollection = groups;
						itemToSelect = groups.FirstOrDefault (x =>
							x.Id == (filter == null || filter.Group == null ? -1 : filter.Group.Id));
						break;
					case ContactsCollectionContext.Role:
						contextAwareCollection = roles;
						itemToSelect = roles.FirstOrDefault (x =>
							x.Id == (filter != null && filter.Role.HasValue ? filter.Role.Value : -1));
						break;
				}

				GC.Collect (1, GCCollectionMode.Optimized);

				if (contextAwareCollection == null || itemToSelect == null) {
					contextAwareSelectedIndex = -1;
				} else {
					contextAwareSelectedIndex = contextAwareCollection.IndexOf (itemToSelect);
				}

				OnPropertyChanged (nameof (ContextAwareSelectedIndex));
			}
		}

		public string ContextAwareSearchTerm {
			get { return contextAwareSearchTerm; }
			set {
				contextAwareSearchTerm = value;
			}
		}

		/// <summary>
		/// With a search term, returns a new filtered collection on each read; entries with
		/// LogicAttributeIsSelected stay in it even when the name does not match.
		/// </summary>
		public ObservableCollection<INamed> ContextAwareCollection {
			get {
				if (string.IsNullOrEmpty (contextAwareSearchTerm))
					return contextAwareCollection;
				return
					new ObservableCollection<INamed> (contextAwareCollection.Where (x => CultureInfo.CurrentCulture.CompareInfo.IndexOf (x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0 || x.LogicAttributeIsSelected));
			}
			private set { SetProperty (ref contextAwareCollection, value); }
		}

		public int ContextAwareSelectedIndex {
			get { return contextAwareSelectedIndex; }
			set {
                SetProperty(ref contextAwareSelectedIndex, value);

                // The index refers to the filtered view, so its item is looked up by Id in the
                // base list and that base index reads the filter value. Example: with a search,
                // view item 0 has Id 12, Id 12 sits at base index 4, so Departments[4] becomes the
                // filter department. A value of -1 leaves the filter unchanged.
                if (value > -1)
				{
					var contextItem = ContextAwareCollection[contextAwareSelectedIndex];

					// Find in base collection
					int index = -1;
					var baseCollection = contextAwareCollection;
					if (baseCollection != null) {
						var itemFromBaseCollection = baseCollection.FirstOrDefault (x => x.Id == contextItem.Id);
						if (itemFromBaseCollection != null)
							index = baseCollection.IndexOf (itemFromBaseCollection);
					}

					if (index > -1) {
						switch (collectionContext) {
							case ContactsCollectionContext.Department:
								filter.Department = Departments[index] as Department;
								break;
							case ContactsCollectionContext.Group:
								filter.Group = groups[index] as UserGroup;
								break;
							case ContactsCollectionContext.Role:
								var role = roles[index] as BaseINamed;
								// A role entry that is not a BaseINamed clears the role filter.
								filter.Role = role == null ? null : (int?)role.Id;
								break;
						}
					}
				}
			}
		}

		public string ContactsSearchTerm {
			get { return contactsSearchTerm; }
			set { contactsSearchTerm = value; }
		}

		#endregion

		#region Async Methods

		public async Task<BaseResult> GetInitializeAsync (bool force = false)
		{
			var tasks = new List<Task<BaseResult>> ();

			// Roles are filled only on a forced load, right after Reset empties them.
			if(force)
			{
				Reset ();

				// Add dummy data to roles
				GetRoles();
			}

			tasks.Add (GetContactsAsync (force));
			tasks.Add (GetDepartmensAsync (force));
			tasks.Add (GetGroupsAsync (force));

			// The three loads run concurrently and all are awaited before any status is checked.
			var results = await Task.WhenAll (tasks);

			// Verify results
			foreach (BaseResult res in results) {
				// Returns the first failure in the order contacts, departments, groups.
				if (res.StatusCode != System.Net.HttpStatusCode.OK)
					return res;
			}

			return new BaseResult { StatusCode = System.Net.HttpStatusCode.OK };
		}

		/// <summary>
		/// Role Ids come from the Role values, which the role filter compares against Contact.Role.
		/// </summary>
		void GetRoles ()
		{
			roles.Add (new BaseINamed { Name = StringService.User, Id = Role.User });
			roles.Add (new BaseINamed { Name = StringService.Foreman, Id = Role.Foreman });
			roles.Add (new BaseINamed { Name = StringService.ProjectAdministrator, Id = Role.ProjectAdministrator });
			roles.Add (new BaseINamed { Name = StringService.Administrator, Id = Role.Administrator });
			roles.Add (new BaseINamed { Name = StringService.Guest, Id = Role.Guest });
			roles.Add (new BaseINamed { Name = StringService.Subcontractor, Id = Role.Subcontractor });
		}

		public async Task<BaseResult> GetGroupsAsync (bool force)
		{
			// The skip check looks at the contacts list, so groups are fetched only when no
			// contacts are loaded or force is set.
			if (contacts.Count > 0 && ! force) {
				return new BaseResult {
					StatusCode = System.Net.HttpStatusCode.OK
				};
			}

			GroupsResult result = await dManager.GetGroupsAsync ();
			if (result.StatusCode == System.Net.HttpStatusCode.OK) {
				groups.Clear ();
				foreach (UserGroup g in result.Items) {
					groups.Add (g);
				}
			}
			return result;
		}

		public async Task<BaseResult> GetDepartmensAsync (bool force)
		{
			if (contacts.Count > 0 && ! force) {
				return new BaseResult {
					StatusCode = System.Net.HttpStatusCode.OK
				};
			}

			// Departments are loaded into the cache; emptying the local list makes the Departments
			// getter rebuild from the cache on its next read.
			DepartmentsResult result = await cache.GetDepartmentsAsync (false);
			if (result.StatusCode == System.Net.HttpStatusCode.OK) {
				departments.Clear ();
			}
			return result;
		}

		public async Task<BaseResult> GetContactsAsync (bool force = false)
		{
			if (contacts.Count > 0 && ! force) {
				return new BaseResult {
					StatusCode = System.Net.HttpStatusCode.OK
				};
			}

			ContactsResult result = await dManager.GetContactsAsync ();
			if (result.StatusCode == System.Net.HttpStatusCode.OK) {
				contacts.Clear ();
				contacts.AddRange (result.Items);

				// Remove Self
				var self = contacts.FirstOrDefault(x => x.AlternativeId.Equals(Settings.Instance.UserId, StringComparison.OrdinalIgnoreCase));
				if(self != null)
					contacts.Remove(self);
			}
			return result;
		}

		/// <summary>
		/// Runs synchronously and always reports OK.
		/// </summary>
		public async Task<BaseResult> SetCurrentItemAsync (Contact contact)
		{
            BaseResult res = new BaseResult
            {
                StatusCode = System.Net.HttpStatusCode.OK
            };

            // If no Department exisits the remove the Id to prevent crash
            if(contact.DepartmentId != null && Departments != null && ! Departments.Any(d => contact.DepartmentId.Value == d.Id)) {
				// Changes the passed contact itself, before the clone is taken, so the caller's
				// object also gets -1.
				contact.DepartmentId = -1;
            }

            // Stores the result of Clone rather than the passed reference.
            currentItem = (Contact)contact.Clone();

            return res;
		}

		public async Task<BaseResult> RefreshContextAwareCollectionAsync ()
		{
			Task<BaseResult> resTask = null;
			bool requireUpdate = true;

			switch (collectionContext) {
				case ContactsCollectionContext.Department:
					resTask = GetDepartmensAsync (true);
					break;
				case ContactsCollectionContext.Group:
					resTask = GetGroupsAsync (true);
					break;
				case ContactsCollectionContext.Role:
					// The completed task is never awaited because requireUpdate is false.
					requireUpdate = false; // Skip for roles, as it isn't stored in database
					resTask = Task.FromResult (new BaseResult { StatusCode = System.Net.HttpStatusCode.OK });
					break;
			}

			var res = new BaseResult { StatusCode = System.Net.HttpStatusCode.OK };

			if(requireUpdate)
				res = await resTask;

			// Setting CollectionContext clears the search term, so it is saved here and restored
			// after the rebuild.
			string needRestore = ContextAwareSearchTerm;

			// Re-build 
			CollectionContext = collectionContext;

			ContextAwareSearchTerm = needRestore;

			return res;
		}

		#endregion

		#region Overrides

		protected override void HandleLocalPush (PushNotification message)
		{
			var type = message.Type;

			// Wait for method to return
			SynchronizationContext.Post (o => {
				RebuildInternal();

				// Update in mainthread
				RaisePulseUpdate (ref type);
			}, null);
		}
		#endregion

		#region Private

		/// <summary>
		/// Same rebuild as RefreshContextAwareCollectionAsync, without reloading data; selection is
		/// recomputed from the filter and the search term is kept.
		/// </summary>
		void RebuildInternal ()
		{
			string needRestore = ContextAwareSearchTerm;

			// Re-build 
			CollectionContext = collectionContext;

			ContextAwareSearchTerm = needRestore;
		}

		#endregion
	}
}

/*
 * Singleton view model behind the trip log screens. It loads rates, work descriptions, additions,
 * projects, orders, subprojects and pages of trip logs through dManager and cache, and it holds
 * the one trip log being edited. A single picker list is driven by CollectionContext: setting the
 * context fills ContextAwareCollection, ContextAwareSearchTerm filters it, and setting
 * ContextAwareSelectedIndex writes the chosen entry into CurrentItem. Editing starts with
 * CreateNewAsync or SetCurrentItemAsync, which fill in defaults and take a backup;
 * SaveCurrentItemAsync validates, saves, reloads the list and resets the editor. The project and
 * subproject lists are cached in fields and rebuilt when the shared cache reports a newer sync
 * time.
 */
using MidaTo.Shared.LocalCache;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Shared.Models.Results.Triplog;
using MidaTo.Shared.Models.Triplog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace MidaTo.Shared.ViewModels
{
	/// <summary>
	/// Reached only through Instance; Reset subscribes it to new or updated trip log entries and to
	/// new order registrations, and HandleLocalPush turns those pushes into pulse updates.
	/// </summary>
	public class TriplogViewModel : PushListenerViewModel
	{
		#region Private Variables

		/// <summary>
		/// Clone of CurrentItem taken at the end of SetCurrentItemAsync; CancelCurrentItemAsync
		/// hands it back to SetCurrentItemAsync, and SaveAdditions compares the item against it.
		/// </summary>
		private Models.Triplog.Triplog backup;

		private ObservableCollection<Models.Triplog.Triplog> triplogs;
		private ObservableCollection<INamed> rates;
		private ObservableCollection<INamed> workDescriptions;
		private ObservableCollection<TriplogAddition> additions;

		private Models.Triplog.Triplog currentItem;

		/// <summary>
		/// Written only when SaveAdditions fails its checks: the counts of selected additions that
		/// lack a comment or a quantity.
		/// </summary>
		private int missingAdditionCommentCount;
		private int missingAdditionsQuantityCount;

		private ObservableCollection<INamed> contextAwareCollection;
		/// <summary>
		/// Position in the filtered ContextAwareCollection, or -1 when nothing is selected.
		/// </summary>
		private int contextAwareSelectedIndex;
		private TriplogCollectionContext collectionContext;
		private string contextAwareSearchTerm;
		/// <summary>
		/// Last term actually applied; ContextAwareSearchTerm compares against it without regard to
		/// case, so retyping the same text in another case does not filter again.
		/// </summary>
		private string lastContextAwareSearchTerm;

		/// <summary>
		/// Projects from CollectionCache followed by the orders; rebuilt by the Projects getter
		/// whenever it is empty or outdated.
		/// </summary>
		private ObservableCollection<ProjectBase> localProjects;
		/// <summary>
		/// Orders loaded by GetOrdersAsync, each name prefixed with an asterisk.
		/// </summary>
		private ObservableCollection<Order> localOrders;
		private ObservableCollection<INamed> subProjects;
		/// <summary>
		/// Subprojects of the current item's project; filled in place by the CurrentSubprojects
		/// getter, so bound views keep the same instance.
		/// </summary>
		private ObservableCollection<INamed> currentSubprojects;

		private int currentProjectIndex;

		private Dictionary<int, List<SubProject>> refreshCache;

		#endregion

		#region Observable Properties

		public ObservableCollection<Models.Triplog.Triplog> Triplogs
		{
			get
			{
				return triplogs;
			}
			set
			{
				SetProperty(ref triplogs, value);
			}
		}

		/// <summary>
		/// Set when a page request returns fewer rows than asked for; cleared by a forced reload
		/// and by a failed request.
		/// </summary>
		public bool TriplogsOverwiewBottomReached { get; private set; }

		public ObservableCollection<INamed> Rates
		{
			get
			{
				return rates;
			}
			set
			{
				SetProperty(ref rates, value);
			}
		}

		public ObservableCollection<INamed> WorkDescriptions
		{
			get
			{
				return workDescriptions;
			}
			set
			{
				SetProperty(ref workDescriptions, value);
			}
		}

		public ObservableCollection<TriplogAddition> Additions
		{
			get
			{
				return additions;
			}
			set
			{
				SetProperty(ref additions, value);
			}
		}

		public int MissingAdditionsCommentCount
		{
			get
			{
				return missingAdditionCommentCount;
			}
			set
			{
				SetProperty(ref missingAdditionCommentCount, value);
			}
		}

		public int MissingAdditionsQuantityCount
		{
			get
			{
				return missingAdditionsQuantityCount;
			}
			set
			{
				SetProperty(ref missingAdditionsQuantityCount, value);
			}
		}

		public ObservableCollection<ProjectBase> Projects
		{
			get
			{
				// Rebuilds when the list is empty or CollectionCache has synced projects since the
				// last rebuild. An empty result therefore triggers a rebuild on every read.
				if (localProjects == null || localProjects.Count == 0 || syncTimeProjects != cache.SyncTimeProject)
				{
					bool haveAbsence = RegistrationRules.Instance.AnAbsenceProject;

					IEnumerable<Project> projects = null;

					// Departments above 1 list the projects flagged for registrations; all others
					// list active projects that are not done. When AnAbsenceProject is set,
					// absence projects are left out in both cases.
					if (RegistrationRules.Instance.DepartmentId > 1)
						projects = CollectionCache.Instance.Projects.Where(x => x.ShowInRegistrations && (haveAbsence ? !x.IsAbsence : (x.IsAbsence || (!x.IsAbsence))));
					else
						projects = CollectionCache.Instance.Projects.Where(x => x.IsActive && !x.IsDone && (haveAbsence ? !x.IsAbsence : (x.IsAbsence || (!x.IsAbsence))));

					localProjects = new ObservableCollection<ProjectBase>(projects);

					// Orders are appended after the projects, so they always come last, and only
					// the ones GetOrdersAsync loaded beforehand are included.
					for (int i = 0; i < localOrders.Count; i++)
					{
						Order p = localOrders[i];
						localProjects.Add(p);
					}

					// Storing the stamp lets later reads reuse localProjects until the cache syncs
					// again.
					syncTimeProjects = cache.SyncTimeProject;
				}

				// Each read returns a new collection holding the same entries in the same order.
				// Positions match across reads, which ContextAwareSelectedIndex relies on when it
				// indexes Projects, but changes to the returned list never reach localProjects.
				return new ObservableCollection<ProjectBase>(localProjects);
			}

			private set
			{
				SetProperty(ref localProjects, value);
			}
		}

		public ObservableCollection<INamed> CurrentSubprojects
		{
			get
			{
				// Refilled in place when empty or when the cache has synced subprojects since the
				// stamp was last set.
				if (currentSubprojects == null || currentSubprojects.Count == 0 || syncTimeSubProjects != cache.SyncTimeSubProject)
				{
					if (currentSubprojects == null)
						currentSubprojects = new ObservableCollection<INamed>();
					else
						currentSubprojects.Clear();

					// Reading SubProjects here also refreshes subProjects and updates
					// syncTimeSubProjects. That getter never returns null, so this condition
					// depends only on the item having a project.
					if (currentItem != null && currentItem.Project != null && SubProjects != null)
					{
						// Looks up the cached list entry with the item's project Id and puts that
						// instance on the item, so its subprojects become the list.
						var project = Projects.FirstOrDefault(x => x.Id == currentItem.Project.Id) as Project;
						
						if (project != null)
						{
							currentItem.Project = project;
							for (int i = 0, count = project.Count; i < count; i++)
							{
								currentSubprojects.Add(project[i]);
							}

							// A subproject the item already holds but that the project no longer
							// lists is added and flagged IsTemporary, so an existing registration
							// still shows its selection. The flag is set on the item's own
							// subproject instance.
							if (currentItem.SubProject != null && currentItem.SubProject.Id > -1 && currentSubprojects.FirstOrDefault(w => w.Id == currentItem.SubProject.Id) == null)
							{
								var temporarySubProject = currentItem.SubProject;
								temporarySubProject.IsTemporary = true;
								currentSubprojects.Add(temporarySubProject);
							}
						}
					}
				}

				return currentSubprojects;
			}

			set { SetProperty(ref currentSubprojects, value); }
		}

		/// <summary>
		/// Copy of cache.SubProjects, renewed when empty or when the cache's subproject sync time
		/// changes.
		/// </summary>
		private ObservableCollection<INamed> SubProjects
		{
			get
			{
				if (subProjects == null || subProjects.Count == 0 || syncTimeSubProjects != cache.SyncTimeSubProject)
				{
					subProjects = new ObservableCollection<INamed>(cache.SubProjects);

					syncTimeSubProjects = cache.SyncTimeSubProject;
				}

				return subProjects;
			}
		}

		public Models.Triplog.Triplog CurrentItem
		{
			get
			{
				return currentItem;
			}

			set
			{
				SetProperty(ref currentItem, value);
			}
		}

		public ObservableCollection<INamed> ContextAwareCollection
		{
			get
			{
				// With no search term, the stored list itself is returned. Otherwise a new
				// filtered list is built: an entry stays if its name contains the term, ignoring
				// case and using invariant culture comparison. In the Projects context a match on
				// the project Number also counts. Selected entries and the entry with Id
				// int.MinValue always stay. Example: the term "ab" keeps "Cable" and drops "Road".
				if (string.IsNullOrEmpty(contextAwareSearchTerm))
				{
					return contextAwareCollection;
				}

				switch (collectionContext)
				{
					case TriplogCollectionContext.Projects:
						return new ObservableCollection<INamed>(contextAwareCollection.Where(x => invariantCulture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0 || ((x as ProjectBase)?.Number != null && invariantCulture.CompareInfo.IndexOf((x as ProjectBase).Number, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0) || x.LogicAttributeIsSelected || x.Id == int.MinValue));
					default:
						return new ObservableCollection<INamed>(contextAwareCollection.Where(x => invariantCulture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0 || x.LogicAttributeIsSelected || x.Id == int.MinValue));
				}
			}

			set
			{
				// Sets the field without a change notification.
				contextAwareCollection = value;
			}
		}

		public TriplogCollectionContext CollectionContext
		{
			get
			{
				return collectionContext;
			}

			set
			{
				// The index is cleared and announced before the list is swapped, so a bound picker
				// drops its old selection first.
				contextAwareSelectedIndex = -1;
				OnPropertyChanged("ContextAwareSelectedIndex");

				collectionContext = value;
				// Clearing the term means the new list starts unfiltered.
				ContextAwareSearchTerm = string.Empty;

				INamed currentValue = null;
				switch (collectionContext)
				{
					case TriplogCollectionContext.Projects:

						// Projects and subprojects are given to the picker as copies; rates and
						// work descriptions are the live collections, so reloading those updates
						// the picker directly.
						ContextAwareCollection = new ObservableCollection<INamed>(Projects);
						currentValue = Projects.FirstOrDefault(x => x.Id == (currentItem == null || currentItem.Project == null ? -1 : currentItem.Project.Id));
						break;
					case TriplogCollectionContext.SubProjects:

						ContextAwareCollection = new ObservableCollection<INamed>(CurrentSubprojects);
						currentValue = CurrentSubprojects.FirstOrDefault(x => x.Id == (currentItem == null || currentItem.SubProject == null ? -1 : currentItem.SubProject.Id));
						break;
					case TriplogCollectionContext.Rates:
						contextAwareCollection = this.Rates;
						break;
					case TriplogCollectionContext.WorkDescription:
						contextAwareCollection = this.WorkDescriptions;
						break;
				}

				// Rates and work descriptions leave currentValue null, so switching to them never
				// preselects an entry.
				if (contextAwareCollection == null || currentValue == null)
				{
					contextAwareSelectedIndex = -1;

					return;
				}

				// Set on the field without notification. IndexOf finds the entry because both
				// lists were built from the same cached instances.
				contextAwareSelectedIndex = contextAwareCollection.IndexOf(currentValue);
			}
		}

		public string ContextAwareSearchTerm
		{
			get
			{
				return contextAwareSearchTerm;
			}

			set
			{
				// Only a term that differs, ignoring case, from the last applied one changes the
				// filter. The notification for ContextAwareCollection makes bound views read the
				// newly filtered list.
				if (string.Compare(lastContextAwareSearchTerm, value, true) != 0)
				{
					SetProperty(ref contextAwareSearchTerm, value);
					OnPropertyChanged("ContextAwareCollection");
					lastContextAwareSearchTerm = contextAwareSearchTerm;
				}
			}
		}

		public int ContextAwareSelectedIndex
		{
			get
			{
				return contextAwareSelectedIndex;
			}

			set
			{
				// Negative values, such as a picker reporting no selection, are ignored.
				if (value < 0)
					return;

				SetProperty(ref contextAwareSelectedIndex, value);

				ObservableCollection<INamed> searchCollection = null;
				int newIndex = -1;
				// The index refers to the filtered list, so the entry is looked up there and then
				// matched by Id in the full list for the context. Example: with the filter showing
				// only Id 7, index 0 maps to Id 7, found at position 3 of Projects, so newIndex is
				// 3.
				INamed contextItem = ContextAwareCollection[contextAwareSelectedIndex];

				switch (collectionContext)
				{
					case TriplogCollectionContext.Projects:

						searchCollection = new ObservableCollection<INamed>(Projects);

						break;
					case TriplogCollectionContext.SubProjects:

						searchCollection = new ObservableCollection<INamed>(CurrentSubprojects);

						break;
					case TriplogCollectionContext.Rates:

						searchCollection = Rates;

						break;
					case TriplogCollectionContext.WorkDescription:

						searchCollection = WorkDescriptions;

						break;
				}

				if (searchCollection != null)
				{
					var tempNewItem = searchCollection.FirstOrDefault(x => x.Id == contextItem.Id);

					if (tempNewItem != null)
					{
						newIndex = searchCollection.IndexOf(tempNewItem);
					}
				}

				if (newIndex > -1)
				{
					switch (collectionContext)
					{
						case TriplogCollectionContext.Projects:

							// Projects is read again here; the index still matches because every
							// read copies localProjects in the same order.
							var project = Projects[newIndex];
							bool isProject = project.ProjectType == ProjectBaseType.Project;
							// Evaluated before the item's project is replaced, so
							// SetCurrentSubProjects clears the chosen subproject only when a
							// different project was picked.
							bool projectChanged = currentItem.Project == null || currentItem.Project.Id != project.Id;
							if (isProject)
							{
								// The item gets a new Project filled with the picked project's
								// subprojects, not the cached list entry itself.
								currentItem.Project = new Project();

								var realProject = project as Project;
								if (realProject != null)
								{
									var modelProject = currentItem.Project as Project;
									modelProject.HasSubProjects = realProject.Count > 0;
									modelProject.Descriptions.Clear();
									modelProject.Clear();
									for (int i = 0; i < realProject.Count; i++)
									{
										modelProject.Add((SubProject)realProject[i]);
									}

									SetCurrentSubProjects(projectChanged);
								}
							}
							else
							{
								// Orders have no subprojects, so the list, the subproject and its
								// field are cleared and hidden.
								currentItem.Project = new Order();
								currentSubprojects.Clear();
								currentItem.SubProject = null;
								currentItem.ShowSubProject = false;
							}

							currentItem.Project.Name = project.Name;
							currentItem.Project.Id = project.Id;

							// When a subproject is mandatory and exactly one exists, it is picked
							// automatically. The context is switched to SubProjects and index 0 is
							// selected. Afterwards only the context field is restored, without the
							// setter, so the picker's list still holds the subprojects until the
							// context is set again.
							if (currentItem.Project.ProjectType == ProjectBaseType.Project && RegistrationRules.Instance.MandatorySubProjectSelection && CurrentSubprojects.Count == 1)
							{
								var oldContext = collectionContext;
								this.CollectionContext = TriplogCollectionContext.SubProjects;
								this.ContextAwareSelectedIndex = 0;
								collectionContext = oldContext;
							}

							break;

						case TriplogCollectionContext.SubProjects:

							var firstSubProject = CurrentSubprojects[newIndex];
							// The entry with Id -1 stands for no subproject and clears the item's
							// choice.
							CurrentItem.SubProject = firstSubProject.Id == -1 ? null : firstSubProject as SubProject;
							break;
						case TriplogCollectionContext.Rates:
							// Entries of any type other than BaseINamed become null through the as
							// cast.
							this.CurrentItem.Rate = this.Rates[newIndex] as Models.BaseINamed;
							break;
						case TriplogCollectionContext.WorkDescription:
							this.CurrentItem.WorkDescription = this.WorkDescriptions[newIndex] as Models.BaseINamed;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Aktualisiert die in <see cref="ContextAwareCollection"/> enthaltenen Items.
		/// </summary>
		/// <returns>Eine Awaitable-Task</returns>
		public async Task<BaseResult> RefreshContextAwareCollectionAsync()
		{
			// Only the list for the current context is reloaded, and the reload is forced. A
			// projectId of 0 is sent when the item has no project.
			Task<BaseResult> refreshTask = null;

			switch (collectionContext)
			{
				case TriplogCollectionContext.Projects:
					refreshTask = this.GetProjectsAsync(force: true);
					break;
				case TriplogCollectionContext.SubProjects:
					int projectId = 0;
					if (currentItem != null && currentItem.Project != null)
					{
						projectId = currentItem.Project.Id;
					}

					refreshTask = this.GetSubprojectsAsync(projectId, force: true);
					break;
				case TriplogCollectionContext.Rates:
					refreshTask = this.GetTriplogRatesAsync(force: true);
					break;
				case TriplogCollectionContext.WorkDescription:
					refreshTask = this.GetTriplogWorkDescriptionsAsync(force: true);
					break;
			}

			var result = await refreshTask;

			if (result.StatusCode == HttpStatusCode.OK)
			{
				switch (collectionContext)
				{
					case TriplogCollectionContext.Projects:
						// After projects reload, orders are fetched without force, so already
						// loaded orders are kept. The orders result becomes the returned one.
						result = await this.GetOrdersAsync(false);
						break;
				}
			}

			// Setting the context again rebuilds the list and its selection but clears the search
			// term, so the term is saved and then reapplied.
			var s = ContextAwareSearchTerm;
			this.CollectionContext = collectionContext;
			this.ContextAwareSearchTerm = s;

			return result;
		}

		#endregion

		/// <summary>
		/// Number of rows each paged GetTriplogItemsAsync call asks for.
		/// </summary>
		public int TripPageSize = 10;

		#region Singleton

		private static TriplogViewModel instance;

		/// <summary>
		/// Double-checked locking on syncRoot creates the single instance. Every access also makes
		/// it Settings.Instance.TopListener, so the view model read last holds that role.
		/// </summary>
		public static TriplogViewModel Instance
		{
			get
			{
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
						{
							instance = new TriplogViewModel();
						}
					}
				}

				Settings.Instance.TopListener = instance;

				return instance;
			}
		}

		#endregion

		/// <summary>
		/// Private so that Instance is the only way to create it; Reset creates the collections and
		/// subscribes to pushes.
		/// </summary>
		private TriplogViewModel()
		{
			Reset();
		}

		#region Initializing

		public async Task<BaseResult> GetInitializeAsync()
		{
			// The loaders below run concurrently. Projects and subprojects are fetched only when
			// the shared cache is empty, and subprojects only when the rules use them. The first
			// failed result in task order is returned; if none failed, a new OK result is.
			Loading = true;

			List<Task<BaseResult>> tasks = new List<Task<BaseResult>>();

			if (CollectionCache.Instance.Projects.Count == 0)
			{
				tasks.Add(GetProjectsAsync());
			}
			if (RegistrationRules.Instance.SubProject && CollectionCache.Instance.SubProjects.Count == 0)
			{
				tasks.Add(GetSubprojectsAsync());
			}

			tasks.Add(GetTriplogRatesAsync());
			tasks.Add(GetTriplogWorkDescriptionsAsync());
			tasks.Add(GetTriplogAdditionsAsync());
			tasks.Add(GetTriplogItemsAsync(true));

			var results = await Task.WhenAll(tasks);

			for (int i = 0; i < results.Length; i++)
			{
				if (results[i].StatusCode != System.Net.HttpStatusCode.OK)
				{
					return results[i];
				}
			}

			return new BaseResult { StatusCode = System.Net.HttpStatusCode.OK };
		}

		public async Task<BaseResult> GetTriplogRatesAsync(bool force = false)
		{
			var result = new BaseNamedResult();
			result.StatusCode = HttpStatusCode.OK;

			// A non-empty list is kept unless force is set. When a request fails, the old entries
			// also stay.
			if (Rates != null && this.Rates.Count > 0 && !force)
			{
				result.StatusCode = HttpStatusCode.OK;
				return result;
			}

			Loading = true;

			result = await dManager.GetTriplogRatesAsync();

			if (result.StatusCode == HttpStatusCode.OK)
			{
				// Refilled in place; the picker may hold this same collection as its list.
				this.Rates.Clear();
				for (int i = 0; i < result.Items.Count; i++)
				{
					this.Rates.Add(result.Items[i]);
				}
			}

			OnPropertyChanged("Rates");

			Loading = false;

			return result;
		}

		public async Task<BaseResult> GetTriplogWorkDescriptionsAsync(bool force = false)
		{
			var result = new BaseNamedResult();
			result.StatusCode = HttpStatusCode.OK;

			// Same pattern as GetTriplogRatesAsync: skipped when already loaded and not forced,
			// refilled in place on success.
			if (this.WorkDescriptions != null && this.WorkDescriptions.Count > 0 && !force)
			{
				result.StatusCode = HttpStatusCode.OK;
				return result;
			}

			Loading = true;

			result = await dManager.GetTriplogWorkDescriptionsAsync();

			if (result.StatusCode == HttpStatusCode.OK)
			{
				this.WorkDescriptions.Clear();
				for (int i = 0; i < result.Items.Count; i++)
				{
					this.WorkDescriptions.Add(result.Items[i]);
				}
			}

			OnPropertyChanged("WorkDescriptions");

			Loading = false;

			return result;
		}

		public async Task<BaseResult> GetProjectsAsync(bool force = false)
		{
			Loading = true;

			BaseResult result = new BaseResult();

			// Reading Projects rebuilds it from CollectionCache first, so the request is made only
			// when the cache yields nothing or force is set.
			if (Projects.Count > 0 && !force)
			{
				Loading = false;
				result.StatusCode = HttpStatusCode.OK;
				return result;
			}

			result = await cache.GetProjectsAsync(false);

			if (result.StatusCode == HttpStatusCode.OK)
			{
				// Emptying localProjects makes the next Projects read rebuild from the refreshed
				// cache.
				localProjects.Clear();
			}

			OnPropertyChanged("Projects");

			Loading = false;

			return result;
		}

		public async Task<BaseResult> GetOrdersAsync(bool force = false)
		{
			OrderResult result = new OrderResult();

			// Returns early when orders are loaded and force is not set; the cache call itself is
			// always forced.
			if (localOrders != null && localOrders.Count > 0 && !force)
			{
				result.StatusCode = HttpStatusCode.OK;
				return result;
			}

			Loading = true;

			result = await cache.GetOrdersAsync(true);

			if (result.StatusCode == HttpStatusCode.OK)
			{
				if (localOrders == null)
				{
					localOrders = new ObservableCollection<Order>();
				}
				else
				{
					localOrders.Clear();
				}

				for (int i = 0; i < result.Items.Count; i++)
				{
					// Names are prefixed in the objects the cache returned, for example "Service"
					// becomes "*Service". The orders appear in Projects only once it rebuilds.
					result.Items[i].Name = string.Format("*{0}", result.Items[i].Name);
					localOrders.Add(result.Items[i]);
				}
			}

			Loading = false;

			return result;
		}

		/// <summary>
		/// Requires a current item, since ShowSubProject is set without a null check.
		/// </summary>
		private void SetCurrentSubProjects(bool projectChanged = false)
		{
			if (projectChanged && currentItem != null)
			{
				currentItem.SubProject = null;
			}

			// Clearing first makes the CurrentSubprojects getter below see an empty list and
			// refill it for the item's project; the read is done only for that effect.
			currentSubprojects.Clear();
			var cs = CurrentSubprojects;
			currentItem.ShowSubProject = RegistrationRules.Instance.SubProject;

			OnPropertyChanged("CurrentSubprojects");
		}

		public async Task<BaseResult> GetSubprojectsAsync(int projectId = -1, bool force = false)
		{
			var result = new SubProjectsResult();

			// The early return does not apply the automatic choice of a single mandatory
			// subproject made at the end.
			if (this.SubProjects != null && this.SubProjects.Count > 0 && !force)
			{
				Loading = false;
				result.StatusCode = HttpStatusCode.OK;
				return result;
			}

			Loading = true;

			result = await cache.GetSubprojectsAsync(projectId, false);

			if (result.StatusCode == HttpStatusCode.OK)
			{
				// With a project Id, the current list is rebuilt. The item's subproject is cleared
				// only on a non-forced call, so a forced refresh keeps the selection. Without a
				// project, subProjects is emptied so its next read copies the refreshed cache.
				if (projectId > -1)
				{
					if (SubProjects != null && SubProjects.Count > 0)
					{
						SetCurrentSubProjects(!force);
					}
				}
				else
				{
					subProjects.Clear();
				}
			}

			OnPropertyChanged("Projects");

			Loading = false;

			// Dereferences currentItem, so this needs an item being edited whenever a single
			// mandatory subproject exists.
			if (CurrentSubprojects != null && CurrentSubprojects.Count == 1 && RegistrationRules.Instance.MandatorySubProjectSelection)
			{
				this.currentItem.SubProject = CurrentSubprojects[0] as SubProject;
			}

			return result;
		}

		#endregion

		#region  Registers

		public async Task<BaseResult> GetTriplogItemsAsync(bool force = false, int overrideCount = 0, int addedCount = 0)
		{
			var result = new TriplogResult();

			// A normal call appends the next page: with 20 rows shown, it asks for rows from 20,
			// 10 at a time. A forced call reloads from 0 and keeps at least as many rows as are
			// shown: with 23 rows it asks for 23. overrideCount replaces the amount and addedCount
			// is added on top.
			var amount = TripPageSize;

			var start = this.Triplogs.Count;

			if (force)
			{
				start = 0;
				amount = this.Triplogs.Count > TripPageSize ? this.Triplogs.Count : TripPageSize;
				TriplogsOverwiewBottomReached = false;
			}

			if (overrideCount > 0)
			{
				amount = overrideCount;
			}

			if (addedCount > 0)
			{
				amount += addedCount;
			}

			result = await dManager.GetTriplogItemsAsync(start, amount);

			if (result.StatusCode == HttpStatusCode.OK)
			{
				// The list is cleared only after a successful forced reload, so a failure leaves
				// the rows already shown.
				if (force)
					this.Triplogs.Clear();

				for (int i = 0; i < result.Items.Count; i++)
				{
					this.Triplogs.Add(result.Items[i]);
				}

				// Example: asking for 23 and getting 20 back marks the end of the list.
				if (result.Items.Count < amount)
				{
					TriplogsOverwiewBottomReached = true;
				}
			}
			else
			{
				TriplogsOverwiewBottomReached = false;
			}

			OnPropertyChanged("Triplogs");

			Loading = false;

			return result;
		}

		#endregion

		public async Task<BaseResult> CreateNewAsync()
		{
			Models.Triplog.Triplog tempTriplog = null;
			// The first entry of Triplogs is taken as the previous trip. A round trip starts the
			// new one where it began; any other trip starts where it ended. The point is copied
			// into a new MapPoint. With no trips, the new entry gets two blank waypoints.
			if (Triplogs != null && Triplogs.Any())
			{
				var lastTrip = Triplogs.FirstOrDefault();

				MapPoint start;

				if (lastTrip.IsRoundTrip)
				{
					start = lastTrip.Waypoints.FirstOrDefault();
				}
				else
				{
					start = lastTrip.Waypoints.LastOrDefault();
				}

				tempTriplog = new Models.Triplog.Triplog(new MapPoint { Name = start.Name, Lon = start.Lon, Lat = start.Lat });
			}
			else
			{

				tempTriplog = new Models.Triplog.Triplog();
				tempTriplog.Waypoints.Add(new MapPoint());
				tempTriplog.Waypoints.Add(new MapPoint());
			}

			return await SetCurrentItemAsync(tempTriplog);
		}

		public async Task<BaseResult> SetCurrentItemAsync(Models.Triplog.Triplog item)
		{
			var result = new TriplogResult();

			if (item == null)
			{
				// A null item is rejected with an exception instead of a result.
				throw new Exception("Invalid argument");
			}

			// Both caches are emptied so they rebuild for this item. When the orders module is
			// used, orders are reloaded first so the rebuilt Projects includes them.
			localProjects.Clear();
			currentSubprojects.Clear();

			if (RegistrationRules.Instance.UseOrdersModule)
			{
				await GetOrdersAsync(true);
			}

			if (item.Id > 0)
			{
				// An existing item is always fetched again by Id. On failure the previous
				// CurrentItem stays and the failed result is returned. An OK result with no rows
				// also leaves the previous item.
				result = await GetTriplogItemByIdAsync(item.Id);

				if (result.StatusCode == HttpStatusCode.OK)
				{
					if (result.Items != null && result.Items.Count > 0)
						CurrentItem = result.Items[0];
				}
				else
				{
					return result;
				}
			}
			else
			{
				CurrentItem = item;


				// For a new item that is not impersonated, a project is preselected: the only one
				// if exactly one exists, otherwise the last used project from Settings if it is
				// still listed.
				if (!Settings.Instance.IsImpersonated)
				{
					int projId = Settings.Instance.LastUsedTriplogProjectId;

					ProjectBase p = null;

					if (Projects.Count == 1)
					{
						p = Projects[0];
					}
					else
						p = Projects.FirstOrDefault(x => x.Id == projId);

					if (p != null)
					{
						if (p.IsOrder)
						{
							currentItem.Project = new Order { Id = p.Id };
						}
						else
						{
							currentItem.Project = new Project() { Id = p.Id };

							var realProject = p as Project;
							if (realProject != null)
							{
								var modelProject = currentItem.Project as Project;
								modelProject.HasSubProjects = realProject.Count > 0;
								modelProject.Descriptions.Clear();
								modelProject.Clear();
								for (int i = 0; i < realProject.Count; i++)
								{
									modelProject.Add((SubProject)realProject[i]);
								}

								// The true argument clears any subproject the new item carries
								// before the list is rebuilt.
								SetCurrentSubProjects(true);

								if (RegistrationRules.Instance.MandatorySubProjectSelection && CurrentSubprojects.Count == 1)
								{
									var oldContext = collectionContext;
									this.CollectionContext = TriplogCollectionContext.SubProjects;
									this.ContextAwareSelectedIndex = 0;
									collectionContext = oldContext;
								}
							}
						}

						currentItem.Project.Name = p.Name;
					}
				}

				result.StatusCode = HttpStatusCode.OK;
			}


			// Passed by ref on the field, so the rules may change or replace the item before the
			// defaults below are applied.
			RegistrationRules.Instance.ObeyToRules(ref currentItem);

			if (currentItem.Id == 0)
			{
				// New items get the only work description when the rules use them and none is set.
				// They likewise get the only rate when none is set. Both use the same
				// switch-select-restore sequence as the subproject case.
				if (RegistrationRules.Instance.HasTriplogWorkDescription && currentItem.WorkDescription == null && this.WorkDescriptions.Count == 1)
				{
					var oldContext = collectionContext;
					this.CollectionContext = TriplogCollectionContext.WorkDescription;
					this.ContextAwareSelectedIndex = 0;
					collectionContext = oldContext;
				}

				if (this.Rates.Count == 1 && currentItem.Rate == null)
				{
					var oldContext = collectionContext;
					this.CollectionContext = TriplogCollectionContext.Rates;
					this.ContextAwareSelectedIndex = 0;
					collectionContext = oldContext;
				}
			}

			// Additions are matched to the item and backed up before the item's own clone is
			// taken, so both backups describe the same state.
			PrepareAdditions();
			currentItem.BackupAdditions();

			this.backup = (Models.Triplog.Triplog)currentItem.Clone();
			currentItem.SetBackup(ref this.backup);

			// Turned off last, so the edits made during setup are not tracked as changes.
			currentItem.SuppresTrackEvent = false;

			return result;
		}

		/// <summary>
		/// Thin wrapper that only toggles Loading around the data manager call.
		/// </summary>
		public async Task<TriplogResult> GetTriplogItemByIdAsync(int id)
		{
			var result = new TriplogResult();

			Loading = true;

			result = await dManager.GetTriplogItemByIdAsync(id);

			Loading = false;

			return result;
		}

		public async Task<BaseResult> CancelCurrentItemAsync(bool force = false, bool preserveRegistration = true)
		{
			var result = new BaseResult();
			result.StatusCode = HttpStatusCode.OK;

			if (currentItem == null)
			{
				return result;
			}

			// Unsaved changes without force return Redirect with a warning and change nothing; the
			// caller can confirm and call again with force set.
			if (!force && !currentItem.Equals())
			{
				result.StatusCode = HttpStatusCode.Redirect;
				result.Title = StringService.Warning;
				result.Error = StringService.RegisterNotSaved;
				return result;
			}


			if (preserveRegistration)
			{
				if (currentItem.Id > 0)
				{
					// The backup has an Id above zero, so SetCurrentItemAsync fetches the entry
					// from the server again rather than using the clone's fields.
					var setResult = await SetCurrentItemAsync(backup);
				}
				else
				{
					var setResult = await CreateNewAsync();
				}
			}
			else
			{
				// With preserveRegistration false, the editor is left without an item.
				CurrentItem = null;
			}

			return result;
		}

		public async Task<SaveTriplogResult> SaveCurrentItemAsync()
		{
			var result = new SaveTriplogResult();

			TriplogValidationResult valid = null;
			// The validator fills valid by ref and may adjust the item.
			RegistrationRules.Instance.Validate(ref valid, ref currentItem);
			if (valid.Valid)
			{
				result = await dManager.SaveTriplogAsync(currentItem);

				if (result.StatusCode == HttpStatusCode.OK)
				{
					// The saved project becomes the default for the next new entry, except while
					// impersonating.
					if (!Settings.Instance.IsImpersonated)
					{
						Settings.Instance.LastUsedTriplogProjectId = currentItem.Project.Id;
						Settings.Instance.FlushIndices();
					}

					await GetTriplogItemsAsync(true);

					// Forced, so the unsaved-changes check is skipped. Depending on the item's Id,
					// it is reloaded or a blank entry is started.
					await CancelCurrentItemAsync(true);
				}
			}
			else
			{
				// Validation failures return NotAcceptable with the validator's message; its code
				// goes into Id and its map point Id into MapPointId.
				result.Title = StringService.Error;
				result.Error = valid.Error;
				result.StatusCode = System.Net.HttpStatusCode.NotAcceptable;
				result.Id = valid.Code;
				result.MapPointId = valid.MapPointId;
			}

			return result;
		}

		public async Task<BaseResult> DeleteTriplogItemAsync(int id)
		{
			var result = new BaseResult();

			result = await dManager.DeleteTriplogAsync(id);

			if (result.StatusCode == HttpStatusCode.OK)
			{
				// The overview list is reloaded only after a successful delete.
				await GetTriplogItemsAsync(true);
			}

			return result;
		}

		#region Additions

		public async Task<BaseResult> GetTriplogAdditionsAsync(bool force = false)
		{
			var result = new TriplogAdditionResult();
			result.StatusCode = HttpStatusCode.OK;

			if (this.Additions != null && this.Additions.Count > 0 && !force)
			{
				result.StatusCode = HttpStatusCode.OK;
				return result;
			}

			Loading = true;

			result = await dManager.GetTriplogAdditionsAsync();

			if (result.StatusCode == HttpStatusCode.OK)
			{
				// In the sort below, false orders before true, so additions without an amount come
				// first.
				this.Additions.Clear();

				//deoenigen Felder anzeigen bei denen der Amount nicht eingegeben werden muss
				result.Items.Sort((x, y) => x.HasAmount.CompareTo(y.HasAmount));

				for (int i = 0; i < result.Items.Count; i++)
				{
					this.Additions.Add(result.Items[i]);
				}
			}

			OnPropertyChanged("Additions");

			Loading = false;

			return result;
		}

		/// <summary>
		/// Turns the shared Additions list into an editable view of the current item. Entries the
		/// item has, matched by Id, are selected and take its comment and amount; the others are
		/// reset. Each entry then gets a clone as backup, so its Equals() later reports edits.
		/// </summary>
		private void PrepareAdditions()
		{
			TriplogAddition backup = null;
			for (int i = 0; i < Additions.Count; i++)
			{
				var existing = currentItem.Additions.FirstOrDefault(x => x.Id == Additions[i].Id);
				if (existing != null)
				{
					Additions[i].IsSelected = true;
					Additions[i].Comment = existing.Comment;
					Additions[i].Amount = existing.Amount;
				}
				else
				{
					Additions[i].Reset();
				}

				backup = (TriplogAddition)Additions[i].Clone();
				Additions[i].SetBackup(ref backup);
			}
		}

		public BaseResult ResetAdditions(bool force = false)
		{
			var result = new BaseResult();
			result.StatusCode = HttpStatusCode.OK;

			if (force)
			{
				// Forcing restores the item's additions from its backup and rebuilds the editable
				// list. Without force, nothing is reset: Redirect reports that at least one entry
				// differs from its backup, and OK that none does.
				currentItem.RestoreAdditionsBackup();
				PrepareAdditions();
			}
			else
			{
				for (int i = 0; i < Additions.Count; i++)
				{
					if (!Additions[i].Equals())
					{
						result.StatusCode = HttpStatusCode.Redirect;
						result.Title = StringService.AlertInformation;
						result.Error = StringService.UnsavedMachinesChangesWillBeLost;
						return result;
					}
				}
			}

			return result;
		}

		public BaseResult SaveAdditions()
		{
			var result = new BaseResult();
			result.StatusCode = HttpStatusCode.OK;

			bool error = false;

			var commentsMissing = 0;
			var quantityMissing = 0;

			// Only selected additions are checked. A single entry can count as missing both a
			// quantity and a comment.
			for (int i = 0; i < Additions.Count; i++)
			{
				if (Additions[i].IsSelected)
				{
					if (Additions[i].HasAmount && Additions[i].Amount <= 0)
					{
						error = true;
						quantityMissing += 1;
					}
					if (Additions[i].IsCommentRequired)
					{
						if (string.IsNullOrEmpty(Additions[i].Comment) || string.IsNullOrEmpty(Additions[i].Comment))
						{
							error = true;
							commentsMissing += 1;
						}
					}
				}
			}

			if (!error)
			{
				// On success, the item's additions are replaced by new copies of the selected
				// entries, each with its own backup. Unselected entries lose their comments, and
				// the list is prepared again against the new state.
				currentItem.Additions.Clear();

				for (int i = 0; i < Additions.Count; i++)
				{
					if (Additions[i].IsSelected)
					{
						var newItem = new Models.Triplog.TriplogAddition { Id = Additions[i].Id, Name = Additions[i].Name, Comment = Additions[i].Comment, IsCommentRequired = Additions[i].IsCommentRequired, Amount = Additions[i].Amount, HasAmount = Additions[i].HasAmount };
						currentItem.Additions.Add(newItem);
						var backup = (Models.Triplog.TriplogAddition)newItem.Clone();
						newItem.SetBackup(ref backup);
					}
					else
					{
						Additions[i].Comment = string.Empty;
					}


				}

				this.PrepareAdditions();
				currentItem.BackupAdditions();
			}
			else
			{
				result.StatusCode = HttpStatusCode.NotAcceptable;
				result.Title = StringService.AlertInformation;
				// Missing quantities take precedence in the message; the text is singular or
				// plural and includes the count. Example: 2 quantities and 1 comment missing gives
				// the plural quantity message with 2. The two count properties become 1 and 2.
				if (quantityMissing > 0)
				{
					result.Error = string.Format(quantityMissing > 1 ? StringService.QuantitiesMissing : StringService.QuantityMissing, quantityMissing);
				}
				else if (commentsMissing > 0)
				{
					result.Error = string.Format(commentsMissing > 1 ? StringService.CommentsMissing : StringService.CommentMissing, commentsMissing);
				}
				else
				{
					result.Error = StringService.UnexpectedError;
				}

				MissingAdditionsCommentCount = commentsMissing;
				MissingAdditionsQuantityCount = quantityMissing;
			}

			// Runs on success and failure alike: the whole item is compared with the backup from
			// SetCurrentItemAsync and the result is passed to Track.
			var unchanged = currentItem.Equals(this.backup);

			currentItem.Track(ref unchanged);

			return result;
		}

		#endregion

		private void Reset()
		{
			// Existing collections are cleared rather than replaced, so views bound to them keep
			// valid references. The current item, its backup, the picker state and the sync stamps
			// are not touched.
			if (triplogs == null)
			{
				triplogs = new ObservableCollection<Models.Triplog.Triplog>();
			}
			else
			{
				triplogs.Clear();
			}

			if (rates == null)
			{
				rates = new ObservableCollection<INamed>();
			}
			else
			{
				rates.Clear();
			}

			if (workDescriptions == null)
			{
				workDescriptions = new ObservableCollection<INamed>();
			}
			else
			{
				workDescriptions.Clear();
			}

			if (additions == null)
			{
				additions = new ObservableCollection<TriplogAddition>();
			}
			else
			{
				additions.Clear();
			}

			if (currentSubprojects == null)
			{
				currentSubprojects = new ObservableCollection<INamed>();
			}
			else
			{
				currentSubprojects.Clear();
			}

			if (subProjects == null)
			{
				subProjects = new ObservableCollection<INamed>();
			}
			else
			{
				subProjects.Clear();
			}

			if (localProjects == null)
			{
				localProjects = new ObservableCollection<ProjectBase>();
			}
			else
			{
				localProjects.Clear();
			}

			if (localOrders == null)
			{
				localOrders = new ObservableCollection<Order>();
			}
			else
			{
				localOrders.Clear();
			}

			Broker.Subscribe(this, NotificationType.NewTriplogsEntryCreated, NotificationType.TriplogsEntryUpdated, NotificationType.NewOrderRegistrationCreated);
		}

		public override void Clear()
		{
			Reset();
		}

		/// <summary>
		/// isMultiChoice is not used. The current context is applied again with its search term
		/// kept, and the filtered list is returned.
		/// </summary>
		public override IList<INamed> Rebuild(bool isMultiChoice)
		{
			this.RebuildInternal();

			return ContextAwareCollection;
		}

		private void RebuildInternal()
		{
			var s = ContextAwareSearchTerm;
			this.CollectionContext = collectionContext;
			this.ContextAwareSearchTerm = s;
		}

		/// <summary>
		/// Cache sync times seen at the last rebuild of Projects and of the subproject lists; both
		/// start at the DateTime default, so the first read after a cache sync rebuilds.
		/// </summary>
		private DateTime syncTimeProjects;
		private DateTime syncTimeSubProjects;
		protected override void HandleLocalPush(PushNotification message)
		{
			// The type is copied to a local because RaisePulseUpdate takes it by ref. Posting to
			// SynchronizationContext runs the update on that context rather than on the thread
			// that delivered the push.
			var notif = message.Type;
			SynchronizationContext.Post((o) =>
			{
				RaisePulseUpdate(ref notif);
			}, null);
		}
	}
}

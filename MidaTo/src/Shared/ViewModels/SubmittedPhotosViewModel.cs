/*
 * Keeps the state behind a submitted-photos screen: the project, order and subproject lists drawn
 * from the local cache, a search-filtered picker list, the active photo filter and the photos it
 * returned. The picker works in two steps. Setting CollectionContext builds the unfiltered list
 * for projects or subprojects. ContextAwareSearchTerm then narrows what ContextAwareCollection
 * returns, and ContextAwareSelectedIndex maps a picked row back into the filter.
 * GetInitializeAsync loads the lists, seeds the filter and fetches photos. Each successful fetch
 * stores a clone of the filter as a backup, which CancelFilterAsync can restore.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using MidaTo.Shared.Models;
using MidaTo.Shared.Models.SubmittedPhoto;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Shared.LocalCache;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Orders;

namespace MidaTo.Shared.ViewModels
{
	/// <summary>
	/// Singleton view model; its constructor subscribes to the broker for the two submitted-photo
	/// sync notification types, which arrive through HandleLocalPush.
	/// </summary>
	public class SubmittedPhotosViewModel : PushListenerViewModel
	{
		#region Private Fields

		private ObservableCollection<INamed> projects;
		private ObservableCollection<INamed> orders;
		private ObservableCollection<INamed> subProjects;
		private ObservableCollection<INamed> currentSubprojects;
		private ObservableCollection<MidaTo.Shared.Models.Projects.PhotoBucket> submittedPhotos;

		/// <summary>
		/// Cache sync stamps last copied into projects and subProjects; when they differ from the
		/// cache's stamp, the getters rebuild their lists.
		/// </summary>
		private DateTime syncTimeProjects;
		private DateTime syncTimeSubProjects;

		private SubmittedPhotoFilter filter;
		/// <summary>
		/// Clone of the filter taken after each successful photo fetch; CancelFilterAsync restores
		/// the filter from it.
		/// </summary>
		private SubmittedPhotoFilter filterBackup;

		private MidaTo.Shared.Models.Projects.PhotoBucket currentItem;

		/// <summary>
		/// Unfiltered picker list for the current context, with an "All" entry at index 0; the
		/// getter applies the search term to it.
		/// </summary>
		private ObservableCollection<INamed> contextAwareCollection;
		private SubmitedPhotoCollectionContext collectionContext;
		private string contextAwareSearchTerm;
		/// <summary>
		/// Last accepted search term, so the setter can ignore values that differ from it only by
		/// letter case.
		/// </summary>
		private string lastContextAwareSearchTerm;

		private int contextAwareSelectedIndex;

		/// <summary>
		/// Holds the "no photos" text from the last empty fetch, or null after a fetch that
		/// returned items.
		/// </summary>
		public string LoadPhotosMessage;

		#endregion Private Fields

		#region Public Properties

		public ObservableCollection<INamed> Projects
		{
			// Returns a new collection on every read: active cached projects, then orders when the
			// orders module is on. Clearing the projects field forces a reload from the cache on
			// the next read, which several methods rely on.
			get
			{
				var result = new ObservableCollection<INamed>();

				if (projects == null || projects.Count == 0 || syncTimeProjects != cache.SyncTimeProject)
				{
					projects = new ObservableCollection<INamed>(cache.Projects.Where(x => x.IsActive));
					this.syncTimeProjects = cache.SyncTimeProject;
				}

				for (int i = 0; i < projects.Count; i++)
				{
					result.Add(projects[i]);
				}

				if (RegistrationRules.Instance.UseOrdersModule)
				{
					for (int i = 0; i < orders.Count; i++)
					{
						result.Add(orders[i]);
					}
				}

				return result;
			}
			set
			{
				SetProperty(ref this.projects, value);
			}
		}

		public ObservableCollection<INamed> CurrentSubprojects
		{
			get
			{
				// Rebuilt when empty or when the subproject sync stamp has moved; the children
				// come from the Project in Projects whose Id matches filter.Project. If the match
				// is an order rather than a Project, the cast gives null and the list stays empty.
				if (currentSubprojects == null || currentSubprojects.Count == 0 || syncTimeSubProjects != cache.SyncTimeSubProject)
				{
					if (currentSubprojects == null)
					{
						currentSubprojects = new ObservableCollection<INamed>();
					}
					else
					{
						currentSubprojects.Clear();
					}

					// Reading SubProjects here also refreshes syncTimeSubProjects, but only when
					// filter and filter.Project are set, because of short-circuit evaluation.
					if (filter != null && filter.Project != null && SubProjects != null)
					{
						var project = Projects.FirstOrDefault(x => x.Id == filter.Project.Id) as MidaTo.Shared.Models.Projects.Project;
						if (project != null)
						{
							for (int i = 0, count = project.Count; i < count; i++)
							{
								currentSubprojects.Add(project[i]);
							}
						}
					}
				}

				return currentSubprojects;
			}
			set
			{
				SetProperty(ref this.currentSubprojects, value);
			}
		}

		private ObservableCollection<INamed> SubProjects
		{
			get
			{
				// Keeps only cached subprojects whose ProjectId belongs to an entry in Projects,
				// so subprojects of inactive projects are left out.
				if (subProjects == null || subProjects.Count == 0 || syncTimeSubProjects != cache.SyncTimeSubProject)
				{
					subProjects = new ObservableCollection<INamed>(cache.SubProjects.Where(x => Projects.Select(proj => proj.Id).Contains(x.ProjectId)));
					this.syncTimeSubProjects = cache.SyncTimeSubProject;
				}

				return subProjects;
			}
		}

		public SubmittedPhotoFilter Filter
		{
			get
			{
				return filter;
			}
			set
			{
				SetProperty(ref filter, value);
			}
		}

		public ObservableCollection<MidaTo.Shared.Models.Projects.PhotoBucket> SubmittedPhotos
		{
			get
			{
				return submittedPhotos;
			}
			set
			{
				SetProperty(ref submittedPhotos, value);
			}
		}

		public MidaTo.Shared.Models.Projects.PhotoBucket CurrentItem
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
			set
			{
				contextAwareCollection = value;
			}

			// An empty or null term returns the stored list itself; any other term returns a new
			// filtered copy.
			get
			{
				if (string.IsNullOrEmpty(contextAwareSearchTerm))
				{
					return this.contextAwareCollection;
				}

				// Matches case-insensitive substrings with the invariant culture. For example, the
				// term "ab" keeps a row named "Slab". Rows with Id int.MinValue and rows marked
				// LogicAttributeIsSelected are always kept. In the projects context, the Number
				// also counts as a match except on the Id -1 "All" row.
				var searchOptions = System.Globalization.CompareOptions.IgnoreCase;
				if (collectionContext == SubmitedPhotoCollectionContext.Projects)
				{
					return new ObservableCollection<INamed>(
						contextAwareCollection.Where(
							x => invariantCulture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, searchOptions) >= 0
							|| ((x as ProjectBase)?.Number != null && x.Id != -1 && invariantCulture.CompareInfo.IndexOf((x as ProjectBase).Number, contextAwareSearchTerm, searchOptions) >= 0)
							|| x.Id == int.MinValue || x.LogicAttributeIsSelected));
				}
				else
				{
					return new ObservableCollection<INamed>(
						contextAwareCollection.Where(
							x => invariantCulture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, searchOptions) >= 0
							|| x.Id == int.MinValue || x.LogicAttributeIsSelected));
				}
			}
		}

		public SubmitedPhotoCollectionContext CollectionContext
		{
			get
			{
				return collectionContext;
			}

			set
			{
				// Changing the context clears the search term first, so the rebuilt list starts
				// unfiltered.
				SetProperty(ref collectionContext, value);

				ContextAwareSearchTerm = string.Empty;

				switch (collectionContext)
				{
					case SubmitedPhotoCollectionContext.Projects:

						// Clearing the cached projects makes the Projects getter below reload them
						// from the cache.
						projects.Clear();

						var list = new ObservableCollection<INamed>(this.Projects);
						// Id -1 marks the "All" row; the selection code turns it into a null
						// filter value.
						list.Insert(0, new MidaTo.Shared.Models.Projects.Project { Id = -1, Name = StringService.All });
						this.contextAwareCollection = list;
						break;

					case SubmitedPhotoCollectionContext.SubProjects:
						var list2 = new ObservableCollection<INamed>();

						if (filter != null && filter.Project != null)
						{
							list2 = new ObservableCollection<INamed>(this.CurrentSubprojects);
						}
						else
						{
							list2 = new ObservableCollection<INamed>(this.SubProjects);
						}

						list2.Insert(0, new MidaTo.Shared.Models.Projects.SubProject { Id = -1, Name = StringService.All });
						this.contextAwareCollection = list2;
						break;
				}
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
				// Compares without regard to case, so "Abc" after "abc" is ignored and the stored
				// term keeps its old casing. Only a real change raises change notifications for
				// both the term and ContextAwareCollection.
				if (string.Compare(lastContextAwareSearchTerm, value, true) != 0)
				{
					SetProperty(ref contextAwareSearchTerm, value);

					this.OnPropertyChanged("ContextAwareCollection");
					this.lastContextAwareSearchTerm = contextAwareSearchTerm;
				}
			}
		}

		public int ContextAwareSelectedIndex
		{
			get
			{
				return this.contextAwareSelectedIndex;
			}
			set
			{
				// Negative indexes, such as an empty selection, are ignored.
				if (value < 0)
				{
					return;
				}

				SetProperty(ref contextAwareSelectedIndex, value);

				ObservableCollection<INamed> list = null;

				var idx = -1;
				// The index refers to the filtered list the picker shows, so the item is read
				// there first. It is then found by Id in a freshly rebuilt unfiltered list.
				var contextItem = this.ContextAwareCollection[this.contextAwareSelectedIndex];

				switch (collectionContext)
				{
					case SubmitedPhotoCollectionContext.Projects:
						projects.Clear();

						var projectsList = new ObservableCollection<INamed> (this.Projects);
						projectsList.Insert(0, new MidaTo.Shared.Models.Projects.Project { Id = -1, Name = StringService.All });

						if (RegistrationRules.Instance.UseOrdersModule)
						{
							for (int i = 0; i < orders.Count; i++)
							{
								projectsList.Add(orders[i]);
							}
						}

						list = projectsList;

						break;

					case SubmitedPhotoCollectionContext.SubProjects:
						var list2 = new ObservableCollection<INamed>();

						if (filter != null && filter.Project != null)
						{
							list2 = new ObservableCollection<INamed>(this.CurrentSubprojects);
						}
						else
						{
							list2 = new ObservableCollection<INamed>(this.SubProjects);
						}

						list2.Insert(0, new MidaTo.Shared.Models.Projects.SubProject { Id = -1, Name = StringService.All });
						list = list2;
						break;
				}

				if (list != null)
				{
					var itemFound = list.FirstOrDefault(x => x.Id == contextItem.Id);
					if (itemFound != null)
					{
						idx = list.IndexOf (itemFound);
					}
				}

				if (idx > -1)
				{
					var item = list[idx];
					switch (collectionContext)
					{
						case SubmitedPhotoCollectionContext.Projects:
							// The subproject list is cleared when the project changes, when "All"
							// is picked, or when an order is picked, so CurrentSubprojects
							// rebuilds on its next read.
							bool newProject = filter.Project == null || (filter.Project != null && item.Id != filter.Project.Id);

							var project = item.Id == -1 ? null : item as ProjectBase;
							filter.Project = project;

							if (project == null || project.IsOrder)
							{
								newProject = true;
							}
							if (newProject)
							{
								currentSubprojects.Clear();
							}

							// A subproject that does not belong to the newly chosen project is
							// dropped from the filter.
							if (filter.SubProject != null && CurrentSubprojects.FirstOrDefault(x => x.Id == filter.SubProject.Id) == null)
							{
								filter.SubProject = null;
							}
							break;

						case SubmitedPhotoCollectionContext.SubProjects:
							filter.SubProject = item.Id == -1 ? null : item as MidaTo.Shared.Models.Projects.SubProject;
							// Picking a subproject while no project is selected also fills in its
							// parent. This happens only when that parent in Projects is a Project,
							// not an order.
							if (filter.Project == null && filter.SubProject != null)
							{
								var phase = Projects.FirstOrDefault(x => x.Id == filter.SubProject.ProjectId);
								if (phase != null)
								{
									filter.Project = phase as MidaTo.Shared.Models.Projects.Project;
								}
							}
							break;
					}
				}
			}
		}

		#endregion Public Properties

		#region Singleton

		private static SubmittedPhotosViewModel instance;

		public static SubmittedPhotosViewModel Instance
		{
			get
			{
				if (instance == null)
				{
					// Double-checked locking, so only one instance is created even under
					// concurrent first access.
					lock (syncRoot)
					{
						if (instance == null)
						{
							instance = new SubmittedPhotosViewModel();
						}
					}
				}

				// Every read of Instance registers it as the settings' top listener, not just the
				// first read.
				Settings.Instance.TopListener = instance;

				return instance;
			}
		}

		private SubmittedPhotosViewModel()
		{
			this.Reset();
		}

		public async Task<BaseResult> GetInitializeAsync(int projectId = -1, int subProjectId = -1)
		{
			// The projects and subprojects downloads run in parallel, and only when the cache is
			// empty. The first result that is not OK is returned at once, and orders, the filter
			// and the photos are left untouched.
			this.Loading = true;

			var tasks = new List<Task<BaseResult>>();

			if (cache.Projects.Count == 0)
			{
				tasks.Add(GetProjectsAsync());
			}

			if (RegistrationRules.Instance.SubProject && CollectionCache.Instance.SubProjects.Count == 0)
			{
				tasks.Add(GetSubprojectsAsync());
			}

			var results = await Task.WhenAll(tasks);
			for (int i = 0; i < results.Length; i++)
			{
				if (results[i].StatusCode != System.Net.HttpStatusCode.OK)
				{
					return results[i];
				}
			}

			if (RegistrationRules.Instance.UseOrdersModule)
			{
				await this.GetOrdersAsync();
			}

			// A fresh filter replaces any earlier one. A project Id that is not found leaves
			// filter.Project null. The subproject is only looked up when the project is a Project
			// with subprojects.
			filter = new SubmittedPhotoFilter();

			if (projectId != -1)
			{
				var project = Projects.FirstOrDefault(x => x.Id == projectId) as ProjectBase;
				filter.Project = project;

				if (filter.Project != null && filter.Project is MidaTo.Shared.Models.Projects.Project)
				{
					if ((filter.Project as MidaTo.Shared.Models.Projects.Project).HasSubProjects)
					{
						if (subProjectId != -1)
						{
							filter.SubProject = ((MidaTo.Shared.Models.Projects.Project)project).FirstOrDefault(x => x.Id == subProjectId);
						}
					}
				}
			}

			// Forced, so the photo list is cleared and refilled for the new filter.
			var photosResult = await GetSubmittedPhotosAsync(true);
			this.Loading = false;

			return photosResult;
		}

		public async Task<BaseResult> GetProjectsAsync(bool force = false)
		{
			this.Loading = true;

			BaseResult result = new BaseResult();
			// Without force, returns OK as soon as Projects has any entry, including orders alone,
			// without contacting the cache.
			if (Projects.Count > 0 && !force)
			{
				Loading = false;
				result.StatusCode = System.Net.HttpStatusCode.OK;
				return result;
			}

			result = await cache.GetProjectsAsync(false);
			if (result.StatusCode == System.Net.HttpStatusCode.OK)
			{
				// The fetch refreshes the cache; clearing the local copy makes the Projects getter
				// rebuild from it.
				projects.Clear();
			}

			this.OnPropertyChanged("Projects");
			this.Loading = false;

			return result;
		}

		public async Task<BaseResult> GetOrdersAsync(bool force = false)
		{
			this.Loading = true;

			var result = new OrderResult();
			if (orders.Count > 0 && !force)
			{
				Loading = false;
				result.StatusCode = System.Net.HttpStatusCode.OK;
				return result;
			}

			// Each order's name gets an asterisk prefix before it is stored, so "Bridge" shows as
			// "*Bridge" in the combined Projects list.
			result = await cache.GetOrdersAsync(true);
			if (result.StatusCode == System.Net.HttpStatusCode.OK)
			{
				orders.Clear();

				for (int i = 0; i < result.Items.Count; i++)
				{
					result.Items[i].Name = string.Format("*{0}", result.Items[i].Name);
					orders.Add(result.Items[i]);
				}
			}

			this.OnPropertyChanged("Projects");
			this.Loading = false;

			return result;
		}

		public async Task<BaseResult> GetSubprojectsAsync(int projectId = -1, bool force = false)
		{
			var result = new SubProjectsResult();
			// Reading SubProjects here may rebuild it from the cache before the emptiness check.
			if (this.SubProjects != null && this.SubProjects.Count > 0 && !force)
			{
				Loading = false;
				result.StatusCode = System.Net.HttpStatusCode.OK;
				return result;
			}

			this.Loading = true;
			result = await cache.GetSubprojectsAsync(projectId, false);
			if (result.StatusCode == System.Net.HttpStatusCode.OK)
			{
				// With a project Id, only the current-subproject list is cleared, and the getter
				// is read to refill it at once. Without one, the full subproject list is cleared
				// so it rebuilds on its next read.
				if (projectId > -1)
				{
					if (this.SubProjects != null && this.SubProjects.Count > 0)
					{
						currentSubprojects.Clear();
						var ignore = this.CurrentSubprojects;
					}
				}
				else
				{
					subProjects.Clear();
				}
			}

			this.OnPropertyChanged("Projects");
			this.Loading = false;

			return result;
		}

		/// <summary>
		/// Groups the subprojects by ProjectId into temporary Project objects. For each group with
		/// a matching entry in projects, it replaces that project's children with the group's
		/// distinct members. Groups with no matching project are dropped.
		/// </summary>
		private void CombineSubProjects(ref ObservableCollection<MidaTo.Shared.Models.Projects.Project> projects, ref ObservableCollection<INamed> subprojects)
		{
			var dict = new Dictionary<int, MidaTo.Shared.Models.Projects.Project>();
			for (int i = 0; i < subprojects.Count; i++)
			{
				var subProject = subprojects[i] as MidaTo.Shared.Models.Projects.SubProject;
				MidaTo.Shared.Models.Projects.Project proj;
				dict.TryGetValue(subProject.ProjectId, out proj);
				if (proj == null)
				{
					proj = new MidaTo.Shared.Models.Projects.Project();
					proj.Id = subProject.ProjectId;
					dict.Add(proj.Id, proj);
				}
				if (!proj.Contains(subProject))
				{
					proj.Add(subProject);
				}
			}

			var count = dict.Values.Count;
			var arr = new MidaTo.Shared.Models.Projects.Project[count];
			dict.Values.CopyTo(arr, 0);
			for (int i = 0; i < count; i++)
			{
				var id = arr[i].Id;

				var info = arr[i];
				var obj = projects.FirstOrDefault(x => x.Id == id);
				if (obj != null)
				{
					obj.Clear();
					for (int j = 0; j < info.Count; j++)
					{
						if (!obj.Contains(info[j]))
						{
							obj.Add(info[j]);
						}
					}
				}
			}

			dict.Clear();
		}
		#endregion Singleton

		public async Task<BaseResult> GetSubmittedPhotosAsync(bool force = false)
		{
			SubmittedPhotoResult result = new SubmittedPhotoResult();
			// Without force, an existing non-empty list is kept and no request is made. A
			// non-forced fetch onto an empty list appends to it.
			if (SubmittedPhotos != null && SubmittedPhotos.Count > 0 && !force)
			{
				result.StatusCode = System.Net.HttpStatusCode.OK;
			}
			else
			{
				if (filter == null)
				{
					filter = new SubmittedPhotoFilter();
				}

				// -1 tells the data manager that no project or subproject is selected.
				result = await DataManager.GetSubmittedPhotosAsync(filter.FromDate, filter.ToDate, filter.Project == null ? -1 : filter.Project.Id, filter.SubProject == null ? -1 : filter.SubProject.Id, filter.IncludeForms);
				if (result.StatusCode == System.Net.HttpStatusCode.OK)
				{
					if (force)
					{
						SubmittedPhotos.Clear();
					}

					var count = result.Items.Count;
					if (count == 0)
					{
						// The date suffix depends on the range. Equal dates that are today give
						// "(today)" in short form, equal dates on another day give that one date,
						// and a range gives "(from-to)" on a new line. The suffix is added only
						// when both dates are set. For example: the no-photos text, a space, then
						// the suffix.
						var extra = string.Empty;
						if (filter.FromDate.HasValue && filter.ToDate.HasValue)
						{
							if (filter.FromDate.Value == filter.ToDate.Value)
							{
								if (filter.FromDate.Value == DateTime.Today)
								{
									extra = string.Format("({0})", StringService.TodayShort.ToLower());
								}
								else
								{
									extra = string.Format("({0})", TimeHelper.DisplayDateFormat(filter.FromDate.Value));
								}
							}
							else
							{
								extra = string.Format("\n({0}-{1})", TimeHelper.DisplayDateFormat(filter.FromDate.Value), TimeHelper.DisplayDateFormat(filter.ToDate.Value));
							}
						}

						result.Error = string.Format("{0}{1}{2}", StringService.NoPhotosInSelection, string.IsNullOrEmpty(extra) ? "" : " ", extra);
						this.LoadPhotosMessage = result.Error;
					}
					else
					{
						for (int i = 0; i < count; i++)
						{
							SubmittedPhotos.Add(result.Items[i]);
						}

						this.LoadPhotosMessage = null;
					}
					this.OnPropertyChanged("SubmittedPhotos");

					// The backup is taken only after a successful fetch, so it records the last
					// filter that actually produced results.
					filterBackup = (SubmittedPhotoFilter)filter.Clone();
					filter.SetBackup(ref filterBackup);
				}
			}

			return result;
		}

		public BaseResult CancelFilterAsync(bool force = false, bool preserve = true)
		{
			var result = new BaseResult();

			if (!force)
			{
				// Without force, an edited filter (Equals() returns false) is not discarded. A
				// MultipleChoices result with an alert text is returned instead, so the caller can
				// ask the user to confirm.
				if (!filter.Equals())
				{
					result.StatusCode = System.Net.HttpStatusCode.MultipleChoices;
					result.Title = StringService.AlertInformation;
					result.Error = StringService.RegisterNotSaved;

					return result;
				}
			}

			result.StatusCode = System.Net.HttpStatusCode.OK;

			// Restores a clone of the backup, then takes a new clone as the backup, so later edits
			// cannot change the saved copy.
			var backup = filterBackup.Clone();
			filter = backup as SubmittedPhotoFilter;

			filterBackup = (SubmittedPhotoFilter)filter.Clone();
			filter.SetBackup(ref filterBackup);

			return result;
		}

		public async Task<BaseResult> SetCurrentItemAsync(MidaTo.Shared.Models.Projects.PhotoBucket item)
		{
			var result = new SubmittedPhotoResult();

			if (item == null)
			{
				throw new System.Exception("Invalid argument");
			}

			this.Loading = true;

			// An item without a geo coordinate or road reference is fetched again by Id. If that
			// fails or returns nothing, CurrentItem keeps its previous value. A complete item is
			// cloned, so edits to CurrentItem do not touch the list entry.
			if ((item.GeoCoordinate == null || item.RoadReference == null))
			{
				result = await dManager.GetSubmittedPhotoByIdAsync(item.Id);
				if (result.StatusCode == System.Net.HttpStatusCode.OK && result.Items != null && result.Items.Count > 0)
				{
					CurrentItem = result.Items[0];
				}
			}
			else
			{
				CurrentItem = (MidaTo.Shared.Models.Projects.PhotoBucket)item.Clone();
				result.StatusCode = System.Net.HttpStatusCode.OK;
			}

			this.OnPropertyChanged("CurrentItem");
			this.Loading = false;

			return result;
		}

		public async Task<BaseResult> RefreshContextAwareCollectionAsync()
		{
			Task<BaseResult> task = null;
			switch (collectionContext)
			{
				case SubmitedPhotoCollectionContext.Projects:
					task = GetProjectsAsync(true);
					break;

				case SubmitedPhotoCollectionContext.SubProjects:
					int selectedProjectId = -1;
					if (filter != null)
					{
						if (filter.Project != null)
						{
							selectedProjectId = filter.Project.Id;
						}
					}
					// Subprojects are reloaded for the selected project, or for all projects (-1)
					// when none is selected.
					task = GetSubprojectsAsync(selectedProjectId, true);

					break;
			}

			var result = await task;

			if (result.StatusCode == System.Net.HttpStatusCode.OK)
			{
				if (collectionContext == SubmitedPhotoCollectionContext.Projects)
				{
					result = await GetOrdersAsync(true);
				}
			}

			// Setting CollectionContext rebuilds the list but clears the search term, so the term
			// is saved first and applied again afterwards.
			var searchTerm = ContextAwareSearchTerm;
			CollectionContext = collectionContext;
			ContextAwareSearchTerm = searchTerm;

			return result;
		}

		private void Reset()
		{
			// Existing collections are cleared rather than replaced, so anything bound to them
			// stays attached.
			if (projects == null)
			{
				projects = new ObservableCollection<INamed>();
			}
			else
			{
				projects.Clear();
			}

			if (orders == null)
			{
				orders = new ObservableCollection<INamed>();
			}
			else
			{
				orders.Clear();
			}

			if (subProjects == null)
			{
				subProjects = new ObservableCollection<INamed>();
			}
			else
			{
				subProjects.Clear();
			}

			if (currentSubprojects == null)
			{
				currentSubprojects = new ObservableCollection<INamed>();
			}
			else
			{
				currentSubprojects.Clear();
			}

			if (submittedPhotos == null)
			{
				submittedPhotos = new ObservableCollection<MidaTo.Shared.Models.Projects.PhotoBucket>();
			}
			else
			{
				submittedPhotos.Clear();
			}

			// Reset runs from both the constructor and Clear, so each call subscribes again.
			Broker.Subscribe(this, NotificationType.SubmittedPhotoSyncProcessCompleted, NotificationType.SubmittedPhotoSyncProcessResult);
		}

		public override void Clear()
		{
			Reset();
		}

		public override IList<INamed> Rebuild(bool isMultiChoice)
		{
			this.RebuildInternal();
			return this.ContextAwareCollection;
		}

		private void RebuildInternal()
		{
			// Same save, rebuild and restore order as in RefreshContextAwareCollectionAsync, but
			// without reloading data.
			var searchTerm = this.ContextAwareSearchTerm;
			this.CollectionContext = this.collectionContext;
			this.ContextAwareSearchTerm = searchTerm;
		}

		protected override void HandleLocalPush(PushNotification message)
		{
			NotificationType typeOfNotification = message.Type;

			// The update is posted to the captured synchronization context instead of running on
			// the thread that delivered the push. The type is copied into a local because
			// RaisePulseUpdate takes it by reference.
			SynchronizationContext.Post(o =>
			{
				this.RaisePulseUpdate(ref typeOfNotification);
			}, null);
		}
	}
}

/*
 * Backs a machines overview screen as one shared view model, holding the category list, a paged
 * list of machines, the selected machine with its paged remarks, and the search terms.
 * GetInitializeAsync clears the filters, then runs the category load and a forced first machine
 * page in parallel and reports the first non-OK result. Machine and remark pages grow by skipping
 * what is already loaded, while a forced load restarts at zero and asks for at least the current
 * count, so the list keeps its length. The category list is rebuilt from the cache whenever the
 * cache's sync time changes, and the getter puts a synthetic entry with Id -1 at the front to
 * stand for all categories.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Machines;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.ViewModels
{
    public class MachinesOverviewViewModel : PushListenerViewModel
    {
		#region Defines
		/// <summary>
		/// Lock used only by the Instance getter's double-checked creation.
		/// </summary>
		private static readonly object syncRoot = new object();

        /// <summary>
        /// Raised with null sender and args after each GetMachinesAsync call that gets past the
        /// busy check, whether or not the load succeeded.
        /// </summary>
        public event EventHandler<EventArgs> MachinesLoadingFinished;
        /// <summary>
        /// Raised after a category change load; HasError is true when the reload failed and the
        /// previous category was put back.
        /// </summary>
        public event EventHandler<LoadedEventArgs> MachinesLoadingByCategoryFinished;
        #endregion Defines

        #region Properties
		private ObservableCollection<INamed> machineCategories;
		public ObservableCollection<INamed> MachineCategories
		{
			get
			{
				// Rebuilds from the cache when the list is empty, holds only the All entry, or the
				// cache's sync time differs from the one stored at the last rebuild; otherwise the
				// existing collection is reused.
				if (this.machineCategories == null || this.machineCategories.Count == 0 || (this.machineCategories.Count == 1 &&
                    this.machineCategories[0].Id == -1) || this.syncTimeMachineCategories != cache.SyncTimeMachineCategories)
				{
					this.machineCategories = new ObservableCollection<INamed>(cache.MachineCategories.ToList());
					this.syncTimeMachineCategories = cache.SyncTimeMachineCategories;
				}

				// The All entry uses Id -1, the same id GetMachinesAsync sends when no category is
				// selected; it is inserted only if not already first, so repeated reads don't
				// stack duplicates.
				MachineCategory all = new MachineCategory()
				{
					Id = -1,
					Name = StringService.All
				};
				if (this.machineCategories.Count > 0)
				{
					if (this.machineCategories[0].Id != -1)
					{
						this.machineCategories.Insert(0, all);
					}
				}
				else
				{
					this.machineCategories.Add(all);
				}

				if (string.IsNullOrEmpty(this.machineCategoriesSearchTerm))
				{
					return this.machineCategories;
				}
				// A non-empty term returns a new collection filtered by case-insensitive substring
				// match under the invariant culture, e.g. "dri" keeps "Drill"; the All entry
				// survives only if its own name matches.
				return new ObservableCollection<INamed>(this.machineCategories.Where(x => this.invariantCulture.CompareInfo.IndexOf(x.Name, this.machineCategoriesSearchTerm, System.Globalization.CompareOptions.IgnoreCase) >= 0));
			}
			private set => this.SetProperty(ref this.machineCategories, value);
		}
		/// <summary>
		/// Cache sync time seen at the last rebuild of machineCategories; a mismatch triggers a
		/// rebuild on the next read.
		/// </summary>
		private DateTime syncTimeMachineCategories;
		private string machineCategoriesSearchTerm;
		public string MachineCategoriesSearchTerm
		{
			get
			{
				return this.machineCategoriesSearchTerm;
			}
			set => this.SetProperty(ref this.machineCategoriesSearchTerm, value);
		}

		/// <summary>
		/// Guard against overlapping GetMachinesAsync calls; only that method sets and clears it.
		/// </summary>
		private bool machinesLoading = false;
		public bool MachinesLoading => machinesLoading;

		private ObservableCollection<FullMachine> machines;
		public ObservableCollection<FullMachine> Machines
		{
			get => machines;
			private set => this.SetProperty(ref this.machines, value);
		}

		/// <summary>
		/// True once a page came back shorter than requested; reset on a forced reload or a failed
		/// load.
		/// </summary>
		private bool machinesForOverviewBottomReached;
		public bool MachinesForOverviewBottomReached
		{
			get => machinesForOverviewBottomReached;
			private set => this.SetProperty(ref this.machinesForOverviewBottomReached, value);
		}

		private MachineCategory selectedCategory;
		public MachineCategory SelectedCategory
		{
			get => selectedCategory;
			set
			{
				this.SetProperty(ref this.selectedCategory, value);
				// Selecting a category clears the category search term, so the next
				// MachineCategories read returns the unfiltered list.
				this.MachineCategoriesSearchTerm = string.Empty;
			}
		}

		private string machineSearchTerm;
		public string MachineSearchTerm
		{
			get
			{
				return this.machineSearchTerm;
			}
			set => this.SetProperty(ref this.machineSearchTerm, value);
		}

		/// <summary>
		/// Set in GetInitializeAsync from the user's role; gates UploadPicture.
		/// </summary>
		private bool canAddMachinePicture;
		public bool CanAddMachinePicture => this.canAddMachinePicture;

		private FullMachine currentItem;
		public FullMachine CurrentItem
		{
			get => currentItem;
			set => this.SetProperty(ref this.currentItem, value);
		}
        #endregion Properties


        #region Constructor
        /// <summary>
        /// Private so instances come only from Instance; Reset prepares empty collections and
        /// subscribes to MachinesUpdated notifications.
        /// </summary>
        private MachinesOverviewViewModel() : base()
        {
			this.Reset();
		}
        #endregion Constructor

        #region Singelton
        /// <summary>
        /// Returns the singleton for MachinesOverview-ViewModel
        /// </summary>
        private static MachinesOverviewViewModel instance;
        public static MachinesOverviewViewModel Instance
		{
			get
			{
				// Double-checked locking: the outer test skips the lock once created, the inner
				// one stops two threads that both saw null from each creating an instance.
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
						{
							instance = new MachinesOverviewViewModel();
						}
					}
				}

				// Runs on every access, not only on creation, so each read of Instance sets it as
				// the settings' TopListener again.
				Settings.Instance.TopListener = instance;

				return instance;
			}
		}
        #endregion Singelton

        #region Methods
        public async Task<BaseResult> GetInitializeAsync()
        {
			BaseResult result = new BaseResult()
			{
				StatusCode = HttpStatusCode.OK
			};

			List<Task<BaseResult>> tasks = new List<Task<BaseResult>>();

			// Backing fields are written directly, bypassing SetProperty for these resets.
			this.selectedCategory = null;
			this.machineSearchTerm = string.Empty;
			this.machineCategoriesSearchTerm = string.Empty;

			// Both loads start before the role check and run concurrently; the machines load is
			// forced, so it starts at offset 0.
			tasks.Add(this.GetMachineCategoriesAsync());
			tasks.Add(this.GetMachinesAsync(true));

			int role = Settings.Instance.UserObject.User.Role;
			// Roles 2 through 5 may add machine pictures.
			this.canAddMachinePicture = role > 1 && role < 6;

			BaseResult[] results = await Task.WhenAll(tasks);
			// Only the first non-OK result in task order is returned, so a category failure hides
			// a machine failure.
			foreach (BaseResult curResult in results)
			{
				if (curResult.StatusCode != HttpStatusCode.OK)
				{
					result = curResult;
					break;
				}
			}

			return result;
		}

		public async Task<BaseResult> GetMachineCategoriesAsync(bool force = false)
		{
			MachineCategoriesResult result = new MachineCategoriesResult();

			// startValue discounts the synthetic All entry, so a list holding only that entry
			// counts as empty; reading MachineCategories may itself rebuild from the cache.
			int startValue = 0;
			if (this.MachineCategories.FirstOrDefault(x => x.Id == -1) != null)
			{
				startValue = 1;
			}

			if (this.MachineCategories == null || this.MachineCategories.Count <= startValue || force)
			{
				this.Loading = true;
				result = await cache.GetMachineCategoriesAsync();
				if (result.StatusCode == HttpStatusCode.OK)
				{
					// On success the local list is emptied, so the next MachineCategories read
					// rebuilds it from cache.MachineCategories.
					this.machineCategories.Clear();
					this.OnPropertyChanged("MachineCategories");
				}
				this.Loading = false;
			}
			else
			{
				// Nothing was fetched; OK tells callers the present list stands.
				result.StatusCode = HttpStatusCode.OK;
			}

			return result;
		}

		public async Task<BaseResult> GetMachinesAsync(bool force = false, int overrideCount = 0, int addedCount = 0)
		{
			FullMachinesResult result = new FullMachinesResult();

			// A call made while another load runs returns NotAcceptable at once and raises no
			// MachinesLoadingFinished.
			if (this.machinesLoading)
			{
				result.StatusCode = HttpStatusCode.NotAcceptable;
				return result;
			}

			this.machinesLoading = true;

			int amount = 10;
			int skipAmount = this.machines.Count;
			// Normally fetches 10 after what is loaded; a forced reload restarts at 0 and takes
			// the larger of the loaded count and 10, e.g. 25 loaded machines refetch as skip 0,
			// take 25.
			if (force)
			{
				skipAmount = 0;
				amount = this.machines.Count > 10 ? this.machines.Count : 10;
				this.MachinesForOverviewBottomReached = false;
			}

			// overrideCount replaces the amount and addedCount is added on top, e.g. forced with
			// 25 loaded and addedCount 1 gives take 26.
			if (overrideCount > 0)
			{
				amount = overrideCount;
			}

			if (addedCount > 0)
			{
				amount += addedCount;
			}

			result = await dManager.GetFilteredMachinesAsync(this.selectedCategory != null ? this.selectedCategory.Id : -1, this.machineSearchTerm,
				skipAmount, amount);

			if (result.StatusCode == HttpStatusCode.OK)
			{
				if (force)
				{
					// Cleared only after a successful response, so a failed forced reload leaves
					// the old list in place.
					this.Machines.Clear();
				}
				for (int i = 0; i < result.Items.Count; i++)
				{
					this.Machines.Add(result.Items[i]);
				}

				// A short page marks the end, e.g. asking for 10 and getting 7.
				if (result.Items.Count < amount)
				{
					this.MachinesForOverviewBottomReached = true;
				}
			}
			else
			{
				this.MachinesForOverviewBottomReached = false;
			}

			// The guard is released before the event fires, so handlers can start another load.
			this.machinesLoading = false;
			this.MachinesLoadingFinished?.Invoke(null, null);
			this.OnPropertyChanged("MachinesForOverview");

			return result;
		}

		public async Task<BaseResult> GetMachinesCategoryChangeAsync(MachineCategory category)
		{
			// Keeps the prior category so a failed reload can restore it; the setter's clearing of
			// the category search term is not undone by the restore.
			MachineCategory previousValue = this.selectedCategory;

			this.SelectedCategory = category;

			// If another machines load is already running this returns NotAcceptable, so the
			// selection is rolled back and HasError is true.
			BaseResult result = await this.GetMachinesAsync(true);

			bool error = result.StatusCode != HttpStatusCode.OK;
			if (error)
			{
				this.SelectedCategory = previousValue;
			}
			this.MachinesLoadingByCategoryFinished?.Invoke(null, new LoadedEventArgs(error));

			return result;
		}

		public async Task<BaseResult> SetCurrentItem(FullMachine machine)
		{
			BaseResult result = new BaseResult()
			{
				StatusCode = HttpStatusCode.OK
			};

			if (machine != null)
			{
				// Assigned to the field, so no CurrentItem change notification is raised here.
				this.currentItem = machine;
				this.currentItem.RemarksFilter = new MachineRemarksFilter();
				this.currentItem.RemarksFilter.Period = new Period()
				{
					Type = PeriodType.LastThreeMonths
				};
				this.currentItem.Remarks = new List<MachineReport>();

				// A failed or empty lookup is ignored; only NumberOfForms is copied from the
				// fetched machine, and the remarks load still runs.
				FullMachinesResult machinesResult = await DataManager.GetFullMachineByIdAsync(machine.Id);
				if(machinesResult.StatusCode == HttpStatusCode.OK)
				{
					FullMachine curMachine = machinesResult.Items.FirstOrDefault();
					if (curMachine != null)
					{
						this.currentItem.NumberOfForms = curMachine.NumberOfForms;
					}
				}

				// The filter targets the machine by Id only; Remarks was emptied above, so
				// GetRemarksAsync skips 0 and loads the first page.
				this.currentItem.RemarksFilter.Machine = new Machine()
				{
					Id = this.currentItem.Id
				};
				await this.GetRemarksAsync();
			}

			return result;
		}

		/// <summary>
		/// Makes the fetched server copy current; if the lookup fails or finds nothing, currentItem
		/// is left as it was and OK is still returned.
		/// </summary>
		public async Task<BaseResult> SetCurrentItem(int id)
		{
			BaseResult result = new BaseResult()
			{
				StatusCode = HttpStatusCode.OK
			};

			FullMachinesResult curResult = await DataManager.GetFullMachineByIdAsync(id);
			if (curResult.StatusCode == HttpStatusCode.OK)
			{
				FullMachine machine = curResult.Items.FirstOrDefault();
				if (machine != null)
				{
					this.currentItem = machine;
					this.currentItem.RemarksFilter = new MachineRemarksFilter();
					this.currentItem.RemarksFilter.Period = new Period()
					{
						Type = PeriodType.LastThreeMonths
					};
					this.currentItem.Remarks = new List<MachineReport>();
					this.currentItem.RemarksFilter.Machine = new Machine()
					{
						Id = this.currentItem.Id
					};

					await this.GetRemarksAsync();
				}
			}
			
			return result;
		}

		/// <summary>
		/// Needs currentItem with a non-null Remarks list, as both SetCurrentItem overloads set up;
		/// the returned result is not checked by them.
		/// </summary>
		public async Task<MachineRemarksResult> GetRemarksAsync(bool force = false, int overrideCount = 0)
		{
			MachineRemarksResult result;

			int skip = this.currentItem.Remarks.Count;
			int pageSize = 20;

			// Pages by 20 after the loaded count; a forced reload starts at 0 and takes the larger
			// of the loaded count and the cache's PageSize, and overrideCount replaces either
			// size.
			if (force)
			{
				skip = 0;
				pageSize = this.currentItem.Remarks.Count > ViewModelBase.cache.PageSize ? this.currentItem.Remarks.Count : ViewModelBase.cache.PageSize;
			}
			if (overrideCount > 0)
			{
				pageSize = overrideCount;
			}

			result = await DataManager.GetMachineRemarksAsync(skip, pageSize, this.currentItem.RemarksFilter);
			if (result.StatusCode == HttpStatusCode.OK)
			{
				if (force)
				{
					// Cleared only after success, so a failed refresh keeps the old remarks.
					this.currentItem.Remarks.Clear();
				}
				if (result.Items.Count > 0)
				{
					this.currentItem.Remarks.AddRange(result.Items);
				}

				// E.g. 20 requested and 12 returned marks the end of the remarks.
				this.currentItem.RemarksBottomReached = result.Items.Count < pageSize;
			}

			return result;
		}

		public async Task<ImagesResult> UploadPicture()
		{
			ImagesResult imageResult = new ImagesResult()
			{
				StatusCode = HttpStatusCode.OK
			};

			// Uploads only when there is a current machine, the user may add pictures and a
			// picture URL is set; otherwise returns OK without doing anything.
			if (this.currentItem != null && this.canAddMachinePicture && this.currentItem.PictureURL != null)
			{
				// PictureURL is read as the source of the image bytes.
				byte[] image = await MediaService.GetBytesAsync(this.currentItem.PictureURL, null);

				if (image == null)
				{
					return imageResult; //Later interpreted as ok
				}

				MidaTo.Shared.Models.DTO.ImageDTO imageDTO = new MidaTo.Shared.Models.DTO.ImageDTO(18, null, null, null,
					null, null, null, null, null, this.currentItem.PictureURL, string.Empty, null, null, null);

				imageResult = await dManager.UploadImageAsync(image, new int[] { this.currentItem.Id }, imageDTO);
				if (imageResult.StatusCode == HttpStatusCode.OK)
				{
					if (!IsOffline)
					{
						string path = imageResult.Urls[0];
						MediaService.DeleteImageFile(path);
					}
					
					// A URL starting with a double quote loses its first and last character, e.g.
					// a 7-character quoted name becomes its 5 inner characters.
					this.currentItem.PictureURL = imageResult.Urls[0].StartsWith("\"") ? imageResult.Urls[0].Substring(1,imageResult.Urls[0].Length-2) : imageResult.Urls[0];
				}
			}

			return imageResult;
		}

		public override void Clear()
		{
			this.Reset();
		}

		/// <summary>
		/// Collections are cleared in place rather than replaced, and MachinesUpdated is subscribed
		/// again on every call.
		/// </summary>
		private void Reset()
		{
			this.selectedCategory = null;
			this.machineSearchTerm = string.Empty;
			this.machineCategoriesSearchTerm = string.Empty;

			if (this.machines == null)
			{
				this.machines = new ObservableCollection<FullMachine>();
			}
			else
			{
				this.machines.Clear();
			}

			if (this.machineCategories == null)
			{
				this.machineCategories = new ObservableCollection<INamed>();
			}
			else
			{
				this.machineCategories.Clear();
			}

			Broker.Subscribe(this, new NotificationType[] { NotificationType.MachinesUpdated });
		}

		public override void Refresh()
		{
		}

		public override void ResetIntermidiateViewState()
		{
		}
		#endregion Methods
	}
}

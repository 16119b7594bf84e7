/*
 * Provides the goods registration state as a single shared instance, reached through Instance. Its
 * list properties rebuild their backing collections from the shared cache when the collection is
 * null or empty, or when its recorded sync time no longer matches the cache's. Categories,
 * products and locations are then filtered per read by the current Mode, category or location. The
 * FenvarixVvs product search is driven by AhlVvsQuery, and LoadingFenvarixVvs reports its loading
 * state through FenvarixVvsLoadingStateChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Goods.Transportation;
using MidaTo.Shared.Models.Goods.Consumption;

using MidaTo.Shared.Models.Machines;

using MidaTo.Shared.Models.Transportation;

using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.ViewModels
{
	public partial class GoodsViewModel : PushListenerViewModel
	{
		/// <summary>
		/// Change notifications for this property are raised from the GoodsCategories, GoodsFlows
		/// and GoodsLocations getters, but only once contextAwareCollection has been assigned.
		/// </summary>
		public partial ObservableCollection<INamed> ContextAwareCollection{ get; set; }
		StatisticsFilter statisticsFilter;
    private ObservableCollection<INamed> contextAwareCollection;
    private string contextAwareSearchTerm;
    private string lastContextAwareSearchTerm;
    private int contextAwareSelectedIndex;
		/// <summary>
		/// Both query fields start empty rather than null, so the first comparison in the
		/// AhlVvsQuery setter has a string on each side.
		/// </summary>
		private string ahlVvsQuery = string.Empty;
		private string lastAhlVvsQuery = string.Empty;

		private int currentCommodityIndex = -1;

		public event OnDateRefreshSuggested DateRefreshSuggested;
		public event EventHandler ItemSaved;
    private int currentProjectIndex;
    private int currentSubProjectIndex;

    private GoodsRegistrationCollectionContext collectionContext;
    private bool hasBarcode;
    private ObservableCollection<ProjectBase> localProjects;
    private ObservableCollection<INamed> subProjects;
    private ObservableCollection<Models.Orders.Order> localOrders;
    private ObservableCollection<SubsequentNavigationOption> subsequentOptions;
    private ObservableCollection<GoodsTransportation> transportations;
    private ObservableCollection<GoodsConsumption> consumptions;
    private ObservableCollection<GoodsProduction> productions;
    private ObservableCollection<GoodsItem> products;
    private ObservableList<GoodsItem> fenvarixVvsProducts;
    private ObservableList<GoodsItem> fenvarixVvsProductsFiltered;
    private bool ahlVvsBottomReached;
    private bool loadingFenvarixVvs;
		
    private ObservableCollection<Location> deliverLocations;
    private ObservableCollection<Location> collectedLocations;
    private ObservableCollection<GoodsStatistics> goodsStatistics;
    private ObservableCollection<Models.Goods.GoodsCategory> goodsCategories;
    private ObservableCollection<Models.GoodsFlow> goodsFlows;
    private ObservableCollection<Models.GoodsLocation> goodsLocations;
    private Models.Goods.GoodsCategory currentGoodsCategory;
    private ObservableCollection<Machine> trailers;

		/// <summary>
		/// The setter keeps the previous value so the event fires only on a real change: setting
		/// true twice raises FenvarixVvsLoadingStateChanged once, with true.
		/// </summary>
		public bool LoadingFenvarixVvs
		{
			get
			{
				return loadingFenvarixVvs;
			}
			private set
			{
				var old = loadingFenvarixVvs;

				SetProperty(ref loadingFenvarixVvs, value);
				if(loadingFenvarixVvs != old)
				{
					RaiseFenvarixVvsLoadingEvent(loadingFenvarixVvs);
				}
			}
		}

		/// <summary>
		/// Clears the selected filter subprojects as well as the filter itself, so both must be
		/// assigned before this is called.
		/// </summary>
		public void ResetStatisticsFilter()
		{
			currentFilterSubprojects.Clear();
			statisticsFilter.Reset();
		}

		private void RaiseFenvarixVvsLoadingEvent(bool ahlLoading)
		{
			// With no subscribers the null-conditional call does nothing.
			FenvarixVvsLoadingStateChanged?.Invoke(ahlLoading);
		}

		GoodsTransportation previousTransportation;

		public ObservableList<GoodsItem> FenvarixVvsProducts
		{
			get
			{
				return fenvarixVvsProducts;
			}
		}

		/// <summary>
		/// A new query is stored and notified first, then compared case-insensitively with the last
		/// handled query. For example, "pipe" after "Pipe" returns early without searching. A
		/// search runs only from three characters on, but shorter queries still become the last
		/// query, so "pi" followed by "pip" does trigger a search.
		/// </summary>
		public string AhlVvsQuery
		{
			get
			{
				return ahlVvsQuery;
			}

			set
			{
				SetProperty(ref ahlVvsQuery, value, nameof(AhlVvsQuery), true);
				if(ahlVvsQuery.Equals(lastAhlVvsQuery, StringComparison.OrdinalIgnoreCase))
				{
					return;
				}

				if(ahlVvsQuery.Length >= 3)
				{
					GetAhslsellVvsProducts(true);
				}

				lastAhlVvsQuery = ahlVvsQuery;
			}
		}

		/// <summary>
		/// The private setter raises no change notification.
		/// </summary>
		public bool AhlVvsBottomReached
		{
			get
			{
				return ahlVvsBottomReached;
			}

			private set
			{
				ahlVvsBottomReached = value;
			}
		}

		// event someone can subscribe to
		//  to get updates when the fenvarix vvs 
		//  service starts or stops being used.
		public event OnFenvarixVVsLoadingStateChanged FenvarixVvsLoadingStateChanged;

		#region Properties
		public ObservableCollection<GoodsTransportation> Transportations {
			get { return transportations; }
			set { SetProperty(ref transportations, value); }
    }
		public ObservableCollection<GoodsConsumption> Consumptions {
			get { return consumptions; }
			set { SetProperty(ref consumptions, value); }
    }
		public ObservableCollection<GoodsProduction> Productions {
			get { return productions; }
			set { SetProperty(ref productions, value); }
		}

		/// <summary>
		/// These end-of-list flags have private setters and raise no notification.
		/// </summary>
		public bool TransportationOverwiewBottomReached { get; private set; }

		public bool ConsumptionOverwiewBottomReached { get; private set; }

		public bool ProductionsOverwiewBottomReached { get; private set; }

		/// <summary>
		/// The getter rebuilds the cached list when needed and puts an Id -1 "All" entry at its
		/// front. Each read then returns a new filtered copy holding that entry plus the categories
		/// whose Production flag matches the mode. For example, ProductionMode and
		/// EditProductionMode keep Production == true, and every other mode keeps Production ==
		/// false.
		/// </summary>
		public ObservableCollection<Models.Goods.GoodsCategory> GoodsCategories
		{
			get
			{
				if (goodsCategories == null || goodsCategories.Count == 0|| syncTimeGoodsCategories != cache.SyncTimeGoodsCategories)
				{
					goodsCategories = new ObservableCollection<Models.Goods.GoodsCategory>(cache.GoodsCategories);
                    syncTimeGoodsCategories = cache.SyncTimeGoodsCategories;
					goodsCategories.Insert(0, new Models.Goods.GoodsCategory() { Id = -1, Name = StringService.All });
				}

				var tmp = new ObservableCollection<Models.Goods.GoodsCategory>( 
				        goodsCategories.Where(x => x.Id == -1 || x.Production == (mode == GoodsMode.EditProductionMode || mode == GoodsMode.ProductionMode)));

				// The FenvarixVvs pseudo-category (Id int.MinValue) is added only in consumption
				// modes, only when the rule is on, and only while online. It is added to the
				// per-call copy, so it never reaches the cached list.
				if(RegistrationRules.Instance.FenvarixVvs && (mode == GoodsMode.EditConsumptionMode || mode == GoodsMode.ConsumptionMode))
				{
					if(AppState == ApplicationState.Online)
					{
						tmp.Add(new Models.Goods.GoodsCategory() { Id = int.MinValue, Name = "FenvarixVvs" });
					}
				}

				// The notification is raised on each read of GoodsCategories, so anything bound to
				// ContextAwareCollection re-reads it whenever categories are read.
				if(contextAwareCollection != null)
				{
					OnPropertyChanged(nameof(ContextAwareCollection));
				}

				return tmp;
			}

			private set
			{
				SetProperty(ref goodsCategories, value);
			}
		}

		/// <summary>
		/// Unlike GoodsCategories, this getter returns the cached collection instance itself, so
		/// changes made through the result affect the cache.
		/// </summary>
		public ObservableCollection<Models.GoodsFlow> GoodsFlows
		{
			get
			{
				if (goodsFlows == null || goodsFlows.Count == 0 || syncTimeGoodsFlows != cache.SyncTimeGoodsFlows)
				{
					goodsFlows = new ObservableCollection<Models.GoodsFlow>(cache.GoodsFlows);
                    syncTimeGoodsFlows = cache.SyncTimeGoodsFlows;
				}
				if (contextAwareCollection != null)
				{
					OnPropertyChanged(nameof(ContextAwareCollection));
				}
				return goodsFlows;
			}
			private set
			{
				SetProperty(ref goodsFlows, value);
			}
	    }

		/// <summary>
		/// Returns the active locations, plus the location whose Id equals locationId when that one
		/// is inactive. This keeps a record's current location listed after it is deactivated. For
		/// example, with locationId 7 and location 7 inactive, it is appended last; with locationId
		/// 0 nothing is added.
		/// </summary>
		public ObservableCollection<Models.GoodsLocation> GoodsLocations
		{
			get
			{
				if (goodsLocations == null || goodsLocations.Count == 0 || syncTimeGoodsLocations != cache.SyncTimeGoodsLocations)
				{
					goodsLocations = new ObservableCollection<Models.GoodsLocation>(cache.GoodsLocations);
                    syncTimeGoodsLocations = cache.SyncTimeGoodsLocations;
				}

				var filtered = new ObservableCollection<Models.GoodsLocation>(goodsLocations.Where(x => x.IsActive).ToList());
				if(locationId != 0
					&& filtered.All(x=> x.Id != locationId)
					)
				{
					var goodsLocation = goodsLocations.FirstOrDefault(x => x.Id == locationId);
					if (goodsLocation != null && !goodsLocation.IsActive)
					{
						filtered.Add(goodsLocation);
					}
				}
				if (contextAwareCollection != null)
				{
					OnPropertyChanged(nameof(ContextAwareCollection));
				}
				return filtered;
			}
			private set
			{
				SetProperty(ref goodsLocations, value);
      }
    }
    
    /// <summary>
    /// Items with a null Category are always left out. The rest are kept when their category's
    /// Production flag matches the mode, and then narrowed to currentGoodsCategory unless that is
    /// null or the Id -1 "All" entry.
    /// </summary>
    public ObservableCollection<GoodsItem> Products
    {
      get {
				if (products == null || products.Count == 0 || syncTimeGoods != cache.SyncTimeGoods)
				{
					products = new ObservableCollection<GoodsItem>(cache.Goods);
                    syncTimeGoods = cache.SyncTimeGoods;
				}

				var modeProducts = new ObservableCollection<GoodsItem>(products.Where(x => x.Category != null && x.Category.Production == (mode == GoodsMode.EditProductionMode || mode == GoodsMode.ProductionMode)));
				if(currentGoodsCategory != null && currentGoodsCategory.Id != -1)
				{
					return new ObservableCollection<GoodsItem>(modeProducts.Where(x => x.Category != null && x.Category.Id == currentGoodsCategory.Id));
				}
				return modeProducts;
			}
			private set
			{
				SetProperty(ref products, value); 
			}
    }

		public ObservableCollection<GoodsStatistics> GoodsStatistics
		{
			get
			{
				return goodsStatistics;
			}

			set
			{
				// The change notification uses nameof(GoodsStatistics), so bindings to
				// GoodsStatistics are notified.
				SetProperty(ref goodsStatistics, value, nameof(GoodsStatistics)); 
			}
		}

		/// <summary>
		/// Only Mode itself is notified; the mode-filtered lists reflect the new mode the next time
		/// they are read.
		/// </summary>
		public GoodsMode Mode
		{
			get
			{
				return mode;
			}

			set
			{
				SetProperty(ref mode, value);
			}
		}

    public GoodsItemBase CurrentItem
		{
			get
			{
				return currentItem;
			}

			private set
			{
				SetProperty(ref currentItem, value);
			}

		}
		
    /// <summary>
    /// Keeps locations with TOG_Delivered true. With a current item that has a project, a location
    /// is left out when its ProjectIds is non-empty and lacks that project: ProjectIds [3,5] with
    /// project 4 is excluded, and an empty ProjectIds is kept. With no current item or project,
    /// every location is excluded. The result is cached, so a later change of currentItem shows
    /// only after a rebuild.
    /// </summary>
    public ObservableCollection<Location> DeliverLocations
		{
			get 
			{
				if ( deliverLocations == null 
					|| deliverLocations.Count == 0 
				    || syncTimeTransportationLocations != cache.SyncTimeTransportationLocations
					)
				{
					var tmp = new List<Location>();
					for (int i = 0; i < cache.TransportationLocations.Count; i++)
					{
						var loc = cache.TransportationLocations[i];
						var exclude = false;

						if (loc != null && loc.TOG_Delivered.HasValue && loc.TOG_Delivered.Value)
						{
							if(currentItem != null && currentItem.Project != null)
							{
								if(loc.ProjectIds.Count > 0 && !loc.ProjectIds.Contains(currentItem.Project.Id))
								{
									exclude = true;
								}
							}
							else
							{
								exclude = true;
							}

							if(!exclude)
							{
								tmp.Add(loc);
							}
						}
					}
					deliverLocations = new ObservableCollection<Location>(tmp);
                    syncTimeTransportationLocations = cache.SyncTimeTransportationLocations;
				}
				return deliverLocations; 
			}
			private set
			{
				SetProperty(ref deliverLocations, value);
			}
		}

    /// <summary>
    /// Keeps locations with TOG_PickedUp true, and null entries are excluded. The project rule
    /// matches DeliverLocations, but here locations are kept when there is no current item or
    /// project.
    /// </summary>
    public ObservableCollection<Location> CollectedLocations
		{
			get 
			{
				if (collectedLocations == null 
				    || collectedLocations.Count == 0 
				    || syncTimeCollectedLocations != cache.SyncTimeTransportationLocations
					)
				{
					var tmp = new List<Location>();
					for (int i = 0; i < cache.TransportationLocations.Count; i++)
					{
						var loc = cache.TransportationLocations[i];
						
						var exclude = false;
						if (loc != null && loc.TOG_PickedUp.HasValue && loc.TOG_PickedUp.Value)
						{
							if(currentItem != null && currentItem.Project != null)
							{
								exclude = loc.ProjectIds.Count > 0 && !loc.ProjectIds.Contains(currentItem.Project.Id);
							}
						}
						else
						{
							exclude = true;
						}
						if(!exclude)
						{
							tmp.Add(loc);
						}
					}
					// Each location list records its own sync time, so rebuilding one does not
					// keep the other from being rebuilt after a new sync.
					collectedLocations = new ObservableCollection<Location>(tmp);
                    syncTimeCollectedLocations = cache.SyncTimeTransportationLocations;
				}
				return collectedLocations;
			}
			private set
			{
				SetProperty(ref collectedLocations, value);
			}
		}

    /// <summary>
    /// Built from the cache's work hour types and refreshed by their sync time.
    /// </summary>
    public ObservableCollection<INamed> ConsumptionTypes
		{
			get 
			{
				if (consumptionTypes == null || consumptionTypes.Count == 0|| syncTimeConsumptionTypes != cache.SyncTimeWorkHourTypes)
				{
					consumptionTypes = new ObservableCollection<INamed>(cache.WorkHourTypes);
                    syncTimeConsumptionTypes = cache.SyncTimeWorkHourTypes;
				}
				return consumptionTypes; 
			}
			private set
			{
				SetProperty(ref consumptionTypes, value);
			}
		}

		public StatisticsFilter StatisticsFilter
		{
			get
			{
				return statisticsFilter;
			}

			private set
			{
				statisticsFilter = value;
			}
		}

		/// <summary>
		/// Read-only; the collection instance is assigned elsewhere.
		/// </summary>
		public ObservableCollection<SubsequentNavigationOption> SubsequentOptions {
			get { return subsequentOptions; }
		}

		public bool HasBarcode
		{
			get
			{
				return hasBarcode;
			}

			private set
			{
				hasBarcode = value;
			}
		}
		#endregion   // Properties

		#region Private methods

		// Constructor
		GoodsViewModel()
		{
			Reset();
		}

    /// <summary>
    /// Each cached list keeps its own stamp, starting at MinValue. A mismatch with the cache's
    /// stamp makes the next read rebuild that list.
    /// </summary>
    private DateTime syncTimeGoodsCategories = DateTime.MinValue;
    private DateTime syncTimeGoodsFlows = DateTime.MinValue;
    private DateTime syncTimeGoodsLocations = DateTime.MinValue;
    private DateTime syncTimeGoods = DateTime.MinValue;
    private DateTime syncTimeConsumptionTypes = DateTime.MinValue;
    private DateTime syncTimeTransportationLocations = DateTime.MinValue;
    private DateTime syncTimeCollectedLocations = DateTime.MinValue;
    private DateTime syncTimeProjects = DateTime.MinValue;
    private DateTime syncTimeSubProjects = DateTime.MinValue;
    private DateTime syncTimeOrders = DateTime.MinValue;
    private DateTime syncTimeMachines = DateTime.MinValue;
    private DateTime syncTimeMachineCategories = DateTime.MinValue;
    private static GoodsViewModel instance;

		// Singleton: http://en.wikipedia.org/wiki/Singleton_pattern
		public static GoodsViewModel Instance
		{
			// Double-checked locking: the unlocked null test skips the lock once the instance
			// exists.
			get
			{
        if (instance == null)
        {
          lock (syncRoot)
          {
            // Need to check again if instance is null
            // because it might have changed after the lock 
            //   if two threads raced for it
            if (instance == null)
            {
              instance = new GoodsViewModel();
            }
          }
				}
				// Every read of Instance, not just the first, makes this view model the settings'
				// TopListener.
				Settings.Instance.TopListener = instance;
				return instance;
			}
    }

    /// <summary>
    /// Read by GoodsLocations; the value 0 adds no extra inactive location.
    /// </summary>
    private int locationId;
    private ObservableCollection<INamed> currentSubprojects;
    private ObservableCollection<INamed> currentFilterSubprojects;
    private string machinesCategoriesSearchTerm;
    private int lastMachineCatIndex;
    private int machineCatIndex;
    private int currentMachineIndex;
    private int lastMachineIndex;
    private ObservableCollection<Machine> machines;
    private ObservableCollection<Machine> filteredMachines;
    private ObservableCollection<INamed> machineCategories;
    private GoodsItemBase currentItem;
    private GoodsMode mode;
    private GoodsItemBase backup;
    private GoodsItem currentCommodity;
    private ObservableCollection<INamed> consumptionTypes;
    private Dictionary<string, List<ImageMetaData>> imageUploadDictionary;
    private Guid OneMinuteIntervalGUID;

		#endregion

		private static ObservableCollection<Period> periods;
	}
}

/*
 * Singleton view model behind the project editor, the weather log, photo bucket, deviation report
 * and customer forms, and a project's document-center folder browser. Lookup lists are local
 * copies of the shared cache that their getters rebuild when the copy is missing or empty, or when
 * the cache's sync time has moved; loaders refresh the cache and then clear or notify the local
 * list. Single-choice pickers run through CollectionContext, which binds ContextAwareCollection,
 * and ContextAwareSelectedIndex, which writes the picked item into the form for that context.
 * Multi-choice pickers use MultipleCollectionContext and selection marks that are later committed
 * into the current project. Each edited object is cloned as a backup after its defaults are
 * applied, so the cancel methods can detect unsaved changes and return MultipleChoices until the
 * caller repeats the call with force.
 */
using System;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Customers;
using MidaTo.Shared.Models.Departments;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Customers;
using MidaTo.Shared.Models.Results.Departments;
using MidaTo.Shared.Models.Results.Permissions;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Shared.Models.Results.WorkDescriptions;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.UserObject;
using MidaTo.Shared.Models.WorkDescriptions;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.Documents;
using MidaTo.Shared.Models.GraphQL;
using MidaTo.Shared.Models.Results.Documents;
using MidaTo.Shared.Helpers;

namespace MidaTo.Shared.ViewModels
{
	/// <summary>
	/// All state lives on the one instance returned by Instance. Forms opened one after another
	/// therefore share the picker contexts, lastId and the current-subproject list, and each Create
	/// or Set method resets the parts it needs before use.
	/// </summary>
	public class ProjectsViewModel : PushListenerViewModel, ICustomerOperations, IDCProjectCapable, IDCCapable
	{
		FullProject currentItem;
		/// <summary>
		/// Clone of currentItem taken after loading, rules and defaults. CancelCurrentItemAsync
		/// compares against it and CheckEmptyFields reads it, so both need SetCurrentItemAsync to
		/// have run first.
		/// </summary>
		FullProject backup;
		ObservableCollection<INamed> permissions;
		ObservableCollection<INamed> customers;
		ObservableCollection<INamed> customersActive;
		ObservableCollection<INamed> projects;
		ObservableCollection<INamed> orders;
		ObservableCollection<INamed> subProjects;
		ObservableCollection<INamed> weatherTypes;
		ObservableCollection<INamed> departments;
		ObservableCollection<INamed> workDescriptions;
		ObservableCollection<INamed> localShowInRegistrationProjects;
		ObservableCollection<INamed> deviationsReasons;
		ObservableCollection<INamed> deviationsRelations;
		ObservableCollection<INamed> deviationsSeverities;
		/// <summary>
		/// Unfiltered items of the active single-choice picker. ContextAwareCollection filters this
		/// list by the search term on every read.
		/// </summary>
		ObservableCollection<INamed> contextAwareCollection;
		/// <summary>
		/// Subprojects of the project chosen in the active form. It is kept as one instance that is
		/// cleared and refilled, and being empty makes its getter rebuild it.
		/// </summary>
		ObservableCollection<INamed> currentSubprojects;
		/// <summary>
		/// Last search term that was applied. The setter compares new values against it without
		/// regard to case, so a change of case alone does not refilter.
		/// </summary>
		string lastContextAwareSearchTerm;
		string lastContextAwareMultipleSearchTerm;
		DeviationReport deviationReport;
		CustomerEx currentCustomer;
		string error;
		int errorId;
		WeatherLog weatherLog;
		WeatherLog weatherLogBackup;
		PhotoBucket photoBucket;
		PhotoBucket photoBucketBackup;
		/// <summary>
		/// Id of the project whose subprojects FillSubProjects last put into currentSubprojects.
		/// Setting it to 0 forces the next fill to happen even for the same project.
		/// </summary>
		int lastId;
		static ProjectsViewModel instance;

		/// <summary>
		/// Private, so instances come only from Instance. Reset creates the collections, builds the
		/// menu and subscribes to push notifications.
		/// </summary>
		private ProjectsViewModel()
		{
			Reset();
		}

		#region Properties

		public PhotoBucket PhotoBucket
		{
			get { return photoBucket; }
			private set
			{
				SetProperty(ref photoBucket, value);
			}
		}
		public WeatherLog WeatherLog
		{
			get { return weatherLog; }
			private set
			{
				SetProperty(ref weatherLog, value);
			}
		}
		public FullProject CurrentItem
		{
			get { return currentItem; }
			private set
			{
				// Detaches the old project's events before the field is replaced.
				// SetCurrentItemAsync writes the field directly and detaches the old project
				// itself.
				if (currentItem != null)
				{
					currentItem.ClearEvents();
				}

				SetProperty(ref currentItem, value);
			}
		}
		public DeviationReport DeviationReport
		{
			get { return deviationReport; }
			private set
			{
				SetProperty(ref deviationReport, value);
			}
		}

		public CustomerEx CurrentCustomer
		{
			get
			{
				return currentCustomer;
			}
			set
			{
				SetProperty(ref currentCustomer, value, nameof(CurrentCustomer));
			}
		}

		public bool SimpleUser { get; set; }

		public int SubProjectCount { get; set; }

		/// <summary>
		/// The save button's text: Save for a new project, Save changes for a stored one.
		/// </summary>
		public string SaveText
		{
			get
			{
				if (currentItem == null || currentItem.Id == 0)
				{
					return StringService.Save;
				}
				return StringService.SaveChanges;
			}
		}

		#region Collections

		public ObservableCollection<INamed> Departments
		{
			get
			{ 
				// Rebuilt from the shared cache when there is no local copy, the copy is empty, or
				// the cache's sync time differs from the one recorded at the last rebuild. Loaders
				// therefore only need to clear this list or let the sync time change. When the
				// cache itself is empty, the list is rebuilt on every read.
				if (departments == null || departments.Count == 0 || syncTimeDepartments != ViewModelBase.cache.SyncTimeDepartments)
				{
					departments = new ObservableCollection<INamed>(ViewModelBase.cache.Departments);
					syncTimeDepartments = ViewModelBase.cache.SyncTimeDepartments;
				}	

				return departments;
			}

			private set
			{
				SetProperty(ref departments, value);
			}
		}		
        
		public ObservableCollection<INamed> WorkDescriptions
		{
			get
			{ 
				if (workDescriptions == null || workDescriptions.Count == 0 || syncTimeWorkDescriptions != ViewModelBase.cache.SyncTimeWorkDescriptions)
				{
					workDescriptions = new ObservableCollection<INamed>(ViewModelBase.cache.WorkDescriptions);
					// The All entry with id -1 is added only when real entries exist, so an empty
					// cache yields an empty list. SaveCurrentItemAsync later expands a selected
					// All entry into every real entry.
					if (workDescriptions.Count > 0)
						workDescriptions.Insert(0, new WorkDescription() { Id = -1, Name = StringService.All });

					syncTimeWorkDescriptions = ViewModelBase.cache.SyncTimeWorkDescriptions;
				}	

				return workDescriptions;
			}

			private set
			{
				SetProperty(ref workDescriptions, value);
			}
		}

		public ObservableCollection<INamed> Permissions
		{
			get
			{
				if (permissions == null || permissions.Count == 0 || syncTimePermissions != ViewModelBase.cache.SyncTimePermissions)
				{
					// Keeps only user permissions whose role value lies strictly between 1 and 4,
					// or equals Guest. Every other item of the cached permission list is left out.
					permissions = new ObservableCollection<INamed>(ViewModelBase.cache.Permissions.Where(x => x is UserPermission && ((x as UserPermission).Role > 1 && (x as UserPermission).Role < 4 || (x as UserPermission).Role == Role.Guest)));

					if (permissions.Count > 0)
						permissions.Insert(0, new UserPermission() { Id = -1, Name = StringService.All, AlternativeId = string.Empty });

					syncTimePermissions = ViewModelBase.cache.SyncTimePermissions;
				}

				return permissions;
			}

			private set
			{
				SetProperty(ref permissions, value);
			}
		}

		public ObservableCollection<INamed> Customers
		{
			get
			{
				if (customers == null || customers.Count == 0 || syncTimeCustomers != ViewModelBase.cache.SyncTimeCustomers)
				{
					customers = new ObservableCollection<INamed>(ViewModelBase.cache.Customers);
					syncTimeCustomers = ViewModelBase.cache.SyncTimeCustomers;
				}

				return customers;
			}

			private set
			{
				SetProperty(ref customers, value);
			}
		}

		public ObservableCollection<INamed> CustomersActive
		{
			get
			{
				if (customersActive == null || customersActive.Count == 0 || syncTimeCustomersActive != ViewModelBase.cache.SyncTimeCustomers)
				{
					// Holds only Customer items with Active set. It reads the same cache sync time
					// as Customers but records it in its own field, so each list notices a cache
					// change on its own.
					customersActive = new ObservableCollection<INamed>(ViewModelBase.cache.Customers.Where(t=> t is Customer && ((Customer)t).Active));
					syncTimeCustomersActive = ViewModelBase.cache.SyncTimeCustomers;
				}

				return customersActive;
			}

			private set
			{
				SetProperty(ref customers, value, nameof(Customers));
			}
		}

		public ObservableCollection<INamed> Projects
		{
			get
			{
				if (projects == null || projects.Count == 0 || syncTimeProjects != ViewModelBase.cache.SyncTimeProject)
				{

					IEnumerable<Project> list = null;
					// With a department id above 1, the list holds projects flagged
					// ShowInRegistrations; otherwise it holds active projects. The setting is read
					// only during a rebuild, so a change shows after the next cache sync or a
					// clear.
					if (RegistrationRules.Instance.DepartmentId > 1)
					{
						list = ViewModelBase.cache.Projects.Where(x => x.ShowInRegistrations);

					}
					else
						list = ViewModelBase.cache.Projects.Where(x => x.IsActive);

					projects = new ObservableCollection<INamed>(list);
					syncTimeProjects = ViewModelBase.cache.SyncTimeProject;
				}

				return projects;
			}

			set
			{
				SetProperty(ref projects, value);
			}
		}

		public ObservableCollection<INamed> ShowInRegistrationProjects
		{
			get
			{
				if (localShowInRegistrationProjects == null || localShowInRegistrationProjects.Count == 0 || syncTimeShowInRegistrationProjects != ViewModelBase.cache.SyncTimeProject)
				{
					// Always starts from the active projects. With a department id above 1 it
					// narrows them to ShowInRegistrations, otherwise to projects not marked done.
					// The deviation, weather log and photo bucket pickers read this list.
					var activeProjects = ViewModelBase.cache.Projects.Where(x => x.IsActive);

					if (RegistrationRules.Instance.DepartmentId > 1)
						localShowInRegistrationProjects = new ObservableCollection<INamed>(activeProjects.Where(x => x.ShowInRegistrations));
					else
						localShowInRegistrationProjects = new ObservableCollection<INamed>(activeProjects.Where(x => !x.IsDone));
					
					syncTimeShowInRegistrationProjects = ViewModelBase.cache.SyncTimeProject;
				}

				return localShowInRegistrationProjects;
			}
		}

		public ObservableCollection<INamed> SubProjects
		{
			get
			{ 
				if (subProjects == null || subProjects.Count == 0 || syncTimeSubProjects != ViewModelBase.cache.SyncTimeSubProject)
				{
					subProjects = new ObservableCollection<INamed>(ViewModelBase.cache.SubProjects);
					syncTimeSubProjects = ViewModelBase.cache.SyncTimeSubProject;
				}	

				return subProjects;
			}

			set
			{
				SetProperty(ref subProjects, value);
			}
		}

		public ObservableCollection<INamed> CurrentSubprojects
		{
			get
			{
				// Refilled only when empty or when the subproject sync time has changed; callers
				// force a refill by clearing currentSubprojects and then reading this property.
				// The source project depends on collectionContext: the photo bucket's project, the
				// weather log's project, or else the current project item.
				if (currentSubprojects == null || currentSubprojects.Count == 0 || syncTimeSubProjects != ViewModelBase.cache.SyncTimeSubProject)
				{
					if (currentSubprojects == null)
						currentSubprojects = new ObservableCollection<INamed>();
					else
						currentSubprojects.Clear();

					if (collectionContext == CollectionContext.PhotoBucketSubProjects)
					{
						if (PhotoBucket != null)
						{
							if (PhotoBucket.Project != null)
							{
								// The project is looked up in Projects by id. If it is not in that
								// list the lookup gives null, and FillSubProjects then clears the
								// list.
								var p = Projects.FirstOrDefault(x => x.Id == PhotoBucket.Project.Id) as Project;
								FillSubProjects(ref p);
							}
						}
					}	
					else if (collectionContext == CollectionContext.WeatherLogSubprojects)
					{
						if (WeatherLog != null)
						{
							if (WeatherLog.Project != null)
							{
								var p = Projects.FirstOrDefault(x => x.Id == WeatherLog.Project.Id) as Project;
								FillSubProjects(ref p);
							}
						}
					}	
					else
					{
						if (currentItem != null && SubProjects != null)
						{
							// For the project form, the subprojects of the matching Project entry
							// are copied into both this list and currentItem.Subprojects, which
							// replaces what the project item held before.
							var p = Projects.FirstOrDefault(x => x.Id == currentItem.Id) as Project;
							if (p != null)
							{
								currentItem.Subprojects.Clear();
								// A Project is indexed like a list of its subprojects, with Count
								// as their number.
								for (int i = 0, count = p.Count; i < count; i++)
								{
									currentSubprojects.Add(p[i]);
									currentItem.Subprojects.Add(p[i]);
								}
							}
						}
					}
				}

				return currentSubprojects;
			}

			set
			{
				SetProperty(ref currentSubprojects, value);
			}
		}

		public ObservableCollection<INamed> DeviationsReasons
		{
			get
			{
				if (deviationsReasons == null || deviationsReasons.Count == 0 || syncTimeDeviationsReasons != ViewModelBase.cache.SyncTimeDeviationsReasons)
				{
					deviationsReasons = new ObservableCollection<INamed>(ViewModelBase.cache.DeviationsReasons);
					syncTimeDeviationsReasons = ViewModelBase.cache.SyncTimeDeviationsReasons;
				}

				return deviationsReasons;
			}

			private set
			{
				SetProperty(ref deviationsReasons, value);
			}
		}

		public ObservableCollection<INamed> DeviationsRelations
		{
			get
			{
				if (deviationsRelations == null || deviationsRelations.Count == 0 || syncTimeDeviationsRelations != ViewModelBase.cache.SyncTimeDeviationsRelations)
				{
					deviationsRelations = new ObservableCollection<INamed>(ViewModelBase.cache.DeviationsRelations);
					syncTimeDeviationsRelations = ViewModelBase.cache.SyncTimeDeviationsRelations;
				}

				return deviationsRelations;
			}

			private set
			{
				SetProperty(ref deviationsRelations, value);
			}
		}

		public ObservableCollection<INamed> DeviationsSeverities
		{
			get
			{
				if (deviationsSeverities == null || deviationsSeverities.Count == 0 || syncTimeDeviationsSeverities != ViewModelBase.cache.SyncTimeDeviationsSeverities)
				{
					deviationsSeverities = new ObservableCollection<INamed>(ViewModelBase.cache.DeviationsSeverities);
					syncTimeDeviationsSeverities = ViewModelBase.cache.SyncTimeDeviationsSeverities;
				}

				return deviationsSeverities;
			}

			private set
			{
				SetProperty(ref deviationsSeverities, value);
			}
		}

		public ObservableCollection<INamed> WeatherTypes
		{
			get
			{
				if (weatherTypes == null || weatherTypes.Count == 0 || syncTimeWeatherTypes != ViewModelBase.cache.SyncTimeWeatherTypes)
				{
					weatherTypes = new ObservableCollection<INamed>(ViewModelBase.cache.WeatherTypes);
					syncTimeWeatherTypes = ViewModelBase.cache.SyncTimeWeatherTypes;
				}

				return weatherTypes;
			}

			private set
			{
				SetProperty(ref weatherTypes, value);
			}
		}

		int contextAwareSelectedIndex;
		public int ContextAwareSelectedIndex
		{
			get
			{
				return contextAwareSelectedIndex;
			}
			set
			{
				// Negative values are ignored, so code can set the field to -1 without making a
				// selection. The index refers to ContextAwareCollection as it is currently
				// filtered, so the item is read there and then located in the unfiltered source
				// list of the active context.
				if (value < 0)
					return;

				SetProperty(ref contextAwareSelectedIndex, value);

				if (value > -1)
				{
					var contextItem = ContextAwareCollection[contextAwareSelectedIndex];
					var coll = default(ObservableCollection<INamed>);
					var collCount = -1;
					switch (collectionContext)
					{
						case CollectionContext.Customers:
						case CollectionContext.CustomersActive:
							coll = Customers;
							break;

						case CollectionContext.Projects:
							coll = Projects;
							break;

						case CollectionContext.DeviationProjects:
							coll = ShowInRegistrationProjects;
							break;
						
						case CollectionContext.DeviationReasons:
							coll = DeviationsReasons;
							break;
						
						case CollectionContext.DeviationRelations:
							coll = DeviationsRelations;
							break;

						case CollectionContext.DeviationSeverities:
							coll = DeviationsSeverities;
							break;

						case CollectionContext.WeatherTypes:
							coll = WeatherTypes;
							break;

						case CollectionContext.WeatherLogProjects:
						case CollectionContext.PhotoBucketProjects:
							// Projects come first and orders after them. The second switch builds
							// the same list in the same order, so collCount points at the same
							// item in both.
							var projectsAndOrders = new List<INamed>(ShowInRegistrationProjects);
							if (RegistrationRules.Instance.UseOrdersModule && collectionContext == CollectionContext.PhotoBucketProjects)
							{
								projectsAndOrders.AddRange(orders);
							}
							coll = new ObservableCollection<INamed>(projectsAndOrders);
							break;

						case CollectionContext.WeatherLogSubprojects:
							// When the subproject choice is optional, a None entry with id -1 sits
							// at index 0, and picking it stores that placeholder on the weather
							// log.
							coll = new ObservableCollection<INamed>(CurrentSubprojects);
							if (!RegistrationRules.Instance.MandatorySubProjectSelection)
								coll.Insert(0, new SubProject() { Id = -1, Name = StringService.None });
							break;

						case CollectionContext.PhotoBucketSubProjects:
							coll = CurrentSubprojects;
							break;
					}

					if (coll != null)
					{
						// The picked item is found again by id and then searched in the source
						// list. Example: the filter leaves [B], index 0 is picked, and B sits at
						// position 3 in Customers, so collCount is 3.
						var selectedItem = ContextAwareCollection.FirstOrDefault(x => x.Id == contextItem.Id);
						if (selectedItem != null)
							collCount = coll.IndexOf(selectedItem);
					}

					if (collCount > -1)
					{
						switch (collectionContext)
						{
							case CollectionContext.Customers:
							case CollectionContext.CustomersActive:
								// A customer with id -1 is stored as no customer.
								currentItem.Customer = Customers[collCount] as Customer;
								if (currentItem.Customer.Id == -1)
									currentItem.Customer = null;
								break;

							case CollectionContext.DeviationProjects:
								deviationReport.Project = ShowInRegistrationProjects[collCount] as Project;
								break;

							case CollectionContext.DeviationReasons:
								deviationReport.Reason = DeviationsReasons[collCount];
								break;

							case CollectionContext.DeviationRelations:
								deviationReport.Relation = DeviationsRelations[collCount];
								break;

							case CollectionContext.DeviationSeverities:
								deviationReport.Severity = DeviationsSeverities[collCount];
								break;

							case CollectionContext.WeatherTypes:
								weatherLog.WeatherType = WeatherTypes[collCount] as BaseINamed;
								break;

							case CollectionContext.WeatherLogProjects:
							case CollectionContext.PhotoBucketProjects:
								var l = new List<INamed>();
								l.AddRange(ShowInRegistrationProjects);
								if (collectionContext == CollectionContext.PhotoBucketProjects && RegistrationRules.Instance.UseOrdersModule)
								{
									l.AddRange(orders);
								}

								// A project is stored as a ProjectInner copy that holds its id,
								// its name and whether it has subprojects. Orders are handled in
								// the else branch and appear in the list only for photo buckets.
								var p = l.ElementAt(collCount) as Project;
								if (p != null)
								{

									var pInner = new ProjectInner()
									{
										Id = p.Id,
										Name = p.Name,
										HasSubprojects = p.Count > 0
									};

									if (collectionContext == CollectionContext.WeatherLogProjects)
										weatherLog.Project = pInner;
									else
										photoBucket.Project = pInner;

									FillSubProjects(ref p);

									// When a subproject is mandatory, the context field is
									// switched for a moment so that reading CurrentSubprojects
									// refills the list from the project just set on the form.
									// Clearing first forces that refill. A project with exactly
									// one subproject gets it selected automatically. The field is
									// written directly, so the CollectionContext setter's rebuild
									// does not run, and it is restored afterwards.
									if (RegistrationRules.Instance.MandatorySubProjectSelection)
									{
										var context = collectionContext;
										if (collectionContext == CollectionContext.WeatherLogProjects)
										{
											collectionContext = CollectionContext.WeatherLogSubprojects;
											currentSubprojects.Clear();
											if (CurrentSubprojects.Count == 1)
											{
												var spinner = CurrentSubprojects[0] as SubProject;
												weatherLog.SubProject = spinner;
											}
										}
										else
										{
											collectionContext = CollectionContext.PhotoBucketSubProjects;
											currentSubprojects.Clear();
										
											if (CurrentSubprojects.Count == 1)
											{
												var spinner = CurrentSubprojects[0] as SubProject;
												photoBucket.SubProject = spinner;
											}
										}

										collectionContext = context;
									}
								}
								else if (collectionContext == CollectionContext.PhotoBucketProjects)
								{
									// An order has no subprojects, so any earlier subproject
									// choice is dropped.
									var order = l.ElementAt(collCount) as Order;
									if (order != null)
									{
										photoBucket.Project = new ProjectInner()
										{
											Id = order.Id,
											Name = order.Name,
											IsOrder = true,
											HasSubprojects = false
										};

										photoBucket.SubProject = null;

									}
								}
								break;

							case CollectionContext.WeatherLogSubprojects:
							case CollectionContext.PhotoBucketSubProjects:
								// coll is the same list the index was found in, so when the choice
								// is optional the None placeholder at index 0 is picked correctly.
								var spInner = coll[collCount] as SubProject;
								if (spInner != null)
								{
									if (collectionContext == CollectionContext.WeatherLogSubprojects)
										weatherLog.SubProject = spInner;
									else
										photoBucket.SubProject = spInner;
								}
								break;
						}

						// After a successful pick, the search term and index fields are reset
						// without raising notifications.
						contextAwareSearchTerm = string.Empty;
						contextAwareSelectedIndex = -1;
					}
				}
			}
		}

		/// <summary>
		/// Refills currentSubprojects from the given project. A null project clears the list; an id
		/// of 0 or below otherwise changes nothing. The list is rebuilt only when the project
		/// differs from lastId or the list is empty. Asking again for project 7 while its list is
		/// still filled does nothing, while resetting lastId to 0 forces a refill. A project whose
		/// HasSubProjects is false leaves the list empty.
		/// </summary>
		void FillSubProjects(ref Project project)
		{
			var projId = -1;
			if (project != null)
			{
				projId = project.Id;
			}
            else
            {
				currentSubprojects.Clear();
			}


			if (projId > 0)
			{
				if (projId != lastId || currentSubprojects.Count == 0)
				{
					currentSubprojects.Clear();

					if (project.HasSubProjects)
					{
						for (int i = 0; i < project.Count; i++)
						{
							currentSubprojects.Add(project[i]);
						}
					}

					lastId = projId;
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
				// Because the comparison ignores case, typing "Abc" after "abc" changes nothing.
				// Only a real change stores the term and tells the view to read
				// ContextAwareCollection again.
				if (string.Compare(lastContextAwareSearchTerm, value, true) != 0)
				{
					SetProperty(ref contextAwareSearchTerm, value);
					OnPropertyChanged(nameof(ContextAwareCollection));
					lastContextAwareSearchTerm = contextAwareSearchTerm;
				}
			}
		}

		public ObservableCollection<INamed> ContextAwareCollection
		{
			get
			{

				// An empty term returns the backing collection itself. Any other term returns a
				// new filtered collection on each read, so an index the view reports refers to
				// that filtered copy.
				if (string.IsNullOrEmpty(contextAwareSearchTerm))
					return contextAwareCollection;

				// In project pickers a match on the project number also counts, using an
				// invariant-culture substring search that ignores case. Items that are not
				// ProjectBase, or whose Number is null, are matched by name only.
				if (collectionContext == CollectionContext.Projects || collectionContext == CollectionContext.DeviationProjects || collectionContext == CollectionContext.PhotoBucketProjects)
				{					
					return new ObservableCollection<INamed>(contextAwareCollection.Where(x =>
																						invariantCulture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0
																						||
																						(x as ProjectBase)?.Number != null && (invariantCulture.CompareInfo.IndexOf((x as ProjectBase).Number, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0)
																						));
				}
				else
                {
					return new ObservableCollection<INamed>(contextAwareCollection.Where(x => invariantCulture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0));
				}
			}
			set
			{
				SetProperty(ref contextAwareCollection, value);
				// A new list makes any earlier index meaningless, so the field goes back to -1.
				contextAwareSelectedIndex = -1;
			}
		}

		CollectionContext collectionContext = CollectionContext.None;
		public CollectionContext CollectionContext
		{
			get { return collectionContext; }
			set
			{
				// The old index is cleared and announced first. The search term is then emptied
				// through its property, so no filter is left when the new list is bound.
				contextAwareSelectedIndex = -1;
				OnPropertyChanged("ContextAwareSelectedIndex");
				collectionContext = value;
				ContextAwareSearchTerm = string.Empty;

				INamed selectedItem = null;

				switch (collectionContext)
				{
					// Multi-choice contexts hand over to MultipleCollectionContext and return at
					// once, which skips the index update at the end.
					case CollectionContext.Departments:
					case CollectionContext.WorkDescriptions:						
					case CollectionContext.SubProjects:
					case CollectionContext.Permissions:
					{
						MultipleCollectionContext = collectionContext;
					}
					return;

					case CollectionContext.Customers:
					{
						ContextAwareCollection = Customers;
						// Preselects the customer of the current project. With no project or no
						// customer, the lookup uses id -1.
						selectedItem = Customers.FirstOrDefault(x => x.Id == (currentItem == null || currentItem.Customer == null ? -1 : currentItem.Customer.Id));
					}
					break;

					case CollectionContext.CustomersActive:
					{
						ContextAwareCollection = CustomersActive;
						selectedItem = Customers.FirstOrDefault(x => x.Id == (currentItem == null || currentItem.Customer == null ? -1 : currentItem.Customer.Id));
					}
					break;

					case CollectionContext.Projects:
					{
						ContextAwareCollection = Projects;
					}
					break;

					case CollectionContext.WeatherLogProjects:
					case CollectionContext.PhotoBucketProjects:
						{
							// This builds the same projects-then-orders list that
							// ContextAwareSelectedIndex rebuilds, so indexes line up. Nothing is
							// preselected.
							var projectsAndOrders = new List<INamed>(ShowInRegistrationProjects);
							if (RegistrationRules.Instance.UseOrdersModule && collectionContext == CollectionContext.PhotoBucketProjects)
							{
								projectsAndOrders.AddRange(orders);
							}
							ContextAwareCollection = new ObservableCollection<INamed>(projectsAndOrders);
							selectedItem = null;
						}
						break;
					
					case CollectionContext.DeviationProjects:
					{
						ContextAwareCollection = ShowInRegistrationProjects;
						selectedItem = null;
					}
					break;

					case CollectionContext.DeviationReasons:
					{
						ContextAwareCollection = DeviationsReasons;
						selectedItem = null;
					}
					break;
					
					case CollectionContext.DeviationRelations:
					{
						ContextAwareCollection = DeviationsRelations;
						selectedItem = null;
					}
					break;

					case CollectionContext.DeviationSeverities:
					{
						ContextAwareCollection = DeviationsSeverities;
						selectedItem = null;
					}
					break;

					case CollectionContext.WeatherTypes:
					{
						ContextAwareCollection = WeatherTypes;
						break;
					}
					
					case CollectionContext.WeatherLogSubprojects:
					{
						// A copy is bound here, so the None entry that is added when the choice is
						// optional never reaches currentSubprojects.
						var itemsSource = new ObservableCollection<INamed>(CurrentSubprojects);
						if (!RegistrationRules.Instance.MandatorySubProjectSelection)
							itemsSource.Insert(0, new SubProject() { Id = -1, Name = StringService.None });
						
						ContextAwareCollection = itemsSource;
						break;
					}
					
					case CollectionContext.PhotoBucketSubProjects:
					{
						ContextAwareCollection = CurrentSubprojects;
						break;
					}
				}

				// Asks for an optimized collection of generations 0 and 1; in this mode the
				// runtime decides whether it actually runs now.
				GC.Collect(1, GCCollectionMode.Optimized); 

				// The index becomes the position of the preselected item in the newly bound list,
				// or -1 when nothing is preselected or no list is bound.
				if (contextAwareCollection == null || selectedItem == null)
				{
					contextAwareSelectedIndex = -1;
				}
				else
				{
					contextAwareSelectedIndex = contextAwareCollection.IndexOf(selectedItem);
				}

				OnPropertyChanged("ContextAwareSelectedIndex");
			}
		}

		/// <summary>
		/// Reloads the data behind the active single-choice context and then rebinds the picker.
		/// Returns NotAcceptable when no context is set; contexts without a loader report OK and
		/// are only rebound.
		/// </summary>
		public async Task<BaseResult> RefreshContextAwareCollectionAsync()
		{
			var result = new BaseResult();

			if (collectionContext == CollectionContext.None)
			{
				result.StatusCode = HttpStatusCode.NotAcceptable;
				result.Title = StringService.Error;
				result.Error = "CollectionContext has not been set on ViewModel";
				return result;
			}

			switch (collectionContext)
			{
				case CollectionContext.Projects:
				case CollectionContext.DeviationProjects:
				case CollectionContext.WeatherLogProjects:
				case CollectionContext.PhotoBucketProjects:
					// For the photo bucket with the orders module on, orders load only after
					// projects have loaded successfully, and the orders result replaces the
					// projects result.
					result = await GetProjectsAsync(true);
					if (result.StatusCode == HttpStatusCode.OK)
					{
						if (RegistrationRules.Instance.UseOrdersModule && collectionContext == CollectionContext.PhotoBucketProjects)
						{
							result = await GetOrdersAsync(true);
						}
					}
					break;

				case CollectionContext.Customers:
				case CollectionContext.CustomersActive:
					result = await GetCustomersAsync(true);
					break;

				case CollectionContext.SubProjects:
				case CollectionContext.WeatherLogSubprojects:
				case CollectionContext.PhotoBucketSubProjects:
					{
						// Subproject contexts need a project id taken from the project item, the
						// weather log or the photo bucket, so that object and its project must be
						// set before a refresh.
						int id = -1;
						switch (collectionContext)
						{
							case CollectionContext.SubProjects:
								id = currentItem.Id;
								break;

							case CollectionContext.WeatherLogSubprojects:
								id = weatherLog.Project.Id;
								break;

							case CollectionContext.PhotoBucketSubProjects:
								id = photoBucket.Project.Id;
								break;
						}

						result = await GetSubprojectsAsync(true, id);
					}
					break;

				case CollectionContext.DeviationReasons:
					result = await GetDeviationsReasons(true);
					break;

				case CollectionContext.DeviationRelations:
					result = await GetDeviationsRelations(true);
					break;

				case CollectionContext.DeviationSeverities:
					result = await GetDeviationsSeverities(true);
					break;

				default:
					result.StatusCode = HttpStatusCode.OK;
					break;
			}

			// The CollectionContext setter clears the search term, so both terms are saved first
			// and written back afterwards. Restoring works because the setter left the last
			// applied term empty: a saved "ab" differs from it and is applied again.
			var tSearchTerm = ContextAwareSearchTerm;
			var tMultipleSearchTerm = ContextAwareMultipleSearchTerm;

			CollectionContext = collectionContext;
			ContextAwareSearchTerm = tSearchTerm;
			ContextAwareMultipleSearchTerm = tMultipleSearchTerm;

			return result;
		}
		#endregion

		#region Weather Log methods

		/// <summary>
		/// Starts a new weather log. The subproject list is emptied and the context set to None so
		/// that no picker keeps pointing at the old entry. The result is always OK.
		/// </summary>
		public async Task<BaseResult> CreateWeatherLogAsync() 
		{
			var result = new BaseResult();
			result.StatusCode = HttpStatusCode.OK;
			
			currentSubprojects.Clear();
			CollectionContext = CollectionContext.None;

			var w = new WeatherLog();
			await SetCurrentWeatherLogAsync(w);

			return result;
		}

		/// <summary>
		/// Weather types are fetched first when the shared cache has none. All changes are made to
		/// a clone of the given entry, so the caller's object stays as it was.
		/// </summary>
		async Task<BaseResult> SetCurrentWeatherLogAsync(WeatherLog entry) 
		{
			if (ViewModelBase.cache.WeatherTypes.Count == 0)
			{
				await GetWeatherTypesAsync(false);
			}

			var result = new BaseResult();
			result.StatusCode = HttpStatusCode.OK;

			var localEntry = (WeatherLog)entry.Clone();

			// Defaults from earlier saves are used only when the user is not impersonated. The
			// project is the only one if Projects holds exactly one, otherwise the last one saved.
			// If that id is no longer listed, no project is preset.
			if (!Settings.Instance.IsImpersonated)
			{
				var actualProjectId = Settings.Instance.LastWeatherLogProject;

				Project p = null;
				if (Projects.Count == 1)
				{
					p = Projects[0] as Project;
				}
				else
				{
					p = Projects.FirstOrDefault(x => x.Id == actualProjectId) as Project;
				}

				if (p != null)
				{
					var pInner = new ProjectInner();
					pInner.Id = p.Id;
					pInner.Name = p.Name;
					pInner.HasSubprojects = p.HasSubProjects;

					FillSubProjects(ref p);

					localEntry.Project = pInner;

					var actualSubProjId = Settings.Instance.LastWeatherLogSubProject;
					
					// Subproject defaults: a stored -1 with an optional choice gives the None
					// placeholder. With a mandatory choice, the single subproject or the stored
					// one is taken, and nothing is set when neither is found. In all other cases
					// the subproject stays unset.
					if (p.HasSubProjects)
					{
						if ((actualSubProjId == -1) && !RegistrationRules.Instance.MandatorySubProjectSelection)
						{
							localEntry.SubProject = new SubProject(){ Id = -1, Name = StringService.None };
						}
						else if (RegistrationRules.Instance.MandatorySubProjectSelection)
						{
							SubProject sp = null;

							if (p.Count == 1)
								sp = p[0];
							else
								sp = p.FirstOrDefault(x => x.Id == actualSubProjId);

							if (sp != null)
								localEntry.SubProject = sp;
						}						
					}
				}
			}

			// The rules run before the backup is taken, so whatever they change counts as the
			// unchanged state and does not trigger the unsaved-changes warning.
			RegistrationRules.Instance.ObeyToRules(ref localEntry);

			WeatherLog = localEntry;
			weatherLogBackup = (WeatherLog)weatherLog.Clone();
			weatherLog.SetBackup(ref weatherLogBackup);
			// Change tracking is switched on only once the backup is in place.
			weatherLog.SuppressTrack = false;

			return result;
		}

		public async Task<WeatherLogResult> SaveWeatherLogAsync()
		{
			var result = new WeatherLogResult();

			ValidationResult validation = null;
			// Validate fills validation. On failure the error text and code are returned with
			// NotAcceptable, and nothing is saved.
			RegistrationRules.Instance.Validate(ref validation, ref weatherLog);
			if (!validation.Valid)
			{
				result.StatusCode = HttpStatusCode.NotAcceptable;
				result.Title = StringService.Error;
				result.Error = validation.Error;
				result.Id = validation.Code;
			}
			else 
			{
				result = await dManager.SaveWeatherLogAsync(weatherLog);
				if (result.StatusCode == HttpStatusCode.OK)
				{
					// After a successful save, the project is remembered as the default for the
					// next entry, and so is the subproject when one was chosen; this is skipped
					// when impersonated. FlushIndices is called after the values are set.
					if (!Settings.Instance.IsImpersonated)
					{
						Settings.Instance.LastWeatherLogProject = weatherLog.Project.Id;
						if (weatherLog.SubProject != null)
						{
							Settings.Instance.LastWeatherLogSubProject = weatherLog.SubProject.Id;
						}
						Settings.Instance.FlushIndices();
					}

					// A forced cancel with preserve replaces the saved log with a fresh one that
					// starts from those defaults.
					await CancelWeatherLogAsync(true, true);
				}
			}

			return result;
		}

		/// <summary>
		/// Returns OK at once when there is no log. Without force, unsaved changes give
		/// MultipleChoices with a warning, so the caller can ask the user and call again with
		/// force. With preserve a new log is started; otherwise the log is dropped.
		/// </summary>
		public async Task<BaseResult> CancelWeatherLogAsync(bool force = false, bool preserve = true)
		{
			var result = new BaseResult();
			result.StatusCode = HttpStatusCode.OK;

			if (weatherLog == null)
			{
				return result;
			}

			if (!force)
			{
				if (!weatherLog.Equals())
				{
					result.StatusCode = HttpStatusCode.MultipleChoices;
					result.Title = StringService.Warning;
					result.Error = StringService.RegisterNotSaved;
					return result;
				}
			}

			// Resetting lastId makes the next FillSubProjects refill the list, even for the same
			// project.
			lastId = 0;

			if (preserve)
				await CreateWeatherLogAsync();
			else
				WeatherLog = null;
			
			return result;
		}
		#endregion
		#region PhotoBucket methods

		/// <summary>
		/// Loads the initial data when no projects are known yet, because the defaults below are
		/// picked from Projects.
		/// </summary>
		public async Task<BaseResult> CreatePhotoBucketAsync() 
		{
			if (Projects.Count == 0)
			{
				await GetInitializeAsync();
			}

			currentSubprojects.Clear();

			var result = new BaseResult();

			var w = new PhotoBucket();
			return await SetPhotoBucketAsync(w);
		}

		/// <summary>
		/// Presets the project in the same way as for weather logs, using the last project photos
		/// were submitted for. Unlike the weather log, no subproject default is read from the
		/// settings.
		/// </summary>
		async Task<BaseResult> SetPhotoBucketAsync(PhotoBucket bucket) 
		{
			var result = new BaseResult();
			result.StatusCode = HttpStatusCode.OK;

			Project p = null;
			if (!Settings.Instance.IsImpersonated)
			{
				var actualProjectId = Settings.Instance.LastSubmitPhotosProjectId;

				if (Projects.Count == 1)
				{
					p = Projects[0] as Project;
				}
				else
				{
					p = Projects.FirstOrDefault(x => x.Id == actualProjectId) as Project;
				}

				if (p != null)
				{
					var pInner = new ProjectInner();
					pInner.Id = p.Id;
					pInner.Name = p.Name;
					pInner.HasSubprojects = p.HasSubProjects;

					FillSubProjects(ref p);

					bucket.Project = pInner;
				}
			}

			PhotoBucket = (PhotoBucket)bucket.Clone();

			// With mandatory subprojects, the list is cleared and the context field set to the
			// photo bucket's subprojects, so reading CurrentSubprojects refills it from the
			// bucket's project. A single subproject is then selected.
			if (RegistrationRules.Instance.MandatorySubProjectSelection)
			{
				var context = collectionContext;
				currentSubprojects.Clear();
                collectionContext = CollectionContext.PhotoBucketSubProjects;
                							
				if (CurrentSubprojects.Count == 1)
				{
					var spinner = CurrentSubprojects[0] as SubProject;
					photoBucket.SubProject = spinner;
				}			
			}

			// The images are backed up first and then the whole bucket, after all defaults have
			// been applied, so later comparisons start from this state.
			photoBucket.BackupImages();
			photoBucketBackup = (PhotoBucket)photoBucket.Clone();
			photoBucket.SetBackup(ref photoBucketBackup);
			photoBucket.SuppresTrackEvent = false;

			return result;			
		}

		/// <summary>
		/// A validation failure returns NotAcceptable with the code. A bucket without images is not
		/// uploaded, and the result goes back without a status being set here.
		/// </summary>
		public async Task<PhotoBucketSaveResult> SavePhotoBucketAsync()
		{
			var result = new PhotoBucketSaveResult();

			ValidationResult validation = null;
			RegistrationRules.Instance.Validate(ref validation, ref photoBucket);
			if (!validation.Valid)
			{
				result.StatusCode = HttpStatusCode.NotAcceptable;
				result.Error = validation.Error;
				result.Code = validation.Code;
			}
			else 
			{
				if (photoBucket.Images.Count > 0)
				{
					Loading = true;

					// Images are attached to the project, or to the subproject with the subproject
					// picture type when one is chosen. The project id is passed as well in both
					// cases.
					var projectId = photoBucket.Project.Id;
					var pictureType = (int)PictureType.Project;
                    var comment = photoBucket.Comment;

					var subProjectId = default(int?);
					if (photoBucket.SubProject != null)
                    {             projectId = photoBucket.SubProject.Id;
                                  pictureType = (int)PictureType.SubProject;
                                  subProjectId = photoBucket.SubProject.Id;
                    }
					var itemId = default(int?);
					// When offline, the bucket is first stored locally, and the id of its first
					// returned item goes with each upload as the reference.
					if (ViewModelBase.IsOffline)
						itemId = (await ViewModelBase.DataManager.SavePhotoBucketAsync(photoBucket)).Items[0].Id;

					List<BaseResult> results = new List<BaseResult>();
						results = await UploadImagesAsync(new int[] { projectId }, photoBucket.Images, pictureType, comment, itemId, photoBucket.Project.Id, subProjectId);


					// The first failed upload sets the status and the message, which falls back to
					// a generic text when that result has no error. When nothing fails, the
					// project is remembered and the bucket reset.
					var message = string.Empty;
					BaseResult failedResult;
					failedResult = results.FirstOrDefault(x => x.StatusCode != HttpStatusCode.OK);
					if (failedResult != null)
					{
						result.Title = StringService.Error;
						message = string.IsNullOrEmpty(failedResult.Error) ? StringService.ErrorsWithImagesOccured : failedResult.Error;
						result.StatusCode = failedResult.StatusCode;
					}
					else
					{
						result.Title = string.Empty;
						result.StatusCode = HttpStatusCode.OK;
						message = StringService.Success;
						if (!Settings.Instance.IsImpersonated)
						{
							Settings.Instance.LastSubmitPhotosProjectId = photoBucket.Project.Id;
							Settings.Instance.FlushIndices();
						}

						await CancelPhotoBucketAsync(true, true);
					}

					// The same text is placed in both Message and Error.
					result.Message = message;
					result.Error = message;

					Loading = false;
				}
			}
			return result;
		}

		public async Task<BaseResult> CancelPhotoBucketAsync(bool force = false, bool preserve = true)
		{
			var result = new BaseResult();
			result.StatusCode = HttpStatusCode.OK;

			if (photoBucket == null) return result;

			if (!force)
			{
				if (!photoBucket.Equals())
				{
					result.StatusCode = HttpStatusCode.MultipleChoices;
					result.Title = StringService.Warning;
					result.Error = StringService.RegisterNotSaved;
					return result;
				}
			}
			else
            {
				// A forced cancel deletes the files of images that were never uploaded, meaning
				// those still Local or marked Fail.
				foreach (var image in photoBucket.Images)
				{
					if ((image.Status == ImageStatus.Local) || (image.Status == ImageStatus.Fail))
					{
						ViewModelBase.MediaService.DeleteImageFile(image.LocalUrl);
					}
				}
			}

			lastId = 0;

			if (preserve)
                await CreatePhotoBucketAsync();
			else
				PhotoBucket = null;
			
			return result;
		}

		/// <summary>
		/// Adds a captured image at the end, marked Local, and then reports to tracking whether the
		/// images still equal the local backup. Throws when no bucket exists.
		/// </summary>
		public void AppendPhotoBucketImage(ImageMetaData md)
		{			
			if (photoBucket == null)
				throw new NullReferenceException("photoBucket has not been set");

			md.Status = ImageStatus.Local;

			photoBucket.Images.Insert(photoBucket.Images.Count, md);

			{
				bool unchanged = photoBucket.EqualsImagesLocal();
				photoBucket.Track(ref unchanged);
			}


		}

		/// <summary>
		/// Only images that have not been uploaded, meaning Local or Fail, are removed; other
		/// images stay in place.
		/// </summary>
		public void RemovePhotoBucketImage(int index)
		{
			if (deviationReport != null)
			{
				if (index >= 0 && index < photoBucket.Images.Count)
				{
					var image = photoBucket.Images[index];
					if ((image.Status == ImageStatus.Fail) || (image.Status == ImageStatus.Local))
					{
						photoBucket.Images.RemoveAt(index);
					}
				}
			}
            else
            {
				var image = photoBucket.Images[index];
				if ((image.Status == ImageStatus.Fail) || (image.Status == ImageStatus.Local))
				{
					photoBucket.Images.RemoveAt(index);
				}
			}
		}

		/// <summary>
		/// With force, the images are restored from the backup. Otherwise the method only checks:
		/// any image present on one side but not the other, under ImageMetaDataComparer, gives
		/// MultipleChoices so the caller can confirm and call again with force. Example: one added
		/// image makes the first Except non-empty, and one removed image is caught by the reverse
		/// Except. With no difference it returns OK and changes nothing.
		/// </summary>
		public BaseResult ResetPhotoBucketImages(bool force = false)
		{
			var result = new BaseResult();
			result.StatusCode = HttpStatusCode.OK;

			if ((photoBucket.Images.Count == 0) && (photoBucket.ImagesBackup.Count == 0))
			{
				result.StatusCode = HttpStatusCode.OK;
				return result;
			}

			if (force)
			{
				photoBucket.RestoreImagesBackup();
			}
			else
			{
				var hasDifferences = photoBucket.Images.Except(photoBucket.ImagesBackup, new ImageMetaDataComparer()).Count() > 0;
				if (hasDifferences)
				{
					result.StatusCode = HttpStatusCode.MultipleChoices;
					result.Title = StringService.AlertInformation;
					result.Error = StringService.UnsavedMachinesChangesWillBeLost;
					return result;
				}
				else
				{
					hasDifferences = photoBucket.ImagesBackup.Except(photoBucket.Images, new ImageMetaDataComparer()).Count() > 0;
					if (hasDifferences)
					{
						result.StatusCode = HttpStatusCode.MultipleChoices;
						result.Title = StringService.AlertInformation;
						result.Error = StringService.UnsavedMachinesChangesWillBeLost;
						return result;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Makes the current images the new backup, which is the baseline that
		/// ResetPhotoBucketImages compares against.
		/// </summary>
		public void SavePhotoBucketImages()
		{
			photoBucket.BackupImages();
		}
		#endregion

		/// <summary>
		/// Works like AppendPhotoBucketImage but for the deviation report, and throws when no
		/// report exists.
		/// </summary>
		public void AppendImage(ImageMetaData md)
		{			
			if (deviationReport == null)
				throw new NullReferenceException("deviationReport has not been set");

			md.Status = ImageStatus.Local;

			deviationReport.Images.Insert(deviationReport.Images.Count, md);

			{
				bool unchanged = deviationReport.EqualsImagesLocal();
				deviationReport.Track(ref unchanged);
			}
		}

		/// <summary>
		/// Ignores indexes out of range and images that have already been uploaded.
		/// </summary>
		public void RemoveImage(int index)
		{
			if (index >= 0 && index < deviationReport.Images.Count)
			{
				var image = deviationReport.Images[index];
				if ((image.Status == ImageStatus.Fail) || (image.Status == ImageStatus.Local))
				{
					deviationReport.Images.RemoveAt(index);
				}
			}
		}

		/// <summary>
		/// Deviation report counterpart of ResetPhotoBucketImages, with the same two-way comparison
		/// and the same MultipleChoices answer.
		/// </summary>
		public BaseResult ResetImages(bool force = false)
		{
			var result = new BaseResult();
			result.StatusCode = HttpStatusCode.OK;

			if ((deviationReport.Images.Count == 0) && (deviationReport.ImagesBackup.Count == 0))
			{
				result.StatusCode = HttpStatusCode.OK;
				return result;
			}

			if (force)
			{
				deviationReport.RestoreImagesBackup();
			}
			else
			{
				var hasDifferences = deviationReport.Images.Except(deviationReport.ImagesBackup, new ImageMetaDataComparer()).Count() > 0;
				if (hasDifferences)
				{
					result.StatusCode = HttpStatusCode.MultipleChoices;
					result.Title = StringService.AlertInformation;
					result.Error = StringService.UnsavedMachinesChangesWillBeLost;
					return result;
				}
				else 
				{
					hasDifferences = deviationReport.ImagesBackup.Except(deviationReport.Images, new ImageMetaDataComparer()).Count() > 0;
					if (hasDifferences)
					{
						result.StatusCode = HttpStatusCode.MultipleChoices;
						result.Title = StringService.AlertInformation;
						result.Error = StringService.UnsavedMachinesChangesWillBeLost;
						return result;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Makes the report's current images its new image backup.
		/// </summary>
		public void SaveImages()
		{
			deviationReport.BackupImages();
		}
		#endregion

		public override void Clear()
		{
			Reset();
		}

		/// <summary>
		/// Empties every lookup list in place, creating it first if needed, so the next reads
		/// rebuild from the cache; it also clears the document-center nodes and breadcrumbs. It
		/// then builds the menu, sets lastId to 0 and subscribes to the permission, project and
		/// work description notifications.
		/// </summary>
		private void Reset()
		{
			
			if (weatherTypes == null)
				weatherTypes = new ObservableCollection<INamed>();
			else
				weatherTypes.Clear();

			if (currentSubprojects == null)
				currentSubprojects = new ObservableCollection<INamed>();
			else
				currentSubprojects.Clear();

			if (customers == null)
				customers = new ObservableCollection<INamed>();
			else 
				customers.Clear();

			if (departments == null)
				departments = new ObservableCollection<INamed>();
			else
				departments.Clear();

			if (permissions == null)
				permissions = new ObservableCollection<INamed>();
			else
				permissions.Clear();

			if (workDescriptions == null)
				workDescriptions = new ObservableCollection<INamed>();
			else
				workDescriptions.Clear();

			if (projects == null)
				projects = new ObservableCollection<INamed>();
			else
				projects.Clear();

			if (localShowInRegistrationProjects == null)
				localShowInRegistrationProjects = new ObservableCollection<INamed>();
			else
				localShowInRegistrationProjects.Clear();

			if (orders == null)
                orders = new ObservableCollection<INamed>();
            else
                orders.Clear();

			if (deviationsReasons == null)
				deviationsReasons = new ObservableCollection<INamed>();
			else
				deviationsReasons.Clear();

			if (deviationsRelations == null)
				deviationsRelations = new ObservableCollection<INamed>();
			else
				deviationsRelations.Clear();

			if (deviationsSeverities == null)
				deviationsSeverities = new ObservableCollection<INamed>();
			else
				deviationsSeverities.Clear();

			if (permissions == null)
				permissions = new ObservableCollection<INamed>();
			else
				permissions.Clear();

			if (projects == null)
				projects = new ObservableCollection<INamed>();
			else
				projects.Clear();

			if (subProjects == null)
				subProjects = new ObservableCollection<INamed>();
			else
				subProjects.Clear();

			if (customers == null)
				customers = new ObservableCollection<INamed>();
			else
				customers.Clear();

			if (departments == null)
				departments = new ObservableCollection<INamed>();
			else
				departments.Clear();

			if (nodes == null)
				nodes = new ObservableList<GQLNode>();
            else
				nodes.Clear();

			if (breadcrumbs == null)
				breadcrumbs = new List<GQLFolder>();
			else
				breadcrumbs.Clear();

			InitDCMenuItems();
			lastId=0;

			ViewModelBase.Broker.Subscribe(this, NotificationType.PermissionCreated,
			                               NotificationType.PermissionUpdated,
			                               NotificationType.PermissionDeleted,
			                               NotificationType.ProjectCreated,
			                               NotificationType.ProjectUpdated,
			                               NotificationType.ProjectDeleted,
			                               NotificationType.WorkDescriptionCreated,
			                               NotificationType.WorkDescriptionUpdated,
			                               NotificationType.WorkDescriptionDeleted);


		}

		/// <summary>
		/// Builds the document-center menu only once. Each entry holds the minimum permission level
		/// and the node context that MenuItems filters on. SetPermission has no context set, so it
		/// keeps the type's default value.
		/// </summary>
		private void InitDCMenuItems()
		{
			if (menuItems == null)
			{
				menuItems = new List<DCMenuItem>() {
					new DCMenuItem
						{ ItemType= DCMenuItemType.EditName, Context = DCMenuContext.All, PermissionLevel = GQLPermissionLevel.Modify },
					new DCMenuItem
						{ ItemType= DCMenuItemType.NewFolder, Context = DCMenuContext.Folder, PermissionLevel = GQLPermissionLevel.Modify },
					new DCMenuItem
						{ ItemType= DCMenuItemType.NewFile, Context = DCMenuContext.Folder, PermissionLevel = GQLPermissionLevel.Modify },
					new DCMenuItem
						{ ItemType= DCMenuItemType.ViewDetails, Context = DCMenuContext.All, PermissionLevel = GQLPermissionLevel.Read },
					new DCMenuItem
						{ ItemType= DCMenuItemType.SetPermission, PermissionLevel = GQLPermissionLevel.Modify },
					new DCMenuItem
						{ ItemType= DCMenuItemType.MoveToRecycleBin, Context = DCMenuContext.All, PermissionLevel = GQLPermissionLevel.Modify }
				};
			}
		}		

		public override void Refresh()
		{
		}

		#region Project methods

		private string contextAwareSearchTerm = string.Empty;

		public override void ResetIntermidiateViewState()
		{
		}

		ObservableCollection<INamed> contextAwareMultipleCollectionsSelectedItems = new ObservableCollection<INamed>();

		/// <summary>
		/// Created once under syncRoot, with a second null check inside the lock so that two
		/// threads cannot both construct it. Every read also makes this instance the TopListener in
		/// Settings.
		/// </summary>
		public static ProjectsViewModel Instance
		{
			get
			{
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
							instance = new ProjectsViewModel();
					}
				}
				Settings.Instance.TopListener = instance;

				return instance;
			}
		}

		/// <summary>
		/// Starts loaders only for lists whose cache is empty, plus orders when that module is on.
		/// Departments, work descriptions, customers, permissions and weather types load only when
		/// online, and the three deviation lists load each time. All the loaders run together, and
		/// the first non-OK result in start order is returned. On success SimpleUser is copied from
		/// the rules and the single-choice list is reset to empty.
		/// </summary>
		public async Task<BaseResult> GetInitializeAsync()
		{
			Loading = true;

			List<Task<BaseResult>> t = new List<Task<BaseResult>>();

			if (ViewModelBase.cache.Projects.Count == 0) t.Add(GetProjectsAsync(false));
			if (RegistrationRules.Instance.UseOrdersModule)
			{
				t.Add(GetOrdersAsync(false));
			}
			if (!ViewModelBase.IsOffline)
			{
				if (ViewModelBase.cache.Departments.Count == 0) t.Add(GetDepartmentsAsync(false));
				if (ViewModelBase.cache.WorkDescriptions.Count == 0) t.Add(GetWorkDescriptionsAsync(false));
				if (ViewModelBase.cache.Customers.Count == 0) t.Add(GetCustomersAsync(false));
				if (ViewModelBase.cache.Permissions.Count == 0) t.Add(GetPermissionsAsync(false));
				t.Add(GetWeatherTypesAsync(false));

			}

			if (SubProjects == null || SubProjects.Count == 0)
				t.Add(GetSubprojectsAsync(false));

			t.Add(GetDeviationsReasons(false));
			t.Add(GetDeviationsRelations(false));
			t.Add(GetDeviationsSeverities(false));

			BaseResult[] res = await Task.WhenAll(t);
			for (int i = 0; i < res.Length; i++)
			{
				if (res[i].StatusCode != HttpStatusCode.OK) return res[i];
			}

			SimpleUser = RegistrationRules.Instance.SimpleUser;
			contextAwareCollection = new ObservableCollection<INamed>();

			return new BaseResult() { StatusCode = HttpStatusCode.OK };
		}

		/// <summary>
		/// Skips loading when projects exist and force is off. After a successful cache load, both
		/// local project lists are cleared, so the next read of Projects or
		/// ShowInRegistrationProjects rebuilds them. The notification is raised whether or not the
		/// load succeeded.
		/// </summary>
		public async Task<BaseResult> GetProjectsAsync(bool force = false)
		{
			Loading = true;

			BaseResult result = new BaseResult();

			if (Projects.Count > 0 && !force)
			{
				Loading = false;
				result.StatusCode = HttpStatusCode.OK;
				return result;
			}

			result = await ViewModelBase.cache.GetProjectsAsync(false);
			if (result.StatusCode == HttpStatusCode.OK)
			{
				projects.Clear();
				localShowInRegistrationProjects.Clear();
			}

			OnPropertyChanged(nameof(Projects));
			Loading = false;
			return result;
		}

		public async Task<BaseResult> GetOrdersAsync(bool force = false)
		{
			Loading = true;

			OrderResult result = new OrderResult();

			if (orders.Count > 0 && !force)
			{
				Loading = false;
				result.StatusCode = HttpStatusCode.OK;
				return result;
			}

			// Orders come from the cache, and each name gets a leading asterisk before the order
			// is added, so in the combined photo bucket list an order reads as *Name. The items in
			// the returned result carry the prefix too.
			result = await ViewModelBase.cache.GetOrdersAsync(true);
			if (result.StatusCode == HttpStatusCode.OK)
			{
				orders.Clear();
				for (int i = 0; i < result.Items.Count; i++)
				{
					result.Items[i].Name = $"*{result.Items[i].Name}";
					orders.Add(result.Items[i]);
				}
			}

			// Projects is notified because orders appear in the same picker as projects.
			OnPropertyChanged(nameof(Projects));
			Loading = false;
			return result;
		}

		public async Task<SaveProjectResult> SaveCurrentItemAsync()
		{
			SaveProjectResult result = new SaveProjectResult();

			if (currentItem == null)
			{
				throw new Exception("Current project is null!");
			}

			// A selected All entry (id -1) is expanded into every real work description, and users
			// are handled the same way below, so the saved project lists each entry one by one.
			if (currentItem.WorkDescriptions != null)
			{
				if (currentItem.WorkDescriptions.FirstOrDefault(x => x.Id == -1) != null)
				{
					currentItem.WorkDescriptions.Clear();

					foreach (var item in WorkDescriptions.Where(x => x.Id != -1))
					{
						currentItem.WorkDescriptions.Add(new WorkDescription() { Id = item.Id, Name = item.Name });
					}
				}
			}

			if (currentItem.Users != null)
			{
				if (currentItem.Users.FirstOrDefault(x => x.Id == -1) != null)
				{
					currentItem.Users.Clear();

					foreach (var item in Permissions.Where(x => x.Id != -1))
					{
						currentItem.Users.Add(new UserPermission() { Id = item.Id, AlternativeId = item.AlternativeId, Name = item.Name });
					}
				}
			}

			// Numeric fields the user cleared become zero before validation runs.
			CheckEmptyFields();

			if (!ValidateSaveData())
			{
				result.Title = StringService.Error;
				result.Error = error;
				result.StatusCode = HttpStatusCode.NotAcceptable;
				result.Id = errorId;
			}
			else
			{
				// After a successful save, the subproject and project lists are reloaded. A
				// project with a positive id is then reloaded from its backup through a forced
				// cancel, while a new one is replaced by a blank project.
				result = await dManager.SaveProjectItemAsync(currentItem);
				if (result.StatusCode == HttpStatusCode.OK)
				{
					await GetSubprojectsAsync(true, -1);
					await GetProjectsAsync(true);

					if (currentItem.Id > 0)
					{
						await CancelCurrentItemAsync(true, true);
					}
					else
					{
						await CreateProjectItemAsync();
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Throws when no report is set. A validation failure returns NotAcceptable with the code.
		/// </summary>
		public async Task<SaveDeviationResult> SaveDeviationReportAsync()
		{
			var result = new SaveDeviationResult();

			if (deviationReport == null)
			{
				throw new Exception("Current Deviation Report is null!");
			}

			ValidationResult validation = null;
			RegistrationRules.Instance.Validate(ref validation, ref deviationReport);
			if (!validation.Valid)
			{
				result.Title = StringService.Error;
				result.Error = validation.Error;
				result.StatusCode = HttpStatusCode.NotAcceptable;
				result.Id = validation.Code;
			}
			else
			{
				result = await ViewModelBase.DataManager.SaveDeviationReportAsync(deviationReport);
				if (result.StatusCode == HttpStatusCode.OK)
				{
					var insertedIdsCount = result.Items.Count;
					var message = StringService.DeviationReportSaved;

					// The images are uploaded once, linked to every id the server returned for the
					// saved report.
					if (insertedIdsCount > 0 && deviationReport.Images != null && deviationReport.Images.Count > 0)
					{
						var results = await UploadImagesAsync(result.Items.Select(x => x.Id).ToArray(), deviationReport.Images, (int)PictureType.Deviation, null, deviationReport.Id);

						// Image upload errors do not fail the save; they only extend the success
						// message.
						if (results.FirstOrDefault(x => x.StatusCode != HttpStatusCode.OK) != null)
						{
							message += ", " + StringService.HoweverErrorsWithImagesOccured;
						}
					}

					result.Message = message;
					result.Error = message;

					// A new empty report replaces the saved one. This call runs synchronously.
					CreateDeviationReportAsync();
				}
			}

			return result;
		}

		/// <summary>
		/// Runs synchronously despite its name. It follows the same unsaved-changes rule as the
		/// other cancels. A forced cancel deletes the local files of images that were not uploaded,
		/// and in every case that passes the check the report is replaced by a new one.
		/// </summary>
		public BaseResult CancelDeviationReportAsync(bool force = false)
		{
			var result = new BaseResult();
			result.StatusCode = HttpStatusCode.OK;

			if (deviationReport == null)
			{
				return result;
			}

			if (!force)
			{
				if (!deviationReport.Equals())
				{
					result.StatusCode = HttpStatusCode.MultipleChoices;
					result.Title = StringService.Warning;
					result.Error = StringService.RegisterNotSaved;
					return result;
				}
			}
			else
            {
				foreach (var image in deviationReport.Images)
                {
					if ((image.Status == ImageStatus.Local) || (image.Status == ImageStatus.Fail))
					{
						ViewModelBase.MediaService.DeleteImageFile(image.LocalUrl);
					}
				}
			}

			CreateDeviationReportAsync();

			return result;
		}

		/// <summary>
		/// Uploads, one at a time, each image that is not already on the web, linking it to all the
		/// given ids. Images whose bytes cannot be read are skipped and produce no result, so an
		/// empty list means nothing was attempted and callers see no failure.
		/// </summary>
		async Task<List<BaseResult>> UploadImagesAsync(int[] ids, ObservableList<ImageMetaData> collection, int pictureType, string comment = null, int? refDtoId = null, int? projectId = null, int? subProjectId = null)
		{
			var results = new List<BaseResult>();
			var imgResult = new ImagesResult();
			imgResult.StatusCode = HttpStatusCode.OK;

			for (int i = 0; i < collection.Count; i++)
			{
				var imd = collection[i];
				if (imd.Status != ImageStatus.Web)
				{
					var buf = await ViewModelBase.MediaService.GetBytesAsync(imd.Url);
					if (buf != null)
					{
						var dto = new ImageDTO(pictureType, refDtoId, default(int?), projectId, subProjectId, imd.Latitude, imd.Longitude, imd.Altitude, imd.Accuracy, imd.Url, string.IsNullOrEmpty(comment) ? string.Empty : comment, default(bool?), imd.RoadReference, imd.DateTimeStr);
						
						imgResult = await ViewModelBase.DataManager.UploadImageAsync(buf, ids, dto);
						if (imgResult.StatusCode == HttpStatusCode.OK)
						{
							// When online, the local file is deleted once the upload succeeds;
							// when offline it is kept.
							if (!ViewModelBase.IsOffline)
							{
								var url = imd.Url;
								ViewModelBase.MediaService.DeleteImageFile(url);
							}

							// The status follows the app state after the upload: Web when syncing
							// or online, otherwise Offline.
							imd.Status = ViewModelBase.AppState == ApplicationState.Syncing || ViewModelBase.AppState == ApplicationState.Online ? ImageStatus.Web : ImageStatus.Offline;
							// The first returned URL is stored, with the surrounding quote marks
							// removed when it starts with one, so a value of "\"a.jpg\"" becomes
							// a.jpg.
							imd.Url = imgResult.Urls[0].StartsWith("\"") ? imgResult.Urls[0].Substring(1, imgResult.Urls[0].Length - 2) : imgResult.Urls[0];
						}
						else
						{
							imd.Status = ImageStatus.Fail;
						}

						results.Add(imgResult);
					}
				}
			}

			return results;

		}

		/// <summary>
		/// When a number had a value in the backup and the user cleared it, zero is stored instead
		/// so that the save sends zero. Fields that were already empty stay null. This relies on
		/// backup being set.
		/// </summary>
		void CheckEmptyFields()
		{
			if (backup.CalculatedHourConsumption != null && currentItem.CalculatedHourConsumption == null)
				currentItem.CalculatedHourConsumption = 0;

			if (backup.HourlyRate != null && currentItem.HourlyRate == null)
				currentItem.HourlyRate = 0d;

			if (backup.InternalCostPerHour != null && currentItem.InternalCostPerHour == null)
				currentItem.InternalCostPerHour = 0d;

		}

		/// <summary>
		/// Starts a blank FullProject through SetCurrentItemAsync, which assigns the next project
		/// number because its id is 0.
		/// </summary>
		public async Task<ProjectItemResult> CreateProjectItemAsync()
		{
			ProjectItemResult result = new ProjectItemResult();

			var project = new FullProject();
			return await SetCurrentItemAsync(project);
		}

		/// <summary>
		/// Runs synchronously despite its name. The new report is dated now, and when exactly one
		/// project is available the report gets a copy of it holding only its id and name.
		/// </summary>
		public BaseResult CreateDeviationReportAsync()
		{
			BaseResult result = new BaseResult();
			result.StatusCode = HttpStatusCode.OK;
			DeviationReport = new DeviationReport() { Date = DateTime.Now };
			if (ShowInRegistrationProjects.Count == 1)
			{
				var dev = ShowInRegistrationProjects[0] as Project;
				if (dev != null)
                {
					deviationReport.Project = new Project 
					{ 
						Id = dev.Id, 
						Name = dev.Name
					};
				}
			}
			if (DeviationsSeverities != null)
			{
				// With more than two severities, the second one becomes the default.
				if (DeviationsSeverities.Count > 2)
				{
					deviationReport.Severity = DeviationsSeverities[1];
				}
			}

			// The backup is taken after these defaults, so a new report that has not been touched
			// counts as unchanged.
			var backup = (DeviationReport)deviationReport.Clone();
			deviationReport.SetBackup(ref backup);

			return result;
		}

		/// <summary>
		/// Stops tracking on the previous project and detaches its events, and then throws if item
		/// is null.
		/// </summary>
		public async Task<ProjectItemResult> SetCurrentItemAsync(object item)
		{
			if (backup != null)
			{
				backup = null;
			}

			if (currentItem != null)
			{
				currentItem.IsTracking = false;
				currentItem.ClearEvents();
			}

			if (item == null)
			{
				throw new ArgumentNullException("cannot set CurrentItem as null");
			}

			ProjectItemResult result = new ProjectItemResult();
			result.StatusCode = HttpStatusCode.OK;

			// A Project with an id of 0 or more is reloaded in full from the data manager, and its
			// subprojects are fetched; a failed load returns NotAcceptable. Any other object is
			// used as a FullProject just as it was passed.
			if (item is Project)
			{
				var projectId = (item as Project).Id;

				if (projectId > -1)
				{
					var res = await GetProjectByIdAsync(projectId);
					if (res.StatusCode == HttpStatusCode.OK)
					{
						currentItem = res.Project;
						await GetSubprojectsAsync(true, projectId);
						SubProjectCount = SubProjects.Count;
					}
					else
					{
						result.StatusCode = HttpStatusCode.NotAcceptable;
						return result;
					}
				}
			}
			else
			{
				currentItem = item as FullProject;
			}

			// A project with id 0 gets the next project number.
			if (currentItem.Id == 0)
			{
				var pNresult = await GetProjectNumber();
				if (pNresult.StatusCode == HttpStatusCode.OK)
				{
					currentItem.Number = pNresult.Number;
				}
			}

			RegistrationRules.Instance.ObeyToRules(ref currentItem, true);

			currentItem.ShowDepartment = Departments.Count>0;

			// When no department is chosen, a departments entry with id -1 is used if the list
			// holds one.
			if (currentItem.Departments == null || currentItem.Departments.Count == 0)
			{
				var dep = Departments.FirstOrDefault(x => x.Id == -1);
				if (dep != null)
				{
					currentItem.Departments = new ObservableList<Department>() { dep as Department };
				}
			}

			FillDescriptors();
			ApplyPermissions();
			// The backup is cloned after the rules, defaults and permissions have been applied, so
			// CancelCurrentItemAsync treats this state as unchanged.
			backup = (FullProject)currentItem.Clone();
			currentItem.SetBackup(ref backup);

			currentItem.IsTracking = true;
			OnPropertyChanged(nameof(SaveText));

			return result;
		}

		/// <summary>
		/// Throws for ids of 0 or below. A failed load returns that load's result unchanged.
		/// </summary>
		public async Task<ProjectItemResult> SetCurrentItemAsync(int id)
		{
			if (id <= 0)
			{
				throw new Exception("Invalid argument: id <= 0");
			}

			if (backup != null)
			{
				backup = null;
			}

			if (currentItem != null)
			{
				currentItem.IsTracking = false;
				currentItem.ClearEvents();
			}

			ProjectItemResult result = new ProjectItemResult();
			result.StatusCode = HttpStatusCode.OK;

			var res = await GetProjectByIdAsync(id);
			if (res.StatusCode != HttpStatusCode.OK)
			{
				return res;
			}

			currentItem = res.Project;

			// RootId is taken from the project's document-center root node, and GetFolderAsync
			// uses it to show the root under the project name.
			RootId = CurrentItem.DCProjectRootNodeId;

			await GetSubprojectsAsync(true, id);
			SubProjectCount = currentItem.SubProjectsAmount;

			RegistrationRules.Instance.ObeyToRules(ref currentItem, true);
			
			currentItem.ShowDepartment = Departments.Count > 0;

			if (currentItem.Departments == null || currentItem.Departments.Count == 0)
			{
				var dep = Departments.FirstOrDefault(x => x.Id == -1);
				if (dep != null)
				{
					currentItem.Departments = new ObservableList<Department>() { dep as Department };
				}
			}

			// This is the reverse of the expansion in SaveCurrentItemAsync. When the project lists
			// as many users as there are real permissions, and none of its AlternativeIds is
			// missing from them, the list becomes a single All entry. Example: Permissions holds
			// All plus three users and the project has those three, so only All remains.
			if (Permissions != null && currentItem.Users != null)
			{
				if (Permissions.Count(x => x.Id != -1) == currentItem.Users.Count)
				{
					var tmp = currentItem.Users.Select(x => x.AlternativeId).Except(Permissions.Where(x => x.Id != -1).Select(x => x.AlternativeId));
					if (!tmp.Any())
					{
						currentItem.Users.Clear();
						currentItem.Users.Add(new UserPermission() { Id = -1, Name = StringService.All, AlternativeId = string.Empty });
					}
				}
			}

			// The same check is done for work descriptions, this time matched by id.
			if (WorkDescriptions != null && currentItem.WorkDescriptions != null)
			{
				if (WorkDescriptions.Count(x => x.Id != -1) == currentItem.WorkDescriptions.Count)
				{
					var tmp = currentItem.WorkDescriptions.Select(x => x.Id).Except(WorkDescriptions.Where(x => x.Id != -1).Select(x => x.Id));
					if (!tmp.Any())
					{
						currentItem.WorkDescriptions.Clear();
						currentItem.WorkDescriptions.Add(new WorkDescription() { Id = -1, Name = StringService.All });
					}
				}
			}

			FillDescriptors();
			ApplyPermissions();
			backup = (FullProject)currentItem.Clone();
			currentItem.SetBackup(ref backup);

			currentItem.IsTracking = true;
			OnPropertyChanged(nameof(SaveText));

			return result;
		}

		/// <summary>
		/// Administrators and Super users may edit and see every field; for other users the
		/// project's own CanEdit decides. PrivilegedUser is set from the edit flag. Editors see
		/// work descriptions when the per-project rule allows them, and see cost and rate fields
		/// only as project administrators, but never see permissions. Read-only users see none of
		/// these fields.
		/// </summary>
		private void ApplyPermissions()
		{
			var isEditable = false;
			var isPrivilegedUser = false;
			var userRole = Settings.Instance.UserObject.User.Role;

			if (userRole == Role.Administrator || userRole == Role.Super)
			{
				isEditable = true;
				isPrivilegedUser = true;
			}
			else
			{
				var userId = Settings.Instance.UserId;

				isEditable = currentItem.CanEdit;
			}

			currentItem.PrivilegedUser = isEditable;
			currentItem.CanEdit = isEditable;

			var showWD = RegistrationRules.Instance.WorkDescriptionPerProject;
			if (isPrivilegedUser)
			{
				currentItem.ShowWorkDedscription = showWD;
				currentItem.ShowPermissions = true;
				currentItem.ShowInternalCostPerHour = true;
				currentItem.ShowHourlyRate = true;
				currentItem.ShowCalculatedHourConsumption = true;
				// Hour consumption is hidden for new projects, which have id 0.
				currentItem.ShowHourConsumption = (currentItem.Id == 0) ? false : true;
			}
			else if (isEditable)
			{
				currentItem.ShowWorkDedscription = showWD;
				currentItem.ShowPermissions = false;
				if (userRole == Role.ProjectAdministrator)
				{
					currentItem.ShowInternalCostPerHour = true;
					currentItem.ShowHourlyRate = true;
					currentItem.ShowCalculatedHourConsumption = true;
				}
				else
				{
					currentItem.ShowInternalCostPerHour = false;
					currentItem.ShowHourlyRate = false;
					currentItem.ShowCalculatedHourConsumption = false;
				}
				
			}
			else
			{
				currentItem.ShowWorkDedscription = false;
				currentItem.ShowPermissions = false;
				currentItem.ShowInternalCostPerHour = false;
				currentItem.ShowHourlyRate = false;
				currentItem.ShowCalculatedHourConsumption = false;
			}
		}

		/// <summary>
		/// After the base descriptors, descriptors for the current project's Name and Number are
		/// added, looked up on its runtime type.
		/// </summary>
		protected override void FillDescriptors()
		{
			base.FillDescriptors();

			#region Project descriptors

			var type = currentItem.GetType();
			string p = string.Empty;

			p = GetPropertyName(() => currentItem.Name);
			GetDescriptor(ref p, ref type);

			p = GetPropertyName(() => currentItem.Number);
			GetDescriptor(ref p, ref type);

			#endregion
		}

		#region Customer methods
		/// <summary>
		/// Loads only when forced or when the list is empty. On success the local list is cleared
		/// so its getter rebuilds from the refreshed cache, and an open picker is told to read its
		/// items again.
		/// </summary>
		public async Task<BaseResult> GetCustomersAsync(bool force = false)
		{
			var result = new CustomersResult();
			if (Customers != null && Customers.Count > 0 && !force)
			{
				result.StatusCode = HttpStatusCode.OK;
			}
			else
			{
				Loading = true;
				result = await ViewModelBase.cache.GetCustomersAsync(false);
				if (result.StatusCode == HttpStatusCode.OK)
				{
					customers.Clear();
					OnPropertyChanged(nameof(Customers));
					
					if (contextAwareCollection != null)
						OnPropertyChanged(nameof(ContextAwareCollection));
				}
				Loading = false;
			}

			return result;
		}

		/// <summary>
		/// Writes the number into the current customer, so a customer must be set first.
		/// </summary>
		public async Task<CustomerNumberResult> GetNextCustomerNumber()
		{
			var result = await ViewModelBase.dManager.GetNextCustomerNumber();
			this.currentCustomer.CustomerNumber = result.Number;
			return result;
		}

		public async Task<BaseResult> CreateNewCustomerAsync()
		{
			BaseResult result = new BaseResult();
			result.StatusCode = HttpStatusCode.OK;

			var customer = new CustomerEx();
			return await SetCurrentCustomerAsync(customer);
		}

		public async Task<CustomerResult> SetCurrentCustomerAsync(CustomerEx item)
		{
			CustomerResult result = new CustomerResult();
			result.StatusCode = HttpStatusCode.OK;

			// The given customer becomes currentCustomer, and a new backup is taken of it.
			currentCustomer = item;

			CustomerEx backup = (CustomerEx)currentCustomer.Clone();
			currentCustomer.SetBackup(ref backup);

			return result;
		}

		/// <summary>
		/// A validation failure returns ExpectationFailed with the code in Result, unlike the
		/// NotAcceptable used by the other saves.
		/// </summary>
		public async Task<SaveCustomerResult> SaveCurrentCustomerAsync()
		{
			var result = new SaveCustomerResult();
			var id = -1;

			Loading = true;

			ValidationResult validation = null;
			RegistrationRules.Instance.Validate(ref validation, ref currentCustomer);
			if (!validation.Valid)
			{
				result.StatusCode = HttpStatusCode.ExpectationFailed;
				result.Title = StringService.Error;
				result.Error = validation.Error;
				result.Result = validation.Code;

				Loading = false;
				return result;
			}

			result = await dManager.SaveCustomerAsync(currentCustomer);
			if (result.StatusCode == HttpStatusCode.OK)
			{
				// Result.Customer is set only on success.
				id = result.Customer.Id;
				// After saving, the customer list is reloaded, the picker is switched to
				// Customers, and the saved customer is assigned by id to the current project,
				// which must therefore be set.
				var resp = await ViewModelBase.cache.GetCustomersAsync(false);
				if (resp.StatusCode == HttpStatusCode.OK)
				{
					customers.Clear();
					CollectionContext = CollectionContext.Customers;
					currentItem.Customer = Customers.FirstOrDefault(x => x.Id == id) as Customer;
				}
			}

			Loading = false;
			return result;
		}

		/// <summary>
		/// Without force, unsaved customer changes give MultipleChoices. When forced with
		/// preserveRegistration, a stored customer (id above 0) is restored from its backup and a
		/// new one is restarted. When forced without it, the customer is dropped.
		/// </summary>
		public async Task<BaseResult> CancelCurrentCustomer(bool force = false, bool preserveRegistration = false)
		{
			var result = new BaseResult();
			result.StatusCode = HttpStatusCode.OK;

			if (currentItem == null)
			{
				return result;
			}

			if (!force)
			{
				if (!currentCustomer.Equals())
				{
					result.StatusCode = HttpStatusCode.MultipleChoices;
					result.Title = StringService.Warning;
					result.Error = StringService.RegisterNotSaved;
					return result;
				}
			}
			else if (preserveRegistration)
			{
				if (currentCustomer.Id > 0)
				{
					await SetCurrentCustomerAsync(currentCustomer.Backup);
				}
				else
				{
					await CreateNewCustomerAsync();
				}
			}
			else
			{
				currentCustomer = null;
			}

			return result;
		}
		#endregion

		#region Departments methods
		/// <summary>
		/// Follows the same pattern as GetCustomersAsync: it loads when forced or empty, then
		/// clears the local list and notifies the view.
		/// </summary>
		public async Task<BaseResult> GetDepartmentsAsync(bool force = false)
		{
			var result = new DepartmentsResult();
			if (Departments != null && Departments.Count > 0 && !force)
			{
				result.StatusCode = HttpStatusCode.OK;
			}
			else
			{
				Loading = true;
				result = await ViewModelBase.cache.GetDepartmentsAsync(false);
				if (result.StatusCode == HttpStatusCode.OK)
				{
					departments.Clear();
					OnPropertyChanged(nameof(Departments));
					
					if (contextAwareCollection != null)
						OnPropertyChanged(nameof(ContextAwareCollection));
				}
				Loading = false;
			}

			return result;
		}
		#endregion

		/// <summary>
		/// Takes preserveRegistration before force, the opposite order to the weather log and photo
		/// bucket cancels. Unsaved changes compared with the backup give MultipleChoices unless
		/// forced.
		/// </summary>
		public async Task<BaseResult> CancelCurrentItemAsync(bool preserveRegistration = false, bool force = false)
		{
			var result = new BaseResult();
			result.StatusCode = HttpStatusCode.OK;

			if (currentItem == null)
			{
				return result;
			}

			if (!force && (!currentItem.Equals(backup)))
			{
				result.StatusCode = HttpStatusCode.MultipleChoices;
				result.Title = StringService.Warning;
				result.Error = StringService.RegisterNotSaved;
				return result;
			}

			// The context field is reset directly, so the picker is not rebound.
			collectionContext = CollectionContext.None;

			if (preserveRegistration)
			{
				// A stored project is reloaded from its backup, while a new one is restarted
				// blank.
				if (currentItem.Id > 0)
				{
					await SetCurrentItemAsync(backup);
				}
				else
				{
					await CreateProjectItemAsync();
				}
			}
			else
			{
				CurrentItem = null;
			}

			return result;
		}

		#region Work Descriptions methods
		/// <summary>
		/// Follows the same pattern as GetCustomersAsync, minus the picker notification.
		/// </summary>
		public async Task<BaseResult> GetWorkDescriptionsAsync(bool force = false)
		{
			var result = new WorkDescriptionsResult();
			if (WorkDescriptions != null && WorkDescriptions.Count > 0 && !force)
			{
				result.StatusCode = HttpStatusCode.OK;
			}
			else
			{
				Loading = true;
				result = await ViewModelBase.cache.GetWorkDescriptionsAsync(false);
				if (result.StatusCode == HttpStatusCode.OK)
				{
					workDescriptions.Clear();
					OnPropertyChanged(nameof(WorkDescriptions));
				}
				Loading = false;
			}

			return result;
		}
		#endregion

		#region Permissions methods
		/// <summary>
		/// On success only a notification is raised. The local list is not cleared, so it is
		/// rebuilt on the next read only if the cache's sync time has changed.
		/// </summary>
		public async Task<BaseResult> GetPermissionsAsync(bool force = false)
		{
			var result = new UserPermissionsResult();
			if (Permissions != null && Permissions.Count > 0 && !force)
			{
				result.StatusCode = HttpStatusCode.OK;
			}
			else
			{
				Loading = true;
				result = await ViewModelBase.cache.GetUserPermissionsAsync(false);
				if (result.StatusCode == HttpStatusCode.OK)
				{
					OnPropertyChanged(nameof(Permissions));
				}
				Loading = false;
			}

			return result;
		}
		#endregion
		#region SubProjects

		/// <summary>
		/// Skips loading when subprojects exist and force is off. An id of -1 loads all subprojects
		/// and clears the local list so it rebuilds. A project id instead refreshes the
		/// current-subproject list when any subprojects exist.
		/// </summary>
		public async Task<BaseResult> GetSubprojectsAsync(bool force = false, int id = -1)
		{
			SubProjectsResult result = new SubProjectsResult();
			if (SubProjects != null && SubProjects.Count > 0 && !force)
			{
				Loading = false;
				result.StatusCode = HttpStatusCode.OK;
				return result;
			}

			Loading = true;
        
            result = await ViewModelBase.cache.GetSubprojectsAsync(id, false);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                if (id > -1)
                {
                    var spj = result.SubProjects;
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

			OnPropertyChanged(nameof(SubProjects));

			if (contextAwareCollection != null)
				OnPropertyChanged(nameof(ContextAwareCollection));

			var projId = -1;
			Project proj = null;

			if (collectionContext == CollectionContext.PhotoBucketSubProjects)
			{
				if (photoBucket != null)
				{
					if (photoBucket.Project != null)
					{
                        projId = photoBucket.Project.Id;
                        GetProject(projId, ref proj);							
					}
				}
			}	
			else if (collectionContext == CollectionContext.WeatherLogSubprojects)
			{
				if (weatherLog != null)
				{
					if (weatherLog.Project != null)
					{
                        projId = weatherLog.Project.Id;
                        GetProject(projId, ref proj);
					}
				}
			}

			Loading = false;
			return result;
		}


        /// <summary>
        /// Sets p to the entry in Projects with that id, or to null when the project is not listed.
        /// </summary>
        void GetProject(int id, ref Project p)
        {
            p = Projects.FirstOrDefault(x => x.Id == id) as Project;
        }

		/// <summary>
		/// Only fetches the project; the caller assigns it. The CurrentItem notification is raised
		/// whatever the result.
		/// </summary>
		public async Task<ProjectItemResult> GetProjectByIdAsync(int id)
		{
			ProjectItemResult result = new ProjectItemResult();
			Loading = true;
			result = await dManager.GetProjectByIdAsync(id);
			OnPropertyChanged(nameof(CurrentItem));
			Loading = false;
			return result;
		}

		/// <summary>
		/// Clearing the list and then reading CurrentSubprojects forces its getter to refill it;
		/// the read is kept for that side effect.
		/// </summary>
		void SetCurrentSubProjects(bool projectChanged = false)
		{
			if (projectChanged && currentItem != null)
			{
				currentItem.Subprojects = null;
			}

			currentSubprojects.Clear();

			var cs = CurrentSubprojects;

			OnPropertyChanged(nameof(CurrentSubprojects));
		}

		#endregion

		/// <summary>
		/// Requests a number with id -1 and writes it into the current project, so a project must
		/// be set.
		/// </summary>
		public async Task<ProjectNumberResult> GetProjectNumber()
		{
			ProjectNumberResult result = await dManager.GetProjectNumberAsync(-1);
			currentItem.Number = result.Number;
			return result;
		}

		/// <summary>
		/// Loads weather statuses from the cache when forced or when the list is empty, then clears
		/// the local list so it rebuilds.
		/// </summary>
		public async Task<BaseResult> GetWeatherTypesAsync(bool force = false)
		{
			var result = new BaseNamedResult();
			if (WeatherTypes != null && WeatherTypes.Count > 0 && !force)
			{
				result.StatusCode = HttpStatusCode.OK;
			}
			else
			{
				Loading = true;
				result = await ViewModelBase.cache.GetWeatherStatusesAsync();
				if (result.StatusCode == HttpStatusCode.OK)
				{
					weatherTypes.Clear();
					OnPropertyChanged(nameof(WeatherTypes));
				}
				Loading = false;
			}

			return result;
		}

		/// <summary>
		/// Follows the same pattern for deviation reasons.
		/// </summary>
		public async Task<BaseResult> GetDeviationsReasons(bool force = false)
		{
			var result = new BaseNamedResult();
			if (DeviationsReasons != null && DeviationsReasons.Count > 0 && !force)
			{
				result.StatusCode = HttpStatusCode.OK;
			}
			else
			{
				Loading = true;
				result = await ViewModelBase.cache.GetDeviationsReasonsAsync(false);
				if (result.StatusCode == HttpStatusCode.OK)
				{
					deviationsReasons.Clear();
					OnPropertyChanged(nameof(DeviationsReasons));
				}
				Loading = false;
			}

			return result;
		}

		/// <summary>
		/// Follows the same pattern for deviation relations.
		/// </summary>
		public async Task<BaseResult> GetDeviationsRelations(bool force = false)
		{
			var result = new BaseNamedResult();
			if (DeviationsRelations != null && DeviationsRelations.Count > 0 && !force)
			{
				result.StatusCode = HttpStatusCode.OK;
			}
			else
			{
				Loading = true;
				result = await ViewModelBase.cache.GetDeviationsRelationsAsync(false);
				if (result.StatusCode == HttpStatusCode.OK)
				{
					deviationsRelations.Clear();
					OnPropertyChanged(nameof(DeviationsRelations));
				}
				Loading = false;
			}

			return result;
		}

		/// <summary>
		/// As with permissions, a successful load only raises a notification, and the rebuild
		/// depends on the cache's sync time.
		/// </summary>
		public async Task<BaseResult> GetDeviationsSeverities(bool force = false)
		{
			var result = new BaseNamedResult();
			if (DeviationsSeverities != null && DeviationsSeverities.Count > 0 && !force)
			{
				result.StatusCode = HttpStatusCode.OK;
			}
			else
			{
				Loading = true;
				result = await ViewModelBase.cache.GetDeviationsSeveritiesAsync(false);
				if (result.StatusCode == HttpStatusCode.OK)
				{
					OnPropertyChanged(nameof(DeviationsSeverities));
				}
				Loading = false;
			}

			return result;
		}

		/// <summary>
		/// Checks Name first, then Number. The first blank one sets error and errorId, which
		/// SaveCurrentItemAsync returns. A value made only of whitespace counts as blank.
		/// </summary>
		bool ValidateSaveData()
		{
			#region Project fields

			if (string.IsNullOrWhiteSpace(currentItem.Name) || string.IsNullOrEmpty(currentItem.Name))
			{
				error = ProjectValidationError.Error2.Error;
				errorId = ProjectValidationError.Error2.Code;
				return false;
			}

			if (string.IsNullOrWhiteSpace(currentItem.Number) || string.IsNullOrEmpty(currentItem.Number))
			{
				error = ProjectValidationError.Error3.Error;
				errorId = ProjectValidationError.Error3.Code;
				return false;
			}
			#endregion

			return true;
		}

		#endregion

		#region Multiple Collection Context

		CollectionContext multipleCollectionContext = CollectionContext.None;
		public CollectionContext MultipleCollectionContext
		{
			get
			{
				return multipleCollectionContext;
			}
			// Binds the multi-choice list for the context and marks its selected entries. While a
			// refresh runs, the search term is kept and the marks come from the remembered pending
			// selections, so choices not yet committed survive a reload. Otherwise they come from
			// the current project, which must then be set. Any other context leaves the bound list
			// unchanged.
			set
			{
				multipleCollectionContext = value;

				if (!isInRefreshingState)
					contextAwareMultipleSearchTerm = string.Empty;

				switch (multipleCollectionContext)
				{
					case CollectionContext.Departments:
						ContextAwareMultipleCollection = Departments;
						if (isInRefreshingState)
							MappingSelectedItems(Departments, null);
						else
							MappingSelectedItems(Departments, currentItem.Departments);
						break;

					case CollectionContext.Permissions:
                        ContextAwareMultipleCollection = Permissions;
						if (isInRefreshingState)
							MappingSelectedItems(Permissions, null);
						else
							MappingSelectedItems(Permissions, currentItem.Users);
						break;

					case CollectionContext.WorkDescriptions:
						ContextAwareMultipleCollection = WorkDescriptions;
						if (isInRefreshingState)
							MappingSelectedItems(WorkDescriptions, null);
						else
							MappingSelectedItems(WorkDescriptions, currentItem.WorkDescriptions);
						break;

					case CollectionContext.SubProjects:
						ContextAwareMultipleCollection = SubProjects;
						if (isInRefreshingState)
							MappingSelectedItems(SubProjects, null);
						else
							MappingSelectedItems(SubProjects, currentItem.Subprojects);
						break;
				}

				GC.Collect(1, GCCollectionMode.Optimized); 

				OnPropertyChanged(nameof(MultipleCollectionContext));
			}
		}

		/// <summary>
		/// Cache sync time seen at each list's last rebuild. A mismatch with the cache makes the
		/// matching getter rebuild.
		/// </summary>
		DateTime syncTimePermissions;
		DateTime syncTimeProjects;
		DateTime syncTimeShowInRegistrationProjects;
		DateTime syncTimeSubProjects;
		DateTime syncTimeCustomers;
		DateTime syncTimeCustomersActive;
		DateTime syncTimeWorkDescriptions;
		DateTime syncTimeDepartments;
		DateTime syncTimeWeatherTypes;
		DateTime syncTimeDeviationsReasons;
		DateTime syncTimeDeviationsRelations;
		DateTime syncTimeDeviationsSeverities;

		/// <summary>
		/// True only while RefreshContextAwareMultipleCollectionAsync reloads data and rebinds the
		/// list.
		/// </summary>
		bool isInRefreshingState = false;

		/// <summary>
		/// Returns NotAcceptable when no context is set and NotModified for a context without a
		/// loader. The flag stays on while the data reloads and the context is assigned again,
		/// which rebinds the list and restores the pending marks.
		/// </summary>
		public async Task<BaseResult> RefreshContextAwareMultipleCollectionAsync()
		{
			var result = new BaseResult();

			if (multipleCollectionContext == CollectionContext.None)
			{
				result.StatusCode = HttpStatusCode.NotAcceptable;
				result.Title = StringService.Error;
				result.Error = "MultipleCollectionContext has not been set on ViewModel";
				return result;
			}

			this.isInRefreshingState = true;

			switch (multipleCollectionContext)
			{				
				case CollectionContext.Departments:
					result = await GetDepartmentsAsync(true);
					break;

				case CollectionContext.Permissions:
					result = await GetPermissionsAsync(true);
					break;

				case CollectionContext.WorkDescriptions:
					result = await GetWorkDescriptionsAsync(true);
					break;

				case CollectionContext.SubProjects:
					result = await GetSubprojectsAsync(true);
					break;

				default:
					result.StatusCode = HttpStatusCode.NotModified;
					break;
			}

			MultipleCollectionContext = multipleCollectionContext;

			isInRefreshingState = false;

			return result;
		}

		/// <summary>
		/// Discards pending changes by marking the bound list again from the current project's
		/// saved selections; those selections also become the remembered list.
		/// </summary>
		public void ContextAwareMultipleCollectionReset()
		{
			IEnumerable selectedItems = null;

			switch (multipleCollectionContext)
			{
				case CollectionContext.Departments:
					selectedItems = currentItem.Departments;
					break;

				case CollectionContext.Permissions:
					selectedItems = currentItem.Users;
					break;

				case CollectionContext.WorkDescriptions:
					selectedItems = currentItem.WorkDescriptions;
					break;

				case CollectionContext.SubProjects:
					selectedItems = currentItem.Subprojects;
					break;
			}

			MappingSelectedItems(contextAwareMultipleCollection, selectedItems);
		}

		/// <summary>
		/// Replaces the project's list with copies of every marked entry in the full bound list,
		/// ignoring the search filter. It then reports to tracking whether the project still equals
		/// its backup.
		/// </summary>
		public void ContextAwareMultipleCollectionCommit()
		{
			if (multipleCollectionContext == CollectionContext.None) 
				return;

			switch (multipleCollectionContext)
			{
				case CollectionContext.Departments:
					currentItem.Departments.Clear();
					foreach (var item in contextAwareMultipleCollection)
					{
						if (item.LogicAttributeIsSelected)
						{
							currentItem.Departments.Add(new Department() { Id = item.Id, Name = item.Name });
						}
					}
					break;

				case CollectionContext.Permissions:
					currentItem.Users.Clear();
					foreach (var item in contextAwareMultipleCollection.Where(x => x.LogicAttributeIsSelected))
					{
						currentItem.Users.Add(new UserPermission() { Id = item.Id, AlternativeId = item.AlternativeId, Name = item.Name });
					}
					break;

				case CollectionContext.WorkDescriptions:
					currentItem.WorkDescriptions.Clear();
					foreach (var item in contextAwareMultipleCollection.Where(x => x.LogicAttributeIsSelected))
					{
						currentItem.WorkDescriptions.Add(new WorkDescription() { Id = item.Id, Name = item.Name });
					}
					break;

				case CollectionContext.SubProjects:
					currentItem.Subprojects.Clear();
					foreach (var item in contextAwareMultipleCollection)
					{
						if (item.LogicAttributeIsSelected)
						{
							currentItem.Subprojects.Add(new SubProject() { Id = item.Id, Name = item.Name });
						}
					}
					// Committing subprojects also updates the subproject count and the
					// has-subprojects flag.
					currentItem.SubProjectsAmount = currentItem.Subprojects.Count;
					currentItem.HasSubprojects = currentItem.SubProjectsAmount > 0;

					break;
			}

			{
				bool unchanged = currentItem.Equals();
				currentItem.Track(ref unchanged);
			}
		
		}

		string contextAwareMultipleSearchTerm;
		public string ContextAwareMultipleSearchTerm
		{
			get
			{
				return contextAwareMultipleSearchTerm;
			}
			set
			{
				// Works like ContextAwareSearchTerm, comparing without regard to case against the
				// last applied term.
				if (string.Compare(lastContextAwareMultipleSearchTerm, value, true) != 0)
				{
					SetProperty(ref contextAwareMultipleSearchTerm, value);
					OnPropertyChanged(nameof(ContextAwareMultipleCollection));
					lastContextAwareMultipleSearchTerm = contextAwareMultipleSearchTerm;
				}
			}
		}

		ObservableCollection<INamed> contextAwareMultipleCollection;
		public ObservableCollection<INamed> ContextAwareMultipleCollection
		{
			get
			{
				// Filtering is a lowercase substring match, and marked entries are always kept so
				// a selection stays visible while searching. Example: the term "ab" keeps "Abby"
				// and a marked "Zed" but drops an unmarked "Zed".
				if (string.IsNullOrEmpty(contextAwareMultipleSearchTerm))
					return contextAwareMultipleCollection;
				else
					return new ObservableCollection<INamed>(contextAwareMultipleCollection.Where(x => x.Name.ToLower().Contains(contextAwareMultipleSearchTerm.ToLower()) || x.LogicAttributeIsSelected));
			}
			set
			{
				SetProperty(ref contextAwareMultipleCollection, value);
			}
		}

		/// <summary>
		/// Clears every mark in source, then marks the entries that match the selection. Entries
		/// with id -10 and an AlternativeId are matched on AlternativeId, all others on Id. With
		/// null, the remembered selection list is used and kept; otherwise that list is replaced by
		/// the given items.
		/// </summary>
		protected void MappingSelectedItems(ObservableCollection<INamed> source, IEnumerable selectedItems)
		{
			EraseSelectedItems(source);

			if (selectedItems == null)
			{				
				foreach (var item in contextAwareMultipleCollectionsSelectedItems)
				{
					if (item != null)
					{
						var mappedItem = default(INamed);
						if (item.Id == -10 && !string.IsNullOrEmpty(item.AlternativeId))
							mappedItem = source.FirstOrDefault(i => i.AlternativeId == item.AlternativeId);
						else
							mappedItem = source.FirstOrDefault(i => i.Id == item.Id);

						if (mappedItem != null)
						{
							mappedItem.LogicAttributeIsSelected = true;
						}
					}
				}
				return;
			}

			contextAwareMultipleCollectionsSelectedItems.Clear();
			foreach (var item in selectedItems)
			{
				var origItem = item as INamed;						
				if (origItem != null)
				{
					var mappedItem = default(INamed);
					if (origItem.Id == -10 && !string.IsNullOrEmpty(origItem.AlternativeId))
						mappedItem = source.FirstOrDefault(i => i.AlternativeId == origItem.AlternativeId);
					else
						mappedItem = source.FirstOrDefault(i => i.Id == origItem.Id);
					
					if (mappedItem != null)
					{
						mappedItem.LogicAttributeIsSelected = true;
					}
				}

				// Items that are not INamed are added as null, which is why the remembered list is
				// checked for null above.
				contextAwareMultipleCollectionsSelectedItems.Add(origItem);
			}
		}
		#endregion
		
		#region Rebuild collection status

		/// <summary>
		/// Clears the selection mark on every entry of the given list.
		/// </summary>
		public void EraseSelectedItems(ObservableCollection<INamed> source)
		{
			foreach (var item in source)
			{
				item.LogicAttributeIsSelected = false;
			}
		}

		/// <summary>
		/// Keeps the remembered selection in step with a tick or an untick. Ticking All (id -1)
		/// unmarks and forgets every earlier choice, and ticking anything while All is remembered
		/// unmarks and removes All. Example: All is ticked, then Dept A is ticked, which leaves
		/// only Dept A. A ticked item is added once, matched as in MappingSelectedItems, and an
		/// unticked one is removed.
		/// </summary>
		public void ContextAwareMultipleCollectionChangeSelectState(INamed item, bool selected)
		{
			item.LogicAttributeIsSelected = selected;

			if (selected)
			{
				var p = default(INamed);
				if (item.Id == -10 && !string.IsNullOrEmpty(item.AlternativeId))
					p = contextAwareMultipleCollectionsSelectedItems.FirstOrDefault(p1 => p1.AlternativeId == item.AlternativeId);
				else
					p = contextAwareMultipleCollectionsSelectedItems.FirstOrDefault(p1 => p1.Id == item.Id);

				if (item.Id == -1)
				{
					foreach (var oldSelectedItem in contextAwareMultipleCollectionsSelectedItems)
					{						
						var oldSelectedINamedItem = default(INamed);
						if (oldSelectedItem.Id == -10 && !string.IsNullOrEmpty(oldSelectedItem.AlternativeId))
							oldSelectedINamedItem = contextAwareMultipleCollection.FirstOrDefault(x => x.AlternativeId == oldSelectedItem.AlternativeId);
						else
							oldSelectedINamedItem = contextAwareMultipleCollection.FirstOrDefault(x => x.Id == oldSelectedItem.Id);
						
						if (oldSelectedINamedItem != null)
							oldSelectedINamedItem.LogicAttributeIsSelected = false;
					}

					contextAwareMultipleCollectionsSelectedItems.Clear();
				}
                
				var all = contextAwareMultipleCollectionsSelectedItems.FirstOrDefault(x => x.Id == -1);
				if (all != null)
				{
					var itemToDeselect = contextAwareMultipleCollection.FirstOrDefault(x => x.Id == -1);
					if (itemToDeselect != null) itemToDeselect.LogicAttributeIsSelected = false;

					contextAwareMultipleCollectionsSelectedItems.Remove(all);
				}
				
				if (p == null)
				{
					contextAwareMultipleCollectionsSelectedItems.Add(item);
				}
			}
			else
			{
				var p = default(INamed);
				if (item.Id == -10 && !string.IsNullOrEmpty(item.AlternativeId))
					p = contextAwareMultipleCollectionsSelectedItems.FirstOrDefault(p1 => p1.AlternativeId == item.AlternativeId);
				else
					p = contextAwareMultipleCollectionsSelectedItems.FirstOrDefault(p1 => p1.Id == item.Id);

				if (p != null)
				{
					contextAwareMultipleCollectionsSelectedItems.Remove(p);
				}
			}
		}
		#endregion

		#region Push handling
		/// <summary>
		/// Posts the work to the stored SynchronizationContext, so the lists are rebuilt there
		/// rather than on the calling thread. The pulse update then follows for the notification
		/// type.
		/// </summary>
		protected override void HandleLocalPush(PushNotification message)
		{
			var type = message.Type;

			ViewModelBase.SynchronizationContext.Post(new SendOrPostCallback(o =>
			{
				RebuildInternal();

				RaisePulseUpdate(ref type);
			}), null);
		}

		/// <summary>
		/// Assigns the current context again to rebind the single-choice list from fresh data. That
		/// setter clears the search term, so the term is saved first and put back.
		/// </summary>
		private void RebuildInternal()
		{
			string store = ContextAwareSearchTerm;

			CollectionContext = collectionContext;
			ContextAwareSearchTerm = store;
		}

		protected override void HandleLocalizationPush(PushNotification message)
		{
		
		}

		protected override void HandleRemotePush(PushNotification message)
		{
		
		}

		/// <summary>
		/// Rebuilds both pickers and returns the multi-choice or the single-choice list, as asked.
		/// </summary>
		public override IList<INamed> Rebuild(bool isMultiChoice)
		{
			RebuildInternal();

			MultipleCollectionContext = multipleCollectionContext;

			if (isMultiChoice)
				return ContextAwareMultipleCollection;

			else
				return ContextAwareCollection;
		}
		#endregion

		#region Document Center
		List<GQLFolder> breadcrumbs = new List<GQLFolder>();
		public List<GQLFolder> Breadcrumbs
        {
			get { return breadcrumbs; }
			private set { breadcrumbs = value; }
        }

		public GQLFolder CurrentFolder { get; private set; }

		public string RootId { get; private set; }

		ObservableList<GQLNode> nodes;
        public ObservableList<GQLNode> Nodes
        {
            get { return nodes; }

            private set { nodes = value; }
        }

		public DCMenuContext MenuContext { get; set; }

		public GQLPermissionLevel UserPermissionLevel { get; set; }

		List<DCMenuItem> menuItems;
        public List<DCMenuItem> MenuItems
        {
            // Returns a new list on each read, holding the entries whose permission level does not
            // exceed the user's and whose context contains every flag of MenuContext.
            get
            {
                return menuItems
						.Where(rc => rc.PermissionLevel <= UserPermissionLevel && rc.Context.HasFlag(MenuContext))
						.ToList();
            }
        }

        #region Actions
		/// <summary>
		/// Returns BadRequest when the project has no document-center root yet; otherwise it loads
		/// the root as both the folder and the root.
		/// </summary>
		public async Task<BaseResult> GetProjectFolderAsync()
        {
			if (string.IsNullOrWhiteSpace(currentItem.DCProjectRootNodeId))
				return new BaseResult
				{
					StatusCode = HttpStatusCode.BadRequest
				};

			return await GetFolderAsync(currentItem.DCProjectRootNodeId, currentItem.DCProjectRootNodeId);
		}

		/// <summary>
		/// On a non-OK status or a missing project, a new result that carries only the status is
		/// returned, so an OK status with no project still reports OK.
		/// </summary>
		public async Task<GetProjectResult> GetProjectHashId(int projectId)
		{
			GetProjectResult result = await dManager.GetGQLProject(projectId);

			if (result.StatusCode != HttpStatusCode.OK || result.Project == null)
            {
                return new GetProjectResult
				{
					StatusCode = result.StatusCode
				};
			}
            else return result;
		}

		/// <summary>
		/// On success, Nodes is replaced by the folder's subfolders followed by its files, and
		/// Breadcrumbs by its path. The root folder is shown with the project's name, both in
		/// CurrentFolder and in the path.
		/// </summary>
		public async Task<NodeResult> GetFolderAsync(string folderId, string rootId)
        {
            NodeResult result = new NodeResult { StatusCode = HttpStatusCode.OK };

			result = await dManager.GetDCMetaTreeAsync(folderId, rootId);
			if (result.StatusCode != HttpStatusCode.OK)
				return result;

			this.CurrentFolder = result.Folder;
			this.Nodes.Clear();
			this.Nodes.AddRange(this.CurrentFolder.Content.Folders);
			this.Nodes.AddRange(this.CurrentFolder.Content.Files);

			this.Breadcrumbs.Clear();
			this.Breadcrumbs.AddRange(this.CurrentFolder.Breadcrumb);

			if (this.CurrentFolder.Id == this.RootId)
			{
				this.CurrentFolder.Name = currentItem.Name;
			}

			var folder = this.Breadcrumbs.FirstOrDefault(it => it.Id == this.RootId);
			if (folder != null)
			{
				folder.Name = currentItem.Name;
			}

			return result;
		}

		/// <summary>
		/// Each change to a node reloads the current folder on success, so Nodes and Breadcrumbs
		/// reflect it; on failure the result of the change is returned as it is.
		/// </summary>
		public async Task<NodeResult> RenameFolderAsync(string folderId, string folderName)
        {
			NodeResult result = await dManager.UpdateFolderName(folderId, folderName);

			if (result.StatusCode != HttpStatusCode.OK || result.Folder == null)
				return result;

			return await GetFolderAsync(CurrentFolder.Id, RootId);
		}

		public async Task<NodeResult> RenameFileAsync(string fileId, string fileName)
        {
			NodeResult result = await dManager.UpdateFileName(fileId, fileName);

			if (result.StatusCode != HttpStatusCode.OK || result.File == null)
				return result;

			return await GetFolderAsync(CurrentFolder.Id, RootId);
		}

		/// <summary>
		/// A new folder causes its parent to be loaded, and the parent becomes CurrentFolder.
		/// </summary>
		public async Task<NodeResult> CreateFolderAsync(string parentId, string folderName)
        {
			var result = await dManager.CreateFolder(parentId, folderName);

			if (result.StatusCode != HttpStatusCode.OK || result.Folder == null)
				return result;

			return await GetFolderAsync(parentId, RootId);
		}

		public async Task<NodeDeleteStatusResult> DeleteStatus(string nodeId)
        {
			return await dManager.DeleteStatus(nodeId);
		}

		public async Task<NodeResult> DeleteFileAsync(string fileId)
        {
			NodeResult result = await dManager.DeleteFile(fileId);

			if (result.StatusCode != HttpStatusCode.OK || !result.Success)
				return result;

			return await GetFolderAsync(CurrentFolder.Id, RootId);
		}

		public async Task<NodeResult> DeleteFolderAsync(string folderId)
        {
			NodeResult result = await dManager.DeleteFolder(folderId);

			if (result.StatusCode != HttpStatusCode.OK || !result.Success)
				return result;

			return await GetFolderAsync(CurrentFolder.Id, RootId);
		}

		/// <summary>
		/// Does not reload the folder; CompleteUpload does that once it succeeds.
		/// </summary>
		public async Task<CreateFileResult> CreateFile(string folderId, string name)
        {
			return await dManager.CreateFile(folderId, name);
		}

		public async Task<BaseResult> CompleteUpload(string requestId, string fileId)
		{
			BaseResult result = await dManager.CompleteUpload(requestId, fileId);

			if (result.StatusCode != HttpStatusCode.OK)
				return result;

			return await GetFolderAsync(CurrentFolder.Id, RootId);
		}

		/// <summary>
		/// Looks up the project's hash id, creates the center for it, and stores the returned root
		/// id both in RootId and on the current project. A failed step returns its status.
		/// </summary>
		public async Task<CreateDocumentCenterResult> CreateDocumentCenter(int projectId)
        {
			GetProjectResult gpr = await GetProjectHashId(projectId);
			if (gpr.StatusCode != HttpStatusCode.OK || gpr.Project?.HashId == null)
				return new CreateDocumentCenterResult
				{
					StatusCode = gpr.StatusCode
				};
			string hashId = gpr.Project.HashId;

			CreateDocumentCenterResult result = await dManager.CreateDocumentCenter(hashId);
			if (result.StatusCode != HttpStatusCode.OK || result.RootId == null)
				return result;

			RootId = result.RootId;
			currentItem.DCProjectRootNodeId = result.RootId;

			return result;
		}
				
		/// <summary>
		/// Falls back to Read when the request fails or returns no permissions.
		/// </summary>
		public async Task<MidaTo.Shared.Models.GraphQL.GQLPermissionLevel> GetNodePermissions(string nodeId)
        {
			NodeResult result = await dManager.GetNodePermissions(nodeId);
			if (result.StatusCode != HttpStatusCode.OK || result.Node?.Permissions == null)
				return GQLPermissionLevel.Read;

			return DocumentCenterPermissionsHelper.CheckPermissions(result.Node.Permissions);
		}
		#endregion
		#endregion
	}
}

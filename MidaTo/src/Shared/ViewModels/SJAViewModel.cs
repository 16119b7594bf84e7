/*
 * Runs the safe job analysis screens as one shared view model. It loads reference lists (projects,
 * orders, sub-projects, participants, reasons, hazards, participation types) through the cache and
 * dManager. It holds the analysis being edited, with its current subtask and current participant,
 * and pages an overview list through a filter. Every picker goes through CollectionContext, which
 * fills one shared list and marks what is selected, and ContextAwareSelectedIndex, which writes
 * the pick back into the analysis or the filter. Multi-select pickers are finished with
 * CommitMultiSelectAsync or DiscardMultiSelect. Server changes are followed, on success, by
 * reloading the item through SetCurrentItemAsync, and backups compared by Equals detect unsaved
 * edits.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Goods;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Shared.Models.Results.SafeJobAnalysis;
using MidaTo.Shared.Models.SafeJobAnalysis;
using MidaTo.Shared.Models.UserObject;

namespace MidaTo.Shared.ViewModels
{
	/// <summary>
	/// Only one instance exists, reached through Instance. The constructor is private, and Reset
	/// gives every list field except overview and statuses an empty collection before any loader
	/// runs.
	/// </summary>
	public class SJAViewModel : PushListenerViewModel
	{
		/// <summary>
		/// Raised by RaiseLoading, which CommitParticipants calls around sending a participant diff
		/// for a locked or signed analysis.
		/// </summary>
		public event OnLoadingStateChanged LoadingStateChanged;
		/// <summary>
		/// Raised on the synchronization context after an SJASignatureCompleted push has reloaded
		/// the analysis that is open.
		/// </summary>
		public event OnSJAUpdated SJARemotelyCompleted;
		/// <summary>
		/// Raised on the synchronization context after an SJAUpdated push has reloaded the analysis
		/// that is open.
		/// </summary>
		public event OnSJAUpdated SJARemotelyUpdated;

		/// <summary>
		/// Receives the first analysis Id carried by the push, together with the notification
		/// itself.
		/// </summary>
		public delegate void OnSJAUpdated(int sjaId, PushNotification notification);

		/// <summary>
		/// Lock object guarding the first creation of the shared instance.
		/// </summary>
		private static object syncRoot = new Object();
		private static SJAViewModel instance;

		/// <summary>
		/// Holds the two fixed entries made by GetParticipationTypesAsync.
		/// </summary>
		private ObservableCollection<ParticipationType> participationTypes;
		/// <summary>
		/// Cached projects, filtered for a new analysis. Clearing it makes the Projects getter
		/// rebuild on its next read.
		/// </summary>
		private ObservableCollection<ProjectBase> projects;
		/// <summary>
		/// Orders with a "* " name prefix. The Projects getter appends them after the projects.
		/// </summary>
		private ObservableCollection<ProjectBase> orders;
		private ObservableCollection<SubProject> subProjects;
		/// <summary>
		/// Sub-projects of the current item's project. CurrentSubprojects rebuilds this list
		/// whenever it is empty, so clearing it forces a rebuild.
		/// </summary>
		private ObservableCollection<SubProject> currentSubprojects;
		/// <summary>
		/// The same kind of list as currentSubprojects, built for the overview filter's project
		/// instead.
		/// </summary>
		private ObservableCollection<SubProject> currentFilterSubprojects;
		/// <summary>
		/// Cached pickable participants. Clearing it makes the Participants getter rebuild it from
		/// the permission cache.
		/// </summary>
		private ObservableCollection<SJAParticipant> participants;
		private ObservableCollection<SJAReason> reasons;
		private ObservableCollection<SJAHazard> hazards;
		/// <summary>
		/// Cache sync times seen at the last rebuild, compared with the cache to detect new data.
		/// syncTimeSubProjects is read by both sub-project getters, but only CurrentSubprojects
		/// stores it.
		/// </summary>
		private DateTime syncTimeProjects, syncTimeSubProjects;
		/// <summary>
		/// Which picker the shared list currently serves. Both selection setters switch on it.
		/// </summary>
		private SJACollectionContext collectionContext;
		private ObservableCollection<SJAnalysis> overview;
		private ObservableCollection<INamed> statuses;
		private SJAnalysis currentItem;
		private Subtask currentSubtask;
		private SJAParticipant currentParticipant;
		/// <summary>
		/// Participants without a user account, taken from a loaded analysis or added by
		/// SaveCurrentParticipant. Each Participants rebuild puts them at the front.
		/// </summary>
		private List<SJAParticipant> externalParticipants;
		private SJAOverviewFilter filter;
		/// <summary>
		/// Set by CommitParticipants. The next Participants read rebuilds the list and resets the
		/// flag.
		/// </summary>
		private bool forceParticipantsSync;
		/// <summary>
		/// Unfiltered list for the active context. The ContextAwareCollection getter returns it, or
		/// a filtered copy when a search term is set.
		/// </summary>
		private ObservableCollection<INamed> contextAwareCollection;
		/// <summary>
		/// Index into the possibly filtered view. A value of -1 means nothing is selected.
		/// </summary>
		private int contextAwareSelectedIndex;
		private string contextAwareSearchTerm;
		private DateTime syncTimePermissions;

		/// <summary>
		/// Lazily creates the shared instance under a lock.
		/// </summary>
		public static SJAViewModel Instance
		{
			get
			{
				// The outer check skips the lock once the instance exists. The inner check stops
				// two threads that both saw null from each creating an instance.
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
						{
							instance = new SJAViewModel();
						}
					}
				}

				// Every access makes this instance the top push listener.
				Settings.Instance.TopListener = instance;
				return instance;
			}
		}

		/// <summary>
		/// Reset creates the collections and subscribes to the broker. ResetFilter creates the
		/// filter, which GetOverviewAsync and the filter pickers read without a null check.
		/// </summary>
		private SJAViewModel()
		{
			Reset();
			ResetFilter();
		}

		#region Properties

		public SJAOverviewFilter Filter
		{
			get { return filter; }
		}

		public SJAParticipant CurrentParticipant
		{
			get { return currentParticipant; }
			private set { SetProperty(ref currentParticipant, value); }
		}

		public Subtask CurrentSubtask
		{
			get { return currentSubtask; }
			private set { SetProperty(ref currentSubtask, value); }
		}

		public SJAnalysis CurrentItem
		{
			get { return currentItem; }
			private set { SetProperty(ref currentItem, value); }
		}

		/// <summary>
		/// Returns a new OK result and changes no state.
		/// </summary>
		public BaseResult CancelFilter(bool force = false)
		{
			return new BaseResult()
			{
				StatusCode = HttpStatusCode.OK
			};
		}

		public SJACollectionContext CollectionContext
		{
			get { return collectionContext; }
			set
			{
				// Switching context always resets the selection and the search term, then rebuilds
				// the list and recomputes the selected index from the current item or the filter.
				INamed current = null;

				collectionContext = value;
				// The index is cleared and announced before the list is rebuilt, so a bound view
				// does not keep an index into the old list.
				contextAwareSelectedIndex = -1;

				OnPropertyChanged("ContextAwareSelectedIndex", false);

				// Goes through the property, whose setter only stores the value, so the rebuilt
				// list below is unfiltered.
				ContextAwareSearchTerm = string.Empty;

				switch (collectionContext)
				{
					case SJACollectionContext.Projects:
						ContextAwareCollection = new ObservableCollection<INamed>(Projects);
						// Both reads of Projects copy references from the same cached lists, so
						// IndexOf below finds current. Without an item or project, -1 is the Id
						// searched for.
						current = Projects.FirstOrDefault(x => x.Id == (currentItem == null || currentItem.Project == null ? -1 : currentItem.Project.Id));
						break;
					case SJACollectionContext.FilterProjects:
						ContextAwareCollection = new ObservableCollection<INamed>(Projects);
						// Same lookup as the Projects case, driven by the filter's project instead
						// of the current item.
						current = Projects.FirstOrDefault(x => x.Id == (filter == null || filter.Project == null ? -1 : filter.Project.Id));
						break;
					case SJACollectionContext.Subprojects:
						ContextAwareCollection = new ObservableCollection<INamed>(CurrentSubprojects);
						current = CurrentSubprojects.FirstOrDefault(x => x.Id == (currentItem == null || currentItem.SubProject == null ? -1 : currentItem.SubProject.Id));
						break;
					case SJACollectionContext.FilterSubprojects:
						ContextAwareCollection = new ObservableCollection<INamed>(CurrentFilterSubprojects);
						current = CurrentFilterSubprojects.FirstOrDefault(x => x.Id == (filter == null || filter.SubProject == null ? -1 : filter.SubProject.Id));
						break;
					case SJACollectionContext.Reasons:
						// The reason flags are reset from the current item, so any toggles not yet
						// committed are replaced. With no current item, the flags are left as they
						// were.
						ContextAwareCollection = new ObservableCollection<INamed>(this.reasons);
						INamed reason = null;
						if (currentItem != null)
						{
							for (int i = 0; i < ContextAwareCollection.Count; i++)
							{
								reason = ContextAwareCollection[i];
								reason.LogicAttributeIsSelected = currentItem.Reasons.FirstOrDefault(x => x.Id == reason.Id) != null;
							}
						}
						break;
					case SJACollectionContext.Participants:
						// The flags are set on the cached participants before the copy, so the
						// copied list shows them.
						PrepareSelectionAndAssignments();
						ContextAwareCollection = new ObservableCollection<INamed>(Participants);
						break;
					case SJACollectionContext.FilterParticipants:
						ContextAwareCollection = new ObservableCollection<INamed>(FilterParticipants);
						// Matches the filter's submitter by AlternativeId. With no submitter, the
						// comparison is against null.
						current = FilterParticipants.FirstOrDefault(x => x.AlternativeId == (filter == null || filter.Submitter == null ? null : filter.Submitter.AlternativeId));
						break;
					case SJACollectionContext.CurrentParticipants:
						if (currentSubtask != null)
						{
							// Reads currentItem without a null check, so this context needs a
							// loaded analysis. The flags are refreshed only when a subtask is
							// being edited.
							for (int i = 0; i < currentItem.Participants.Count; i++)
							{
								currentItem.Participants[i].LogicAttributeIsSelected = currentSubtask.ResponsibleParticipant != null && currentSubtask.ResponsibleParticipant.AlternativeId == currentItem.Participants[i].AlternativeId;
							}
						}

						ContextAwareCollection = new ObservableCollection<INamed>(currentItem.Participants);
						break;
					case SJACollectionContext.Hazards:
						ContextAwareCollection = new ObservableCollection<INamed>(hazards);

						if (currentSubtask != null)
						{
							INamed hazard = null;
							for (int i = 0; i < ContextAwareCollection.Count; i++)
							{
								hazard = ContextAwareCollection[i];
								// The hazard flags follow the current subtask's PotentialHazards
								// by Id. Without a subtask, earlier flags stay.
								hazard.LogicAttributeIsSelected = currentSubtask.PotentialHazards.FirstOrDefault(x => x.Id == hazard.Id) != null;
							}
						}

						break;
					case SJACollectionContext.FilterStatuses:
						// The statuses list is used itself, not a copy.
						ContextAwareCollection = statuses;
						break;
					case SJACollectionContext.FilterParticipationType:
						ContextAwareCollection = new ObservableCollection<INamed>(participationTypes);
						break;
				}

				// An optimized gen-1 collection runs after each rebuild, because each switch
				// allocates new collections.
				GC.Collect(1, GCCollectionMode.Optimized);

				// Contexts that leave current null (reasons, participants, current participants,
				// hazards, statuses and participation types) end with no selected index.
				if (ContextAwareCollection == null || current == null)
				{
					contextAwareSelectedIndex = -1;
				}
				else
				{
					contextAwareSelectedIndex = ContextAwareCollection.IndexOf(current);
				}

				OnPropertyChanged("ContextAwareSelectedIndex", false);
			}
		}

		/// <summary>
		/// Sets three flags on each cached participant from the current item. A participant is
		/// selected when the item lists the same AlternativeId (exact compare). It is originally
		/// selected when that entry has a server Id above zero. It has assignments when any subtask
		/// names it as responsible, compared ignoring case. These flags decide what the
		/// Participants case of ContextAwareSelectedIndex lets the user toggle. With no current
		/// item, nothing changes.
		/// </summary>
		private void PrepareSelectionAndAssignments()
		{
			SJAParticipant participant = null;

			if (currentItem != null)
			{
				// Reading Participants may rebuild the cached list first. The flags are then set
				// on the rebuilt objects.
				for (int i = 0; i < Participants.Count; i++)
				{
					participant = Participants[i];
					INamed p = currentItem.Participants.FirstOrDefault(x => x.AlternativeId == participant.AlternativeId);
					participant.LogicAttributeIsSelected = p != null;
					participant.OriginallySelected = p != null && p.Id > 0;
					participant.HasAssignments = currentItem.Subtasks.Any(x => (x as Subtask).ResponsibleParticipant != null && string.Equals((x as Subtask).ResponsibleParticipant.AlternativeId, participant.AlternativeId, StringComparison.OrdinalIgnoreCase));
				}
			}
		}

		public ObservableCollection<INamed> ContextAwareCollection
		{
			get
			{
				if (string.IsNullOrEmpty(contextAwareSearchTerm))
				{
					// Returns the stored list itself, so a caller sees later changes to it.
					return contextAwareCollection;
				}
				else
				{
					// Filtering is culture-aware and ignores case. Items that are already selected
					// stay visible whatever the search term, so a multi-select never hides checked
					// entries.
					return new ObservableCollection<INamed>(contextAwareCollection.Where(x => Culture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm ?? string.Empty, CompareOptions.IgnoreCase) >= 0 || x.LogicAttributeIsSelected));
				}
			}
			// Only stores the list. No change notification is raised.
			set { contextAwareCollection = value; }
		}

		public int ContextAwareSelectedIndex
		{
			get { return contextAwareSelectedIndex; }
			set
			{
				// The incoming index refers to the filtered view. It is mapped back to the
				// unfiltered contextAwareCollection by Id, or by AlternativeId for participants,
				// because the switch below indexes the base collections.
				SetProperty(ref contextAwareSelectedIndex, value);

				// A value of -1 or below only stores the index.
				if (value > -1)
				{
					// Reads through the getter, so with a search term this indexes a freshly
					// filtered copy.
					INamed contextItem = ContextAwareCollection[contextAwareSelectedIndex];
					ObservableCollection<INamed> baseCollection = null;
					int contextItemIndex = -1;

					// The lookup below always works on the unfiltered field, not on the filtered
					// view.
					baseCollection = contextAwareCollection;

					if (baseCollection != null)
					{
						INamed baseItem = null;

						// For the filter participant picker the match is by AlternativeId.
						if (collectionContext == SJACollectionContext.FilterParticipants)
						{
							baseItem = baseCollection.FirstOrDefault(x => x.AlternativeId == contextItem.AlternativeId);
						}
						else
						{
							baseItem = baseCollection.FirstOrDefault(x => x.Id == contextItem.Id);
						}

						// Participant contexts match on AlternativeId without regard to case,
						// overriding the Id match above.
						if (collectionContext == SJACollectionContext.Participants || collectionContext == SJACollectionContext.CurrentParticipants)
						{
							baseItem = baseCollection.FirstOrDefault(x => string.Equals(x.AlternativeId, contextItem.AlternativeId, StringComparison.OrdinalIgnoreCase));
						}

						if (baseItem != null)
						{
							contextItemIndex = baseCollection.IndexOf(baseItem);
						}
					}

					// The index found in the unfiltered list is used below against each context's
					// own source list (Projects, CurrentSubprojects, reasons and so on). That
					// works because the setter copied contextAwareCollection from that same list
					// in the same order.
					if (contextItemIndex > -1)
					{
						switch (collectionContext)
						{
							case SJACollectionContext.Projects:

								// Projects is read again here. It lists this.projects then
								// this.orders, the same order as when the context was built.
								ProjectBase project = Projects[contextItemIndex];

								int previousProjectId = -1;

								// currentItem is dereferenced here, so this context needs a loaded
								// analysis.
								if (currentItem.Project != null)
								{
									previousProjectId = currentItem.Project.Id;
								}

								// A new Project or Order is built holding only Id and Name, so the
								// analysis does not share the cached object.
								if (project.ProjectType == ProjectBaseType.Project)
								{
									CurrentItem.Project = new Project();
								}
								else
								{
									CurrentItem.Project = new Order();
								}

								CurrentItem.Project.Id = project.Id;
								CurrentItem.Project.Name = project.Name;

								// The sub-project is dropped only when an earlier project existed
								// and the new one differs. The sub-project list is cleared on any
								// change, so it rebuilds for the new project.
								if (previousProjectId > -1 && previousProjectId != currentItem.Project.Id)
								{
									currentItem.SubProject = null;
								}

								if (previousProjectId != currentItem.Project.Id)
								{
									currentSubprojects.Clear();
								}

								break;

							case SJACollectionContext.FilterProjects:

								ProjectBase filterProject = Projects[contextItemIndex];

								int previousFilterProjectId = -1;

								if (filter.Project != null)
								{
									previousFilterProjectId = filter.Project.Id;
								}

								if (filterProject.ProjectType == ProjectBaseType.Project)
								{
									filter.Project = new Project();
								}
								else
								{
									filter.Project = new Order();
								}

								filter.Project.Id = filterProject.Id;
								filter.Project.Name = filterProject.Name;

								// Same rule as for the item. Here the filter's sub-project list is
								// cleared only when an earlier filter project existed. An empty
								// list rebuilds on its next read anyway.
								if (previousFilterProjectId > -1 && previousFilterProjectId != filter.Project.Id)
								{
									filter.SubProject = null;

									if (currentFilterSubprojects == null)
									{
										currentFilterSubprojects = new ObservableCollection<SubProject>();
									}
									else
									{
										currentFilterSubprojects.Clear();
									}
								}

								break;

							case SJACollectionContext.Subprojects:
								SubProject tSp = CurrentSubprojects[contextItemIndex];

								// Id -1 is the "none" entry that CurrentSubprojects inserts.
								// Picking it stores null as the sub-project.
								if (tSp.Id == -1)
								{
									tSp = null;
								}

								// A clone is stored, so edits to the analysis do not touch the
								// listed entry.
								currentItem.SubProject = tSp?.Clone() as SubProject;
								break;

							case SJACollectionContext.FilterSubprojects:
								SubProject fsp = CurrentFilterSubprojects[contextItemIndex];

								if (fsp.Id == -1)
								{
									tSp = null;
								}

								// The filter stores a clone of the picked entry.
								filter.SubProject = fsp?.Clone() as SubProject;
								break;

							case SJACollectionContext.FilterParticipants:
								// FilterParticipants is rebuilt on this read in
								// cache.PermissionsAll order, the same order used when the context
								// was built.
								SJAParticipant fP = FilterParticipants[contextItemIndex];
								filter.Submitter = fP.User;
								break;

							case SJACollectionContext.FilterStatuses:
								INamed status = statuses[contextItemIndex];

								// Ids that are not SJAPhase values leave the filter's phase
								// unchanged.
								if (!Enum.IsDefined(typeof(SJAPhase), status.Id))
								{
									break;
								}

								filter.Phaze = (SJAPhase)status.Id;

								break;

							case SJACollectionContext.Reasons:
								SJAReason reason = (SJAReason)reasons[contextItemIndex];
								// Each pick flips the reason's flag. The item's Reasons list is
								// then kept in line with it by Id, holding the listed reason
								// object itself. CommitReasons later replaces these entries with
								// clones of all flagged reasons.
								reason.LogicAttributeIsSelected = !reason.LogicAttributeIsSelected;

								if (reason.LogicAttributeIsSelected)
								{
									if (currentItem.Reasons.FirstOrDefault(x => x.Id == reason.Id) != null)
									{
										break;
									}

									currentItem.Reasons.Add(reason);
								}
								else
								{
									INamed toRemove = currentItem.Reasons.FirstOrDefault(x => x.Id == reason.Id);

									if (toRemove != null)
									{
										int toRemoveIndex = currentItem.Reasons.IndexOf(toRemove);

										if (toRemoveIndex > -1 && toRemoveIndex < currentItem.Reasons.Count)
										{
											currentItem.Reasons.RemoveAt(toRemoveIndex);
										}
									}
								}
								break;

							case SJACollectionContext.Participants:
								SJAParticipant participant = Participants[contextItemIndex];
								// Me is the participant whose AlternativeId equals the signed-in
								// user's Id.
								bool me = participant.AlternativeId == Settings.Instance.UserId;
								bool isSubmitter = participant.IsSubmitter;
								bool hasAssignments = participant.HasAssignments;
								bool hasSignature = participant.Signature != null;
								bool originallySelected = participant.OriginallySelected;
								bool inactive = participant.Inactive;
								bool alreadySelected = participant.LogicAttributeIsSelected;

								// The selection toggles only for participants who are not locked
								// in. A participant is locked in when they are me, the submitter,
								// someone with subtasks or a signature, or someone saved earlier.
								// While editing, inactive users may always toggle. Me may only be
								// selected, never deselected.
								if (!me && !isSubmitter && !hasAssignments && !hasSignature && !originallySelected
									|| (currentItem.LockState == SJALockState.Edit & inactive)
									|| (me && !alreadySelected))
								{
									participant.LogicAttributeIsSelected = !participant.LogicAttributeIsSelected;
								}

								// Whether or not the flag changed, the item's Participants list is
								// brought in line with it. A missing participant is added when
								// selected, and an existing one is removed by AlternativeId when
								// deselected.
								if (participant.LogicAttributeIsSelected)
								{
									if (currentItem.Participants.FirstOrDefault(x => x.AlternativeId == participant.AlternativeId) != null)
									{
										break;
									}

									currentItem.Participants.Add(participant);
								}
								else
								{
									INamed toRemove = currentItem.Participants.FirstOrDefault(x => x.AlternativeId == participant.AlternativeId);

									if (toRemove != null)
									{
										int toRemoveIndex = currentItem.Participants.IndexOf(toRemove);

										if (toRemoveIndex > -1 && toRemoveIndex < currentItem.Participants.Count)
										{
											currentItem.Participants.RemoveAt(toRemoveIndex);
										}
									}
								}
								break;

							case SJACollectionContext.CurrentParticipants:
								// GUID generation is suppressed around the clone, so the copied
								// responsible participant keeps the source AlternativeId, which is
								// what matching relies on.
								SJAParticipant.SuppressGuidGeneration = true;
								// Needs a current subtask. Index records the participant's
								// position in the item's list.
								currentSubtask.ResponsibleParticipant = (SJAParticipant)((ICloneable)currentItem.Participants[contextItemIndex]).Clone();
								currentSubtask.ResponsibleParticipant.Index = contextItemIndex;
								SJAParticipant.SuppressGuidGeneration = false;
								break;

							case SJACollectionContext.Hazards:
								// Hazards behave as single-select here: only the chosen index
								// stays selected.
								for (int i = 0; i < hazards.Count; i++)
								{
									hazards[i].LogicAttributeIsSelected = i == contextItemIndex;
								}
								break;

							case SJACollectionContext.FilterParticipationType:
								ParticipationType pp = participationTypes[contextItemIndex];
								// int.MinValue marks the "all users" entry, which clears the
								// participation filter.
								filter.ParticipationType = pp.Id == int.MinValue ? null : pp;
								break;
						}
					}
				}
			}
		}

		public string ContextAwareSearchTerm
		{
			// Stores the term without notification. Callers read ContextAwareCollection again to
			// get the filtered list.
			get { return contextAwareSearchTerm; }
			set { contextAwareSearchTerm = value; }
		}

		public ObservableCollection<SJAnalysis> Overview
		{
			// Filled and paged by GetOverviewAsync and emptied by ClearOverview.
			get { return overview; }
			private set { SetProperty(ref overview, value); }
		}

		public ObservableCollection<ProjectBase> Projects
		{
			get
			{
				// The project list is rebuilt when it is empty or when the cache sync time
				// changes. A new analysis (Id 0) shows only projects open for registration; the
				// rule used depends on the department.
				if (this.projects == null || this.projects.Count == 0 || this.syncTimeProjects != cache.SyncTimeProject)
				{
					IEnumerable<Project> projects = null;

					if (currentItem != null && currentItem.Id == 0)
					{
						// With a department Id above 1, only projects flagged ShowInRegistrations
						// are offered. Otherwise, active projects that are not done are offered.
						if (RegistrationRules.Instance.DepartmentId > 1)
						{
							projects = cache.Projects.Where(x => x.ShowInRegistrations == true);
						}
						else
						{
							projects = cache.Projects.Where(x => x.IsActive && !x.IsDone);
						}
					}
					else
					{
						// Existing analyses see every cached project, so a stored project that is
						// closed can still be matched.
						projects = cache.Projects;
					}

					// The filter is applied only when the list is rebuilt. SetCurrentItemAsync
					// clears projects so that switching between a new and an existing analysis
					// rebuilds with the right rule.
					this.projects = new ObservableCollection<ProjectBase>(projects);
					this.syncTimeProjects = cache.SyncTimeProject;
				}

				// Orders are appended after projects on every read. The result is a new collection
				// each time, so indexes taken from one read are only valid against a list built
				// the same way.
				List<ProjectBase> result = new List<ProjectBase>();
				result.AddRange(this.projects);
				result.AddRange(this.orders);

				return new ObservableCollection<ProjectBase>(result);
			}
		}

		/// <summary>
		/// Builds a new participant for every permission on each read. Inactive users are included
		/// and external participants are not.
		/// </summary>
		public ObservableCollection<SJAParticipant> FilterParticipants
		{
			get
			{
				ObservableCollection<SJAParticipant> t = new ObservableCollection<SJAParticipant>();

				for (int i = 0; i < cache.PermissionsAll.Count; i++)
				{
					UserPermission u = cache.PermissionsAll[i] as UserPermission;
					t.Add(new SJAParticipant(u));
				}

				return t;
			}
		}

		public ObservableCollection<SJAParticipant> Participants
		{
			get
			{
				bool timeSyncEqual = syncTimePermissions == cache.SyncTimePermissions;

				// The list is rebuilt when it is empty, when the permission cache has synced since
				// the last build, or when a commit set forceParticipantsSync. Clearing
				// participants elsewhere is the usual way to force a rebuild.
				if (this.participants == null || this.participants.Count == 0 || !timeSyncEqual || forceParticipantsSync)
				{
					if (forceParticipantsSync)
					{
						forceParticipantsSync = false;
					}

					if (this.participants == null)
					{
						this.participants = new ObservableCollection<SJAParticipant>();
					}
					else
					{
						this.participants.Clear();
					}

					// Every rebuild creates new participant objects, so flags set on the old list
					// are lost until PrepareSelectionAndAssignments sets them again.
					for (int i = 0; i < cache.PermissionsAll.Count; i++)
					{
						SJAParticipant user = new SJAParticipant(cache.PermissionsAll[i] as UserPermission);

						bool ok = true;

						if (currentItem != null)
						{
							SJAParticipant foundParticipant;

							// When the visible participant list is empty, or has the same count as
							// the loaded list, the loaded ParticipantsInternal is searched.
							// Otherwise the edited Participants list is searched, so unsaved
							// selections count.
							if (currentItem.Participants.Count == 0 || currentItem.Participants.Count == currentItem.ParticipantsInternal?.Count)
							{
								foundParticipant = currentItem.ParticipantsInternal?.FirstOrDefault(x => x.AlternativeId == user.AlternativeId);
							}
							else
							{
								foundParticipant = currentItem.Participants?.FirstOrDefault(x => x.AlternativeId == user.AlternativeId) as SJAParticipant;
							}

							// Inactive users are left out of a new analysis. On an existing
							// analysis they are kept only if they already take part in it.
							if (user.Inactive)
							{
								if (currentItem.Id == 0 || (currentItem.Id > 0 && foundParticipant == null))
								{
									ok = false;
								}
							}
						}

						if (ok)
						{
							this.participants.Add(user);
						}
					}

					// External participants are inserted at the front in reverse order, so they
					// keep their original order ahead of the internal users.
					if (this.externalParticipants != null && this.externalParticipants.Count > 0)
					{
						// For example, externals A and B are inserted as B at 0, then A at 0,
						// giving A, B, followed by the internal users.
						for (int i = this.externalParticipants.Count - 1; i >= 0; i--)
						{
							this.participants.Insert(0, this.externalParticipants[i]);
						}
					}

					// Stored after the rebuild, so the next read reuses the list until the cache
					// syncs again.
					syncTimePermissions = cache.SyncTimePermissions;
				}

				return participants;
			}
		}

		public ObservableCollection<SubProject> SubProjects
		{
			get { return subProjects; }
		}

		public ObservableCollection<SubProject> CurrentSubprojects
		{
			get
			{

				// Sub-projects are rebuilt from the cached project that matches the current item.
				// A sub-project missing from that project is kept as a temporary entry, so the
				// saved selection can still be shown.
				if (currentSubprojects == null || currentSubprojects.Count == 0 || this.syncTimeSubProjects != cache.SyncTimeSubProject)
				{
					if (currentSubprojects == null)
					{
						currentSubprojects = new ObservableCollection<SubProject>();
					}
					else
					{
						currentSubprojects.Clear();
					}

					// The sub-project field is only checked for null here. The list comes from the
					// matching cached project.
					if (currentItem != null && currentItem.Project != null && SubProjects != null)
					{
						// The cast yields null for orders, so an order gets no sub-projects
						// listed.
						Project searchProject = Projects.FirstOrDefault(x => x.Id == currentItem.Project.Id) as Project;

						if (searchProject != null)
						{
							// The item's project is replaced by the cached Project object, which
							// carries the sub-project list.
							currentItem.Project = searchProject;

							int count = searchProject.Count;

							for (int i = 0; i < count; i++)
							{
								currentSubprojects.Add(searchProject[i]);
							}

							// For example, a saved sub-project with Id 14 that the project no
							// longer lists is kept and flagged temporary, so the picker can still
							// show it.
							if (currentItem.SubProject != null && currentItem.SubProject.Id > -1 && currentSubprojects.FirstOrDefault(x => x.Id == currentItem.SubProject.Id) == null)
							{
								SubProject temporarySubProject = currentItem.SubProject;
								temporarySubProject.IsTemporary = true;
								currentSubprojects.Add(temporarySubProject);
							}
						}
					}

					// When choosing a sub-project is optional, a "none" entry with Id -1 goes
					// first. Choosing it clears the selection in the ContextAwareSelectedIndex
					// setter.
					if (!RegistrationRules.Instance.MandatorySubProjectSelection && currentSubprojects.Count > 0)
					{
						// Checks the first entry so the "none" entry is not inserted twice. A
						// project without sub-projects gets no "none" entry.
						if (currentSubprojects[0].Id != -1)
						{
							currentSubprojects.Insert(0, new SubProject()
							{
								Id = -1,
								Name = StringService.None
							});
						}
					}

					syncTimeSubProjects = cache.SyncTimeSubProject;
				}

				return currentSubprojects;
			}
			set { SetProperty(ref currentSubprojects, value); }
		}

		/// <summary>
		/// Built like CurrentSubprojects from the filter's project, but with no temporary entry, no
		/// "none" entry and no stored sync time.
		/// </summary>
		public ObservableCollection<SubProject> CurrentFilterSubprojects
		{
			get
			{

				if (currentFilterSubprojects == null || currentFilterSubprojects.Count == 0 || this.syncTimeSubProjects != cache.SyncTimeSubProject)
				{
					if (currentFilterSubprojects == null)
					{
						currentFilterSubprojects = new ObservableCollection<SubProject>();
					}
					else
					{
						currentFilterSubprojects.Clear();
					}

					if (filter != null && filter.Project != null && SubProjects != null)
					{
						Project searchProject = Projects.FirstOrDefault(x => x.Id == filter.Project.Id) as Project;

						if (searchProject != null)
						{
							// The filter's project is replaced by the cached Project object.
							filter.Project = searchProject;

							int count = searchProject.Count;

							for (int i = 0; i < count; i++)
							{
								currentFilterSubprojects.Add(searchProject[i]);
							}
						}
					}
				}

				return currentFilterSubprojects;
			}
			set { SetProperty(ref currentFilterSubprojects, value); }
		}

		public bool RestrictedUser
		{
			get
			{
				UserObject uo = Settings.Instance.UserObject;
				// True for roles at or below User, above Super, or equal to Subcontractor. This
				// relies on the numeric order of Role. False when no user is signed in.
				return uo != null && (uo.User.Role <= Role.User || uo.User.Role > Role.Super || uo.User.Role == Role.Subcontractor);
			}
		}

		public bool IsGuest
		{
			get
			{
				UserObject uo = Settings.Instance.UserObject;
				// False when no user object is loaded.
				return uo != null && (uo.User.Role == Role.Guest);
			}
		}

		public bool AllowUserSja
		{
			// Read through from the registration rules on each access.
			get { return RegistrationRules.Instance.AllowUserSja; }
		}

		/// <summary>
		/// Set by GetOverviewAsync when a page comes back short. A forced reload resets it.
		/// </summary>
		public bool OverwiewBottomReached
		{
			get;
			private set;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Starts all seven loads together and waits for every one, so a failure does not stop the
		/// others. The first non-OK result in list order is returned. With force, Reset first
		/// empties every cached list, so each loader fetches again.
		/// </summary>
		public async Task<BaseResult> GetInitializeAsync(bool force = false)
		{
			if (force)
			{
				Reset();
			}

			List<Task<BaseResult>> tasks = new List<Task<BaseResult>>();

			tasks.Add(GetProjectsAsync(force));
			tasks.Add(GetSubprojectsAsync(-1, force));
			tasks.Add(GetOrdersAsync());
			tasks.Add(GetParticipantsAsync(force));
			tasks.Add(GetReasons(force));
			tasks.Add(GetHazardsAsync(force));
			tasks.Add(GetParticipationTypesAsync(force));

			// The result array follows the order of the tasks list, which fixes which failure is
			// reported first.
			BaseResult[] results = await Task.WhenAll(tasks);

			for (int i = 0; i < results.Length; i++)
			{
				if (results[i].StatusCode != HttpStatusCode.OK)
				{
					return results[i];
				}
			}

			tasks.Clear();
			results = null;

			return new BaseResult()
			{
				StatusCode = HttpStatusCode.OK
			};
		}

		/// <summary>
		/// Uses the cached reasons unless they are empty or force is set. On OK the same collection
		/// is refilled, keeping bindings to it. On failure, the old list stays and the failed
		/// result is returned.
		/// </summary>
		public async Task<BaseResult> GetReasons(bool force)
		{
			SJAReasonsResult result = new SJAReasonsResult();

			if (reasons != null && reasons.Count > 0 && !force)
			{
				result.StatusCode = HttpStatusCode.OK;
			}
			else
			{
				result = await dManager.GetSJAReasonsAsync();

				if (result.StatusCode == HttpStatusCode.OK)
				{
					// Relies on Reset having created the collection.
					this.reasons.Clear();

					for (int i = 0; i < result.Items.Count; i++)
					{
						this.reasons.Add(result.Items[i]);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Same caching rule as GetReasons. Each hazard is stored as a clone, so the selection
		/// flags set on them do not affect the items returned by the data manager.
		/// </summary>
		public async Task<BaseResult> GetHazardsAsync(bool force = false)
		{
			SJAHazardsResult result = new SJAHazardsResult();

			if (this.hazards != null && this.hazards.Count > 0 && !force)
			{
				result.StatusCode = HttpStatusCode.OK;
			}
			else
			{
				result = await dManager.GetSJAPotentialHazardsAsync();

				if (result.StatusCode == HttpStatusCode.OK)
				{
					this.hazards.Clear();

					for (int i = 0; i < result.Items.Count; i++)
					{
						this.hazards.Add((SJAHazard)result.Items[i].Clone());
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Fills two fixed entries: int.MinValue for all users, and 1 for "me as participant",
		/// whose Handle is the user Id sent as the participation filter. Nothing here awaits, so it
		/// completes synchronously.
		/// </summary>
		public async Task<BaseResult> GetParticipationTypesAsync(bool force = false)
		{
			BaseResult result = new BaseResult();
			result.StatusCode = HttpStatusCode.OK;

			if (force)
			{
				participationTypes.Clear();
			}

			if (participationTypes.Count == 0)
			{
				participationTypes.Add(new ParticipationType()
				{
					Id = int.MinValue,
					Name = StringService.AllUsers,
					AlternativeId = "a"
				});

				participationTypes.Add(new ParticipationType()
				{
					Id = 1,
					Name = StringService.MeAsParticipant,
					AlternativeId = "b",
					Handle = Settings.Instance.UserId
				});
			}

			return result;
		}

		/// <summary>
		/// Reading Participants may first rebuild it from the current permission cache. When the
		/// list is empty or force is set, the permission cache is refreshed and the list cleared,
		/// so the next read rebuilds from fresh data.
		/// </summary>
		public async Task<BaseResult> GetParticipantsAsync(bool force = false)
		{
			BaseResult result = new BaseResult()
			{
				StatusCode = HttpStatusCode.OK
			};

			if (Participants == null || Participants.Count <= 0 || force)
			{
				result = await cache.GetUserPermissionsAsync(false);

				if (result.StatusCode == HttpStatusCode.OK)
				{
					participants.Clear();
				}
			}

			return result;
		}

		/// <summary>
		/// Projects counts orders too, so cached orders alone skip the fetch. On OK the project
		/// list is cleared so the getter rebuilds from the refreshed cache. The change notice is
		/// raised even on failure.
		/// </summary>
		private async Task<BaseResult> GetProjectsAsync(bool force)
		{
			BaseResult result = new ProjectsResult();

			if (Projects.Count > 0 && !force)
			{
				result.StatusCode = HttpStatusCode.OK;
				return result;
			}

			result = await cache.GetProjectsAsync(false);

			if (result.StatusCode == HttpStatusCode.OK)
			{
				this.projects.Clear();
			}

			OnPropertyChanged("Projects", false);

			return result;
		}

		/// <summary>
		/// Asks the cache for one project's sub-projects, or all with -1. On OK, a project Id
		/// clears the item's sub-project list so CurrentSubprojects rebuilds it, and -1 clears the
		/// shared sub-project list. Loading is true for the duration of the request.
		/// </summary>
		private async Task<BaseResult> GetSubprojectsAsync(int projectId, bool force)
		{
			SubProjectsResult result = new SubProjectsResult();

			if (SubProjects != null && SubProjects.Count > 0 && !force)
			{
				result.StatusCode = HttpStatusCode.OK;
				return result;
			}

			Loading = true;

			result = await cache.GetSubprojectsAsync(projectId, false);

			if (result.StatusCode == HttpStatusCode.OK)
			{
				if (projectId > -1)
				{
					if (SubProjects != null && SubProjects.Count > 0)
					{
						currentSubprojects.Clear();

						// Reading CurrentSubprojects right after clearing rebuilds it from the
						// refreshed cache.
						int count = CurrentSubprojects.Count;
					}
				}
				else
				{
					subProjects.Clear();
				}
			}

			// Raises the Projects change notice, which also covers sub-project pickers bound to
			// it.
			OnPropertyChanged("Projects", false);

			Loading = false;

			return result;
		}

		/// <summary>
		/// Always fetches orders, passing true to the cache. The "* " prefix is written into each
		/// returned order's name. Clearing projects makes the next Projects read rebuild with the
		/// new orders.
		/// </summary>
		private async Task<BaseResult> GetOrdersAsync()
		{
			OrderResult result = new OrderResult();
			result = await Cache.GetOrdersAsync(true);

			if (result.StatusCode == HttpStatusCode.OK)
			{
				orders.Clear();
				for (int i = 0; i < result.Items.Count; i++)
				{
					Order o = result.Items[i];
					o.Name = o.Name.Insert(0, "* ");
					orders.Add(o);
				}

				projects.Clear();
			}

			return result;
		}

		/// <summary>
		/// Loads the next page of analyses, or with force reloads from the start. For example, with
		/// a page size of 20 and 45 rows shown: unforced gives skip 45 and amount 20. Forced gives
		/// skip 0 and amount 45, and the remainder 5 rounds amount up to 60. With overrideCount 10
		/// and addedCount 3 the amount is 13.
		/// </summary>
		public async Task<BaseResult> GetOverviewAsync(bool force = false, int overrideCount = 0, int addedCount = 0)
		{
			SJAOverviewResult result = new SJAOverviewResult();

			result.StatusCode = HttpStatusCode.OK;

			if (overview == null)
			{
				overview = new ObservableCollection<SJAnalysis>();
			}

			int amount = cache.PageSize;
			int skip = overview.Count;

			if (force)
			{
				skip = 0;

				// Ensure to load enough items to prevent losing scrolling position while paging
				amount = overview.Count > cache.PageSize ? overview.Count : cache.PageSize;
				int res = amount % cache.PageSize;

				if (res != 0)
				{
					amount += (cache.PageSize - res);
				}

				// Reset paging state
				OverwiewBottomReached = false;
			}

			// overrideCount replaces the computed amount outright, and addedCount is then added on
			// top of whichever amount applies.
			if (overrideCount > 0)
			{
				amount = overrideCount;
			}

			if (addedCount > 0)
			{
				amount += addedCount;
			}

			// These defaults are sent for every filter field left empty.
			int pId = -1, spId = -1;
			DateTime? from = null, to = null;
			string sId = "", term = "";
			int stat = -1;
			string pt = "";

			// Date filtering is sent only when both ends are set. A lone From or To is ignored.
			if (filter.From.HasValue)
			{
				if (filter.To.HasValue)
				{
					from = filter.From;
					to = filter.To;
				}
			}

			if (filter.Project != null)
			{
				pId = filter.Project.Id;
			}

			if (filter.SubProject != null)
			{
				spId = filter.SubProject.Id;
			}

			if (filter.Submitter != null)
			{
				sId = filter.Submitter.AlternativeId;
			}

			if (filter.Phaze.HasValue)
			{
				stat = (int)(filter.Phaze.Value);
			}

			if (!string.IsNullOrWhiteSpace(filter.SearchTerm))
			{
				term = filter.SearchTerm;
			}

			if (filter.ParticipationType != null)
			{
				pt = filter.ParticipationType.Handle;
			}

			// All filter values go to the data manager in one request.
			result = await dManager.GetSJAOverviewAsync(skip, amount, pId, spId, from, to, stat, sId, term, pt);

			if (result.StatusCode == HttpStatusCode.OK)
			{
				if (force)
				{
					// The list is cleared only after a successful response, so a failed refresh
					// keeps the old rows.
					overview.Clear();
				}

				for (int i = 0; i < result.Items.Count; i++)
				{
					overview.Add(result.Items[i]);
				}

				// A page shorter than requested means the server has nothing more. Paging stops
				// until a forced reload clears this flag.
				OverwiewBottomReached = result.Items.Count < amount;
			}

			return result;
		}

		/// <summary>
		/// Forces a reload of the source list for the active picker, then rebuilds the list. The
		/// filter sub-project picker reloads with -1, meaning all sub-projects. Contexts without a
		/// loader only rebuild.
		/// </summary>
		public async Task<BaseResult> RefreshContextAwareCollectionAsync()
		{
			Task<BaseResult> rTask = null;
			bool freshCollection = true;

			switch (collectionContext)
			{
				case SJACollectionContext.Projects:
				case SJACollectionContext.FilterProjects:
					rTask = GetProjectsAsync(true);
					break;

				case SJACollectionContext.Subprojects:
				case SJACollectionContext.FilterSubprojects:
					int projectId = -1;

					if (collectionContext == SJACollectionContext.Subprojects)
					{
						// Needs a loaded analysis. An item without a project requests -1.
						projectId = currentItem.Project == null ? -1 : currentItem.Project.Id;
					}

					rTask = GetSubprojectsAsync(projectId, true);
					break;

				case SJACollectionContext.Reasons:
					rTask = GetReasons(true);
					break;

				case SJACollectionContext.Participants:
					rTask = GetParticipantsAsync(true);
					break;

				case SJACollectionContext.Hazards:
					rTask = GetHazardsAsync(true);
					break;

				default:
					freshCollection = false;
					rTask = Task.FromResult(new BaseResult()
					{
						StatusCode = HttpStatusCode.OK
					});
					break;
			}

			BaseResult result = new BaseResult()
			{
				StatusCode = HttpStatusCode.OK
			};

			if (freshCollection)
			{
				// The loader's result is returned, but the list below is rebuilt even when the
				// load failed.
				result = await rTask;
			}

			string term = ContextAwareSearchTerm;

			// Reassigning the same context reruns its setter, which rebuilds the list and clears
			// the search term. The term is therefore saved and restored around it.
			CollectionContext = collectionContext;

			ContextAwareSearchTerm = term;

			return result;
		}

		/// <summary>
		/// Rebuilds the active picker list while keeping the search term, and returns the list as
		/// the getter shows it, filtered when a term is set.
		/// </summary>
		public override IList<INamed> Rebuild(bool isMultiChoice)
		{
			RebuildInternal();
			return ContextAwareCollection;
		}

		/// <summary>
		/// Rebuilds the active picker list without loading, keeping the search term across the
		/// setter, which clears it.
		/// </summary>
		private void RebuildInternal()
		{
			string term = ContextAwareSearchTerm;

			CollectionContext = collectionContext;

			ContextAwareSearchTerm = term;
		}

		/// <summary>
		/// A new analysis has Id 0, so SetCurrentItemAsync takes the local branch and needs no
		/// server call.
		/// </summary>
		public async Task<BaseResult> CreateNewAsync()
		{
			return await SetCurrentItemAsync(new SJAnalysis());
		}

		/// <summary>
		/// Makes an analysis the one being edited. First it empties projects, the item's
		/// sub-projects and the external participants, so those lists rebuild for this item and
		/// PrepareAnalysis refills the externals. On a failed load the previous item stays and the
		/// failed result is returned.
		/// </summary>
		public async Task<BaseResult> SetCurrentItemAsync(SJAnalysis item)
		{
			SJAResult result = new SJAResult()
			{
				StatusCode = HttpStatusCode.OK
			};

			bool success = false;

			if (projects == null)
			{
				projects = new ObservableCollection<ProjectBase>();
			}
			else
			{
				projects.Clear();
			}

			if (currentSubprojects == null)
			{
				currentSubprojects = new ObservableCollection<SubProject>();
			}
			else
			{
				currentSubprojects.Clear();
			}

			if (externalParticipants == null)
			{
				externalParticipants = new List<SJAParticipant>();
			}
			else
			{
				externalParticipants.Clear();
			}

			// A new analysis is cloned from the argument and starts with the current user as its
			// only participant. Existing analyses are reloaded from the server.
			if (item.Id == 0)
			{
				currentItem = (SJAnalysis)item.Clone();

				SJAParticipant me = Participants.FirstOrDefault(x => x.IsMe);

				if (me != null)
				{
					// Id -1 marks me as not yet saved. The cached participant object itself is
					// added, not a clone.
					me.Id = -1;
					me.Index = 0;

					currentItem.Participants.Add(me);

					// Needs a signed-in user with a company.
					CurrentItem.ResponsibleForActivity = Settings.Instance.UserObject.Company.Name;
				}

				success = true;
			}
			else
			{
				result = await dManager.GetSafeJobAnalysisAsync(item.Id);

				if (result.StatusCode == HttpStatusCode.OK)
				{
					SJAnalysis tItem = result.Item;
					// Id and ProjectName are copied from the argument. PrepareAnalysis uses
					// ProjectName when the project is not among the cached ones.
					tItem.Id = item.Id;
					tItem.ProjectName = item.ProjectName;

					SetCurrentItemInternal(ref tItem);

					success = true;
				}
			}

			if (success)
			{
				if (currentItem.Id == 0)
				{
					CurrentItem.LockState = SJALockState.Edit;
				}
				else
				{
					CurrentItem.LockState = SJALockState.Edit;

					// Lock state is derived from the signatures. With none, the item stays
					// editable. With some but not all, it is Locked. With all present, it is
					// Signed.
					IEnumerable<Signature> signatures = currentItem.Participants.Select(x => (x as SJAParticipant)?.Signature);

					if (signatures.FirstOrDefault(x => x != null) != null)
					{
						bool hasNulls = false;

						for (int i = 0; i < signatures.Count(); i++)
						{
							if (signatures.ElementAt(i) == null)
							{
								hasNulls = true;
								break;
							}
						}

						if (hasNulls)
						{
							CurrentItem.LockState = SJALockState.Locked;
						}
						else
						{
							CurrentItem.LockState = SJALockState.Signed;
						}
					}
					else
					{
						CurrentItem.LockState = SJALockState.Edit;
					}
				}

				// The Id is set again from the argument after the lock state is worked out.
				CurrentItem.Id = item.Id;
				// Participant and reason backups support DiscardMultiSelect. The full clone below
				// backs Equals, which the cancel methods use.
				CurrentItem.BackupParticipants();
				CurrentItem.BackupReasons();

				// The backup clone keeps the participant GUIDs, so a later Equals() compares the
				// same identities and does not report changes that never happened.
				SJAParticipant.SuppressGuidGeneration = true;
				SJAnalysis clone = (SJAnalysis)CurrentItem.Clone();
				SJAParticipant.SuppressGuidGeneration = false;

				CurrentItem.SetBackup(ref clone);

				// SubmitterId is static, so it is shared by every participant object.
				SJAParticipant.SubmitterId = CurrentItem.SubmitterId;
			}

			return result;
		}

		/// <summary>
		/// Copies the loaded analysis while keeping participant GUIDs, then builds the editable
		/// lists from it.
		/// </summary>
		private void SetCurrentItemInternal(ref SJAnalysis item)
		{
			SJAParticipant.SuppressGuidGeneration = true;
			currentItem = (SJAnalysis)item.Clone();
			SJAParticipant.SuppressGuidGeneration = false;

			PrepareAnalysis();
		}

		/// <summary>
		/// Builds the editable Reasons, Participants and Subtasks from the loaded internal lists,
		/// resolving project, sub-project, participants and hazards against the cached lists. It
		/// appends, so it expects a freshly cloned item. Hazards must already be loaded for
		/// subtasks to get theirs.
		/// </summary>
		private void PrepareAnalysis()
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("PrepareAnalysis -> param null");
			}

			// If the project is not in the cached list, a bare Project is built from the stored Id
			// and name, so analyses on hidden or closed projects still show their project.
			int checkId = currentItem.ProjectId;

			// Projects was cleared by SetCurrentItemAsync, so this read rebuilds it. The item's Id
			// is not 0, so the unfiltered list is used.
			ProjectBase project = Projects.FirstOrDefault(x => x.Id == checkId);

			if (project != null)
			{
				if (project.ProjectType == ProjectBaseType.Project)
				{
					currentItem.Project = new Project();
				}
				else if (project.ProjectType == ProjectBaseType.Order)
				{
					currentItem.Project = new Order();
				}

				if (currentItem.Project != null)
				{
					currentItem.Project.Name = project.Name;
					currentItem.Project.Id = project.Id;
				}

				// checkId is reused below for the sub-project lookup.
				checkId = -1;
			}
			else
			{
				currentItem.Project = new Project()
				{
					Id = currentItem.ProjectId,
					Name = currentItem.ProjectName
				};
			}

			if (currentItem.SubProjectId.HasValue)
			{
				checkId = currentItem.SubProjectId.Value;

				// CurrentSubprojects rebuilds here from the project just set. When no entry
				// matches, the item's sub-project is left as loaded.
				SubProject sp = CurrentSubprojects.FirstOrDefault(x => x.Id == checkId);

				if (sp != null)
				{
					currentItem.SubProject = new SubProject()
					{
						Id = sp.Id,
						Name = sp.Name
					};
				}
			}

			bool spec = false;

			for (int i = 0; i < currentItem.ReasonsInternal.Count; i++)
			{
				// Reasons are clones, so toggling flags in the picker does not change the loaded
				// internal list.
				INamed cr = (INamed)currentItem.ReasonsInternal[i].Clone();
				currentItem.Reasons.Add(cr);

				// Id 9999 is treated as the "other" reason or hazard, whose free-text description
				// field becomes visible when it is selected.
				if (cr.Id == 9999)
				{
					spec = true;
				}
			}

			currentItem.OtherReasonDescriptionVisible = spec;

			for (int i = 0; i < currentItem.ParticipantsInternal.Count; i++)
			{
				SJAParticipant ap = currentItem.ParticipantsInternal[i];
				SJAParticipant participant = null;

				// Participants without an AlternativeId are external. They are cloned, given a
				// fresh GUID, and remembered in externalParticipants so the picker lists them.
				if (!string.IsNullOrEmpty(ap.AlternativeId))
				{
					// A listed user becomes the shared object from Participants with the same
					// AlternativeId. A user missing from that list is skipped.
					participant = Participants.FirstOrDefault(x => x.AlternativeId == ap.AlternativeId);
				}
				else
				{
					SJAParticipant.SuppressGuidGeneration = true;
					participant = (SJAParticipant)ap.Clone();
					SJAParticipant.SuppressGuidGeneration = false;

					participant.IsExternal = true;

					if (string.IsNullOrEmpty(participant.AlternativeId))
					{
						participant.NewGuid();
					}

					externalParticipants.Add(participant);
				}

				if (participant != null)
				{
					// Id and Index come from the stored entry. A stored signature URL becomes a
					// Web signature, which UploadSignatureAsync refuses to send again.
					participant.OriginallySelected = true;
					participant.Id = ap.Id;
					participant.Index = ap.Index;

					if (!string.IsNullOrEmpty(ap.SignatureUrl))
					{
						participant.Signature = new Signature()
						{
							Url = ap.SignatureUrl,
							SignatureDate = ap.SignatureDate ?? DateTime.MinValue,
							SignatureStatus = ImageStatus.Web
						};
					}

					currentItem.Participants.Add(participant);
				}
			}

			// Clearing forces Participants to rebuild on its next read, now that externals and the
			// current item are known.
			participants.Clear();

			for (int i = 0; i < currentItem.SubtasksInternal.Count; i++)
			{
				Subtask subtask = (Subtask)currentItem.SubtasksInternal[i].Clone();

				SJAParticipant responsibleParticipant = currentItem.Participants.FirstOrDefault(x => x.Id == subtask.ResponsibleParticipantId) as SJAParticipant;

				// If no participant matches the stored participant Id, the stored index is used as
				// a fallback. It must be in range for currentItem.Participants.
				if (responsibleParticipant == null && subtask.ResponsibleParticipantIndex >= 0 && subtask.ResponsibleParticipantIndex < currentItem.Participants.Count)
				{
					// For example, with a stored participant Id 12 that no participant has, index
					// 1 and three participants, the second participant becomes responsible.
					responsibleParticipant = currentItem.Participants[subtask.ResponsibleParticipantIndex] as SJAParticipant;
				}

				if (responsibleParticipant != null)
				{
					SJAParticipant.SuppressGuidGeneration = true;
					subtask.ResponsibleParticipant = (SJAParticipant)responsibleParticipant.Clone();
					subtask.ResponsibleParticipant.Index = subtask.ResponsibleParticipantIndex;
					SJAParticipant.SuppressGuidGeneration = false;
				}

				// One hazard per stored subtask, looked up by Id in the cached hazards and cloned.
				SJAHazard hazard = (SJAHazard)this.hazards.FirstOrDefault(x => x.Id == subtask.PotentialHazardId);

				if (hazard != null)
				{
					SJAHazard ch = (SJAHazard)hazard.Clone();

					subtask.PotentialHazards.Add(ch);

					if (ch.Id == 9999)
					{
						subtask.OtherHazardDescriptionVisible = true;
					}
				}

				subtask.ParentId = currentItem.Id;
				subtask.ParentSN = currentItem.SerialNumber;
				// Subtask Ids are reassigned as positions from 1 upward, since later editing looks
				// subtasks up by these local Ids.
				subtask.Id = i + 1;

				currentItem.Subtasks.Add(subtask);
			}

			// The backup is taken after the participant list is complete, so DiscardParticipants
			// restores this state.
			currentItem.BackupParticipants();
		}

		public async Task<SJASaveResult> SaveCurrentItemAsync()
		{
			SJASaveResult result = new SJASaveResult();

			ValidationResult vr = null;
			// vr is filled in by Validate; it starts null.
			RegistrationRules.Instance.Validate(ref vr, ref currentItem);

			// A validation failure returns NotAcceptable with the rule's code and message, and
			// nothing is sent.
			if (!vr.Valid)
			{
				result.StatusCode = HttpStatusCode.NotAcceptable;
				result.Title = StringService.Warning;
				result.Error = vr.Error;
				result.Result = vr.Code;
			}
			else
			{
				result = await dManager.SaveSJAAsync(currentItem);

				// Only result code 1000 counts as a successful save. Only then are the item and
				// overview reloaded and the last project and sub-project remembered, and only for
				// a user who is not impersonated.
				if (result.StatusCode == HttpStatusCode.OK && result.Result == 1000)
				{
					// After the reload, currentItem is the server copy, so the remembered Ids
					// below come from it.
					await SetCurrentItemAsync(new SJAnalysis()
					{
						Id = result.SJAId
					});

					await GetOverviewAsync(true);

					if (!Settings.Instance.IsImpersonated)
					{
						int projectId = 0;
						projectId = currentItem.Project == null ? 0 : currentItem.Project.Id;

						if (projectId > 0)
						{
							Settings.Instance.LastSJAProjectId = projectId;
						}

						projectId = currentItem.SubProject == null ? 0 : currentItem.SubProject.Id;
						// The sub-project Id is stored even when it is 0.
						Settings.Instance.LastSJASubProjectId = projectId;
					}
				}
			}

			return result;
		}

		public async Task<BaseResult> ToggleCompletionStateAsync()
		{
			// Reads currentItem without a null check, so an analysis must be loaded.
			int sjaId = currentItem.Id;
			// This flips the phase by arithmetic, so it relies on SJAPhase holding exactly two
			// members numbered 0 and 1.
			SJAPhase newPhase = (SJAPhase)(1 - (int)currentItem.Phase);

			// For example, phase 0 becomes 1 and phase 1 becomes 0.
			BaseResult result = await dManager.ToggleSJACompletionStateAsync(sjaId, newPhase);

			if (result.StatusCode == HttpStatusCode.OK)
			{
				result = await SetCurrentItemAsync(new SJAnalysis()
				{
					Id = sjaId
				});

				await GetOverviewAsync(true);
			}

			return result;
		}

		/// <summary>
		/// Asks the server to request signatures and reloads the item on success. The overview is
		/// not refreshed.
		/// </summary>
		public async Task<BaseResult> RequestSignaturesAsync()
		{
			int sjaId = currentItem.Id;

			BaseResult result = await dManager.RequestSignaturesAsync(sjaId);

			if (result.StatusCode == HttpStatusCode.OK)
			{
				result = await SetCurrentItemAsync(new SJAnalysis()
				{
					Id = sjaId
				});
			}

			return result;
		}

		/// <summary>
		/// Uploads the locally drawn signature of the participant at the given position in the
		/// analysis. Entries that are not participants are refused with NotAcceptable. A successful
		/// upload reloads the item, so the participant then shows the Web signature.
		/// </summary>
		public async Task<BaseResult> UploadSignatureAsync(int index)
		{
			BaseResult result = new BaseResult();
			SJAParticipant participant = currentItem.Participants[index] as SJAParticipant;

			if (participant == null)
			{
				result.StatusCode = HttpStatusCode.NotAcceptable;
				return result;
			}

			int sjaId = currentItem.Id;
			int participantId = participant.Id;
			Signature sig = participant.Signature;
			string untetheredName = participant.UntetheredName;

			// Only locally captured signatures are uploaded. Ones already on the web, or ones that
			// failed, are refused.
			if (sig == null || sig.SignatureStatus == ImageStatus.Web || sig.SignatureStatus == ImageStatus.Fail)
			{
				result.StatusCode = HttpStatusCode.NotAcceptable;
				return result;
			}

			byte[] bytes = await MediaService.GetBytesAsync(sig.Url, null);

			if (bytes != null)
			{
				// The version is sent with the upload, and 0 is used when no item is loaded.
				SignatureResult sResult = await dManager.UploadSignatureAsync(bytes, 24, new int[] { participantId }, currentItem.Id, untetheredName, string.Empty, sig.Url, CurrentItem?.Version ?? 0);

				// On success the local image file is deleted. On failure the signature is dropped,
				// so the user must sign again.
				if (sResult.StatusCode == HttpStatusCode.OK)
				{
					MediaService.DeleteImageFile(sig.Url);
				}
				else
				{
					participant.Signature = null;
				}

				result.StatusCode = sResult.StatusCode;
			}

			// When no bytes were read, the status stays as the new result left it, and the reload
			// runs only if that is OK.
			if (result.StatusCode == HttpStatusCode.OK)
			{
				result = await SetCurrentItemAsync(new SJAnalysis()
				{
					Id = sjaId
				});
			}

			return result;
		}

		/// <summary>
		/// Sends the participant diff for the analysis, then reloads it and the overview when the
		/// server accepts.
		/// </summary>
		public async Task<BaseResult> AppendParticipantsAsync(IList<SJAParticipant> diffList)
		{
			BaseResult result = new BaseResult();

			result = await dManager.AppendParticipantsAsync(currentItem.Id, diffList);

			if (result.StatusCode == HttpStatusCode.OK)
			{
				result = await SetCurrentItemAsync(new SJAnalysis()
				{
					Id = currentItem.Id
				});

				await GetOverviewAsync(true);
			}

			return result;
		}

		/// <summary>
		/// Leaves the current analysis. Unless forced, Equals against the backup must show no
		/// changes, or Ambiguous comes back and nothing is reset.
		/// </summary>
		public async Task<BaseResult> CancelCurrentItemAsync(bool force = false, bool preserve = false)
		{
			BaseResult result = new BaseResult()
			{
				StatusCode = HttpStatusCode.OK
			};

			// Unsaved changes return Ambiguous so the UI can confirm; force skips that check. New
			// items restore their backup, and saved items reload from the server.
			bool equals = currentItem.Equals();

			if (!force && !equals)
			{
				result.StatusCode = HttpStatusCode.Ambiguous;
				result.Title = StringService.AlertInformation;
				result.Error = StringService.RegisterNotSaved;
				return result;
			}

			if (currentItem.Id == 0)
			{
				// A new item has no server copy, so its backup from SetCurrentItemAsync or
				// CreateFromTemplate is restored.
				currentItem.RestoreBackup();
			}
			else
			{
				result = await SetCurrentItemAsync(new SJAnalysis()
				{
					Id = currentItem.Id
				});
			}
			return result;
		}

		/// <summary>
		/// Turns the loaded analysis into an unsaved copy. Ids, project, sub-project, submitter and
		/// participants are cleared, me is re-added, signatures are removed, and subtasks are
		/// renumbered and marked new. Fresh backups are then taken so the copy counts as unchanged.
		/// </summary>
		public BaseResult CreateFromTemplate()
		{
			BaseResult result = new BaseResult()
			{
				StatusCode = HttpStatusCode.OK
			};

			currentItem.Id = 0;
			currentItem.SubmitterId = string.Empty;
			currentItem.LockState = SJALockState.Edit;
			currentItem.Phase = SJAPhase.Started;
			currentItem.ProjectId = 0;
			currentItem.Project = null;
			currentItem.SubProjectId = 0;
			currentItem.SubProject = null;

			if (currentItem.Participants == null)
			{
				currentItem.Participants = new ObservableList<INamed>();
			}
			else
			{
				currentItem.Participants.Clear();
			}

			SJAParticipant me = Participants.FirstOrDefault(x => x.IsMe);

			if (me != null)
			{
				me.Id = -1;
				me.Index = 0;
				currentItem.Participants.Add(me);
			}

			currentItem.ResponsibleForActivity = Settings.Instance.UserObject.Company.Name;

			// After the list was cleared, only me can be in it, so this clears me's signature.
			foreach (SJAParticipant p in currentItem.Participants.Select(x => x as SJAParticipant))
			{
				if (p != null)
				{
					p.Signature = null;
				}
			}

			IEnumerable<Subtask> subtasks = currentItem.Subtasks.Select(x => x as Subtask);

			for (int i = 0; i < subtasks.Count(); i++)
			{
				Subtask s = subtasks.ElementAt(i);
				s.SerialNumber = string.Empty;
				s.Id = i + 1;
				s.IsNew = true;
				// Every copied subtask gets me as responsible. When me is not found this sets
				// null.
				s.ResponsibleParticipant = me;
			}

			currentItem.BackupParticipants();
			currentItem.BackupReasons();

			SJAParticipant.SuppressGuidGeneration = true;
			SJAnalysis clone = (SJAnalysis)currentItem.Clone();
			SJAParticipant.SuppressGuidGeneration = false;

			currentItem.SetBackup(ref clone);

			SJAParticipant.SubmitterId = CurrentItem.SubmitterId;

			// Clearing makes the next Participants read rebuild its flags for the copy.
			participants.Clear();

			return result;
		}

		/// <summary>
		/// Id 0 marks the subtask as new, so SaveCurrentSubtask assigns it an Id.
		/// </summary>
		public void CreateNewSubtask()
		{
			SetCurrentSubtask(new Subtask()
			{
				ParentId = currentItem.Id,
				ParentSN = currentItem.SerialNumber,
				IsNew = true
			});
		}

		/// <summary>
		/// Edits a clone of the subtask, so the analysis changes only when SaveCurrentSubtask runs.
		/// When no responsible participant is set, it picks me, then the submitter, then the first
		/// participant, and stores a clone with its position.
		/// </summary>
		public void SetCurrentSubtask(INamed item)
		{
			if (!(item is Subtask))
			{
				throw new ArgumentException("This item is not a subtask");
			}

			currentSubtask = (Subtask)(item as Subtask).Clone();

			if (currentSubtask.ResponsibleParticipant == null)
			{
				string myId = Settings.Instance.UserId;
				INamed me = currentItem.Participants.FirstOrDefault(x => x.AlternativeId == myId);

				if (me != null)
				{
					currentSubtask.ResponsibleParticipant = (SJAParticipant)(me as SJAParticipant).Clone();
					currentSubtask.ResponsibleParticipant.Index = currentItem.Participants.IndexOf(me);
				}
				else if (currentItem.Participants.Count > 0)
				{
					SJAParticipant first = null;

					INamed sub = currentItem.Participants.FirstOrDefault(x => x.AlternativeId == currentItem.SubmitterId);

					if (sub != null)
					{
						first = (SJAParticipant)(sub as SJAParticipant).Clone();
					}
					else
					{
						first = (SJAParticipant)(currentItem.Participants[0] as SJAParticipant).Clone();
					}

					if (first != null)
					{
						currentSubtask.ResponsibleParticipant = (SJAParticipant)first.Clone();
						currentSubtask.ResponsibleParticipant.Index = currentItem.Participants.IndexOf(first);
					}
				}
			}

			// The backup is what CancelCurrentSubtask compares against.
			Subtask clone = (Subtask)currentSubtask.Clone();
			currentSubtask.SetBackup(ref clone);
		}

		/// <summary>
		/// Validates the edited subtask, then adds it with a new Id or replaces the entry with the
		/// same Id. When no entry has that Id, nothing is stored.
		/// </summary>
		public SJASaveSubtaskResult SaveCurrentSubtask()
		{
			SJASaveSubtaskResult result = new SJASaveSubtaskResult()
			{
				StatusCode = HttpStatusCode.OK
			};

			ValidationResult vr = new ValidationResult();
			RegistrationRules.Instance.Validate(ref vr, ref currentSubtask);

			if (!vr.Valid)
			{
				result.StatusCode = HttpStatusCode.NotAcceptable;
				result.Id = vr.Code;
				result.Error = vr.Error;
				result.Title = StringService.Error;
			}
			else
			{
				Subtask i = (Subtask)currentSubtask.Clone();

				if (i.Id == 0)
				{
					// A new subtask gets an Id at least one above the count, raised to one above the
					// highest existing Id. With Ids 1, 2 and 5 that gives 6.
					int searchId = currentItem.Subtasks.Count + 1;

					if (currentItem.Subtasks.Count > 0)
					{
						for (int j = 0; j < currentItem.Subtasks.Count; j++)
						{
							searchId = Math.Max(searchId, (currentItem.Subtasks[j] as Subtask).Id + 1);
						}
					}

					i.Id = searchId;
					i.ParentId = currentItem.Id;
					i.ParentSN = currentItem.SerialNumber;

					currentItem.Subtasks.Add(i);
				}
				else
				{
					INamed o = currentItem.Subtasks.FirstOrDefault(x => x.Id == i.Id);

					if (o != null)
					{
						int lIndex = currentItem.Subtasks.IndexOf(o);
						// A clone is stored, so further edits to currentSubtask do not reach the
						// analysis.
						currentItem.Subtasks[lIndex] = (Subtask)i.Clone();
						bool equals = currentItem.Equals();
						currentItem.Track(ref equals);
					}
				}

				i = null;
			}

			return result;
		}

		/// <summary>
		/// Unless forced, unsaved subtask edits return Ambiguous. Otherwise the subtask is cleared.
		/// </summary>
		public BaseResult CancelCurrentSubtask(bool force = false)
		{
			BaseResult result = new BaseResult()
			{
				StatusCode = HttpStatusCode.OK
			};

			if (!force && !currentSubtask.Equals())
			{
				result.StatusCode = HttpStatusCode.Ambiguous;
				result.Title = StringService.Warning;
				result.Error = StringService.RegisterNotSaved;
				return result;
			}

			currentSubtask.Clear();

			return result;
		}

		/// <summary>
		/// Starts an unsaved external participant and keeps a backup with the same GUID for the
		/// cancel check.
		/// </summary>
		public void CreateNewParticipant()
		{
			currentParticipant = new SJAParticipant()
			{
				IsExternal = true
			};

			SJAParticipant.SuppressGuidGeneration = true;
			SJAParticipant clone = (SJAParticipant)currentParticipant.Clone();
			SJAParticipant.SuppressGuidGeneration = false;

			currentParticipant.SetBackup(ref clone);
		}

		/// <summary>
		/// Validates the external participant, adds it to the externals and selects it in the
		/// participant picker.
		/// </summary>
		public ExternalParticipantResult SaveCurrentParticipant()
		{
			ExternalParticipantResult result = new ExternalParticipantResult();

			ValidationResult vr = new ValidationResult();
			RegistrationRules.Instance.Validate(ref vr, ref currentParticipant);

			if (!vr.Valid)
			{
				result.StatusCode = HttpStatusCode.NotAcceptable;
				result.Title = StringService.Error;
				result.Error = vr.Error;
				result.Id = vr.Code;
			}
			else
			{
				externalParticipants.Add(currentParticipant);
				participants.Clear();
				// Resetting the field first makes the setter rebuild the Participants context,
				// which now includes the new external participant. That participant is then
				// selected.
				collectionContext = SJACollectionContext.None;
				CollectionContext = SJACollectionContext.Participants;

				INamed cp = ContextAwareCollection.FirstOrDefault(x => string.Equals(x.AlternativeId, currentParticipant.AlternativeId, StringComparison.OrdinalIgnoreCase));

				if (cp != null)
				{
					int cpIndex = ContextAwareCollection.IndexOf(cp);

					if (cpIndex > -1)
					{
						ContextAwareSelectedIndex = cpIndex;
					}
				}

				result.StatusCode = HttpStatusCode.OK;
			}

			return result;
		}

		/// <summary>
		/// Unless forced, unsaved edits return Ambiguous. After clearing, a new backup of the empty
		/// form is taken, so a later Equals compares against that.
		/// </summary>
		public BaseResult CancelCurrentParticipant(bool force = false)
		{
			BaseResult result = new BaseResult()
			{
				StatusCode = HttpStatusCode.OK
			};

			if (!force && !currentParticipant.Equals())
			{
				result.StatusCode = HttpStatusCode.Ambiguous;
				result.Title = StringService.Warning;
				result.Error = StringService.RegisterNotSaved;
				return result;
			}

			currentParticipant.Clear();

			SJAParticipant.SuppressGuidGeneration = true;
			SJAParticipant clone = (SJAParticipant)currentParticipant.Clone();
			SJAParticipant.SuppressGuidGeneration = false;

			currentParticipant.SetBackup(ref clone);

			return result;
		}

		/// <summary>
		/// Routes to the undo step of the active multi-select picker. Other contexts return OK
		/// without changes.
		/// </summary>
		public BaseResult DiscardMultiSelect(bool force = false)
		{
			switch (collectionContext)
			{
				case SJACollectionContext.Reasons:
					return DiscardReasons(force);

				case SJACollectionContext.Participants:
					return DiscardParticipants(force);

				case SJACollectionContext.Hazards:
					return DiscardHazards(force);

				default:
					return new BaseResult()
					{
						StatusCode = HttpStatusCode.OK
					};
			}
		}

		/// <summary>
		/// Returns a new result and leaves the hazard flags as they are.
		/// </summary>
		private BaseResult DiscardHazards(bool force = false)
		{
			return new BaseResult();
		}

		/// <summary>
		/// Unless forced, participant changes against the backup return Ambiguous. Otherwise the
		/// backed-up participants are restored.
		/// </summary>
		private BaseResult DiscardParticipants(bool force = false)
		{
			BaseResult result = new BaseResult()
			{
				StatusCode = HttpStatusCode.OK
			};

			if (!force && !currentItem.EqualsParticipants())
			{
				result.StatusCode = HttpStatusCode.Ambiguous;
				result.Title = StringService.AlertInformation;
				result.Error = StringService.RegisterNotSaved;
				return result;
			}

			currentItem.RestoreParticipants();

			return result;
		}

		/// <summary>
		/// Restores the reasons from the backup, then reruns the setter so the flags follow the
		/// restored list.
		/// </summary>
		private BaseResult DiscardReasons(bool force = false)
		{
			BaseResult result = new BaseResult();

			currentItem.RestoreReasons();
			CollectionContext = collectionContext;

			return result;
		}

		/// <summary>
		/// Applies the toggles of the active multi-select picker to the analysis or subtask. Other
		/// contexts do nothing.
		/// </summary>
		public async Task CommitMultiSelectAsync()
		{
			switch (collectionContext)
			{
				case SJACollectionContext.Reasons:
					await CommitReasons();
					break;

				case SJACollectionContext.Participants:
					await CommitParticipants();
					break;

				case SJACollectionContext.Hazards:
					await CommitHazards();
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Replaces the subtask's hazards with clones of every flagged hazard. The free-text field
		/// follows whether Id 9999 is among them and is emptied otherwise. Change tracking is then
		/// updated and the hazards backed up.
		/// </summary>
		private async Task CommitHazards()
		{
			currentSubtask.PotentialHazards.Clear();

			bool otherVisible = false;

			for (int i = 0; i < hazards.Count; i++)
			{
				if (hazards[i].LogicAttributeIsSelected)
				{
					currentSubtask.PotentialHazards.Add((SJAHazard)hazards[i].Clone());

					if (hazards[i].Id == 9999) otherVisible = true;
				}
			}

			currentSubtask.OtherHazardDescriptionVisible = otherVisible;

			if (!otherVisible)
			{
				currentSubtask.OtherHazardDescription = string.Empty;
			}

			bool equal = currentItem.Equals();
			currentItem.Track(ref equal);

			currentSubtask.BackupHazards();
		}

		private async Task CommitParticipants()
		{
			List<SJAParticipant> diffList = null;

			bool guidsAssigned = false;

			// A participant diff is taken only once the item is past Edit (locked or signed). The
			// diff is then sent to the server instead of waiting for a normal save.
			if (currentItem.LockState > SJALockState.Edit)
			{
				diffList = currentItem.GetParticipantsDiff(ref guidsAssigned);
			}

			// Captured before the list is cleared, so participants that were already saved keep
			// their server Id and signature.
			var preModified = currentItem.Participants.Select(x => new { x.AlternativeId, x.Id, Signature = (x as SJAParticipant)?.Signature })
				.Where(x => x.Id > 0).ToList();

			// Selection comes from the flags on the cached Participants list, which the picker
			// toggles set.
			IEnumerable<SJAParticipant> selectedParticipants = Participants.Where(x => x.LogicAttributeIsSelected);

			currentItem.Participants.Clear();

			SJAParticipant.SuppressGuidGeneration = true;

			for (int i = 0; i < selectedParticipants.Count(); i++)
			{
				SJAParticipant.SuppressGuidGeneration = true;
				SJAParticipant participant = (SJAParticipant)selectedParticipants.ElementAt(i).Clone();
				SJAParticipant.SuppressGuidGeneration = false;

				// Participants that have not been saved get negative temporary Ids, -1, -2 and so
				// on, in selection order, so they cannot collide with server Ids.
				int newId = -(i + 1);

				var pre = preModified.FirstOrDefault(d => d.AlternativeId == participant.AlternativeId);

				// For example, a participant saved earlier with Id 40 keeps 40 and its signature,
				// while the third selected newcomer gets -3 and no signature.
				if (pre != null)
				{
					participant.Id = pre.Id;
					participant.LongId = pre.Id;
					participant.AlternativeId = participant.AlternativeId;
				}
				else
				{
					participant.Id = newId;
					participant.LongId = newId;
				}

				participant.Index = i;
				participant.Signature = pre?.Signature;
				currentItem.Participants.Add(participant);

				// Update Responsibles
				List<Subtask> tasks = new List<Subtask>();

				// Subtasks whose responsible has this AlternativeId get the new Id and Index, so
				// they stay aligned with the rebuilt list.
				for (int j = 0; j < currentItem.Subtasks.Count; j++)
				{
					Subtask s = currentItem.Subtasks[j] as Subtask;

					if (s.ResponsibleParticipant != null && s.ResponsibleParticipant.AlternativeId == participant.AlternativeId)
					{
						tasks.Add(s);
					}
				}

				foreach (Subtask t in tasks)
				{
					if (t != null)
					{
						t.ResponsibleParticipant.Id = participant.Id;
						t.ResponsibleParticipant.Index = participant.Index;
					}
				}
			}

			SJAParticipant.SuppressGuidGeneration = false;

			if (diffList != null && diffList.Count > 0)
			{
				if (currentItem.LockState > SJALockState.Edit)
				{
					RaiseLoading(true);

					// AppendParticipantsAsync reloads the item itself on success, and this reload
					// runs after it.
					if ((await AppendParticipantsAsync(diffList)).StatusCode == HttpStatusCode.OK)
					{
						await SetCurrentItemAsync(new SJAnalysis()
						{
							Id = currentItem.Id
						});
					}

					RaiseLoading(false);
				}
			}

			bool equals = currentItem.Equals();
			currentItem.Track(ref equals);
			// Taking the backup now makes the committed list the state DiscardParticipants
			// restores.
			currentItem.BackupParticipants();

			// Forces the next Participants read to rebuild, so the selection flags reflect the
			// committed list.
			forceParticipantsSync = true;
		}

		/// <summary>
		/// Sets Loading and tells any LoadingStateChanged listener.
		/// </summary>
		private void RaiseLoading(bool loading)
		{
			Loading = loading;

			OnLoadingStateChanged h = LoadingStateChanged;

			if (h != null)
			{
				h(loading);
			}
		}

		/// <summary>
		/// Rebuilds the item's Reasons from clones of all flagged reasons. Selecting Id 9999 shows
		/// the free-text field, and otherwise its text is emptied. The change state is then tracked
		/// and the reasons backed up.
		/// </summary>
		private async Task CommitReasons()
		{
			currentItem.Reasons.Clear();

			IEnumerable<SJAReason> selectedReasons = reasons.Where(x => x.LogicAttributeIsSelected);

			bool otherSelected = false;

			for (int i = 0; i < selectedReasons.Count(); i++)
			{
				SJAReason r = (SJAReason)selectedReasons.ElementAt(i).Clone();
				currentItem.Reasons.Add(r);

				if (r.Id == 9999)
				{
					otherSelected = true;
				}
			}

			currentItem.OtherReasonDescriptionVisible = otherSelected;

			if (!otherSelected)
			{
				currentItem.OtherReasonDescription = string.Empty;
			}

			bool equals = currentItem.Equals();
			currentItem.Track(ref equals);

			currentItem.BackupReasons();
		}
		#endregion

		/// <summary>
		/// Empties every cached list, reusing existing collections so bound views keep the same
		/// instances. Statuses are built only once.
		/// </summary>
		private void Reset()
		{
			if (contextAwareCollection == null)
			{
				contextAwareCollection = new ObservableCollection<INamed>();
			}
			else
			{
				contextAwareCollection.Clear();
			}

			if (participationTypes == null)
			{
				participationTypes = new ObservableCollection<ParticipationType>();
			}
			else
			{
				participationTypes.Clear();
			}

			if (projects == null)
			{
				projects = new ObservableCollection<ProjectBase>();
			}
			else
			{
				projects.Clear();
			}

			if (subProjects == null)
			{
				subProjects = new ObservableCollection<SubProject>();
			}
			else
			{
				subProjects.Clear();
			}

			if (currentSubprojects == null)
			{
				currentSubprojects = new ObservableCollection<SubProject>();
			}
			else
			{
				currentSubprojects.Clear();
			}

			if (orders == null)
			{
				orders = new ObservableCollection<ProjectBase>();
			}
			else
			{
				orders.Clear();
			}

			if (participants == null)
			{
				participants = new ObservableCollection<SJAParticipant>();
			}
			else
			{
				participants.Clear();
			}

			if (reasons == null)
			{
				reasons = new ObservableCollection<SJAReason>();
			}
			else
			{
				reasons.Clear();
			}

			if (hazards == null)
			{
				hazards = new ObservableCollection<SJAHazard>();
			}
			else
			{
				hazards.Clear();
			}

			if (externalParticipants == null)
			{
				externalParticipants = new List<SJAParticipant>();
			}
			else
			{
				externalParticipants.Clear();
			}

			if (statuses == null)
			{
				PrepareStatuses();
			}

			// Subscribes on every reset, so the broker is expected to tolerate a repeat
			// subscription by the same listener.
			ViewModelBase.Broker.Subscribe(this, NotificationType.SjaParticipantsChanged, NotificationType.SjaParticipantsChangedGlobally, NotificationType.SJASignatureCompleted, NotificationType.SJAUpdated);
		}

		/// <summary>
		/// Adds one status entry per SJAPhase value, with the value as Id.
		/// </summary>
		private void PrepareStatuses()
		{
			statuses = new ObservableCollection<INamed>();

			int[] codes = Enum.GetValues(typeof(SJAPhase)).Cast<int>().ToArray();

			for (int i = 0; i < codes.Length; i++)
			{
				statuses.Add(new BaseINamed()
				{
					Id = codes[i],
					Name = PrepareStatusLocalizedName(codes[i])
				});
			}
		}

		/// <summary>
		/// Started and Completed get localized names. Any other value gets an empty name.
		/// </summary>
		private string PrepareStatusLocalizedName(int id)
		{
			switch (id)
			{
				case (int)SJAPhase.Started: return StringService.Started;
				case (int)SJAPhase.Completed: return StringService.Completed;
				default: return string.Empty;
			}
		}

		/// <summary>
		/// Reuses the filter object when it exists, so holders of Filter keep the same instance.
		/// </summary>
		public void ResetFilter()
		{
			if (this.filter == null)
			{
				this.filter = new SJAOverviewFilter();
			}
			else
			{
				this.filter.Reset();
			}
		}

		/// <summary>
		/// Drops all cached data, the filter, the overview and the current item. CurrentItem is set
		/// through the property so bindings see null.
		/// </summary>
		public override void Clear()
		{
			Reset();
			ResetFilter();

			ClearOverview();

			CurrentItem = null;
		}

		#region Message handler process

		/// <summary>
		/// On the synchronization context, rebuilds the active picker list and forwards the
		/// notification type to RaisePulseUpdate.
		/// </summary>
		protected override void HandleLocalPush(PushNotification message)
		{
			NotificationType t = message.Type;

			SynchronizationContext.Post((o) =>
			{
				RebuildInternal();
				RaisePulseUpdate(ref t);
			}, null);
		}

		/// <summary>
		/// Handles remote pushes only for the two analysis notifications. Other types do nothing
		/// here.
		/// </summary>
		protected override async void HandleRemotePush(PushNotification message)
		{
			switch (message.Type)
			{
				case NotificationType.SJASignatureCompleted:
					List<int> sjaIds = message.Ids;
					OnSJAUpdated handler = SJARemotelyCompleted;

					// Push updates for other analyses are ignored. The current one reloads only
					// when it has no unsaved edits, and only then does the handler run on the UI
					// context.
					if (currentItem == null || !sjaIds.Contains(currentItem.Id))
					{
						return;
					}

					if (handler != null)
					{
						// The first Id in the message is the one compared with the current item
						// and passed to the handler.
						int sjaId = sjaIds[0];

						if (CurrentItem != null && CurrentItem.Id == sjaId && CurrentItem.Equals())
						{
							// The overview is refreshed before the item is reloaded.
							await GetOverviewAsync(true);

							BaseResult res = await SetCurrentItemAsync(new SJAnalysis()
							{
								Id = sjaId
							});

							if (res.StatusCode == HttpStatusCode.OK)
							{
								SynchronizationContext.Post((o) =>
								{
									handler(sjaId, message);
								}, null);
							}
						}
					}

					break;

				case NotificationType.SJAUpdated:
					List<int> sjaIds3 = message.Ids;
					OnSJAUpdated handler3 = SJARemotelyUpdated;

					if (currentItem == null || !sjaIds3.Contains(currentItem.Id))
					{
						return;
					}

					if (handler3 != null)
					{
						int sjaId3 = sjaIds3[0];

						// Same rule as the signature case: reload only the open analysis, and only
						// when it has no unsaved edits.
						if (CurrentItem != null && CurrentItem.Id == sjaId3 && CurrentItem.Equals())
						{
							await GetOverviewAsync(true);

							BaseResult res3 = await SetCurrentItemAsync(new SJAnalysis()
							{
								Id = sjaId3
							});

							if (res3.StatusCode == HttpStatusCode.OK)
							{
								SynchronizationContext.Post((o) =>
								{
									handler3(sjaId3, message);
								}, null);
							}
						}
					}

					break;
			}
		}
		#endregion

		/// <summary>
		/// Empties the overview, creating it when missing.
		/// </summary>
		private void ClearOverview()
		{
			if (overview == null)
			{
				overview = new ObservableCollection<SJAnalysis>();
			}
			else
			{
				overview.Clear();
			}
		}
	}
}

/*
 * Models an editable trip entry, its optional additions and the validation errors reported for
 * trips. Each tracked Triplog setter stores its value, compares the whole entry with the object
 * passed to SetBackup through Equals(Triplog), and hands the result to Track, which sets Changed
 * and raises EditStateChanged. Clone builds a copy whose child objects and lists are new, so edits
 * to the source don't reach it. The Backup/Restore pairs keep list snapshots for cancelling edits.
 * TriplogAddition compares itself against its own backup reference in the same way, but its
 * setters don't call that comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using static MidaTo.Shared.ViewModels.ViewModelBase;

namespace MidaTo.Shared.Models.Triplog
{
	public class TriplogAddition : WorkHours.Addition
	{
		TriplogAddition backup;
		bool hasAmount;
		public bool HasAmount
		{
			get { return hasAmount; }
			set { SetProperty(ref hasAmount, value); }
		}

		double amount;
		public double Amount
		{
			get { return amount; }
			set { SetProperty(ref amount, value); }
		}

		public override bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				SetProperty(ref isSelected, value);
				// Deselecting empties the comment and sets the amount to 0, but only when a
				// comment exists; with a null comment Amount keeps its value. The check runs
				// whether or not the value actually changed.
				if (!isSelected && comment != null)
				{
					Comment = string.Empty;
					Amount = 0;
				}
			}
		}

		[JsonProperty("IsCommentRequired")]
		public override bool IsCommentRequired
		{
			get { return isCommentRequired; }
			set
			{
				SetProperty(ref isCommentRequired, value);
			}
		}

		[JsonProperty("Comment")]
		public override string Comment
		{
			get { return comment; }
			set
			{
				// Null or text of at most 250 characters is stored; longer text is dropped without
				// error and the previous comment stays.
				if (value == null || (value != null && value.Length <= 250))
					SetProperty(ref comment, value);
			}
		}

		public TriplogAddition()
		{
			
		}

		public override void Reset()
		{
			base.Reset();
			// Besides whatever the base reset clears, the amount goes back to 0.
			Amount = 0;
		}

		public override Object Clone()
		{
			// The initializer runs the setters in the listed order, so the IsSelected setter sees
			// the copied comment, and Amount is assigned after it, so the copied amount is what
			// remains. The backup reference is not carried over.
			return new TriplogAddition
			{
				Id = Id,
				Name = Name,
				Comment = comment,
				IsCommentRequired = IsCommentRequired,
				IsSelected = IsSelected,
				Amount = Amount,
				HasAmount = HasAmount
			};
		}

		/// <summary>
		/// Only the reference is kept, so later edits to the passed object change what Equals()
		/// compares against.
		/// </summary>
		public void SetBackup(ref TriplogAddition backup)
		{
			this.backup = backup;
		}

		/// <summary>
		/// Name and comment match when both are null or ordinally identical, so "Toll" and "toll"
		/// differ. Amount is compared even when HasAmount is false.
		/// </summary>
		public bool Equals(TriplogAddition other)
		{
			if (other == null)
				return false;

			if (!id.Equals(other.id))
				return false;

			if (!IsSelected.Equals(other.IsSelected))
				return false;

			if (!HasAmount.Equals(other.HasAmount))
				return false;

			if (!amount.Equals(other.amount))
				return false;

			if (!IsCommentRequired.Equals(other.IsCommentRequired))
				return false;

			if ((name != null && other.name == null) || (name == null && other.name != null) || ((name != null && other.name != null) && string.Compare(name, other.name, StringComparison.Ordinal) != 0))
				return false;

			if ((comment != null && other.comment == null) || (comment == null && other.comment != null) || ((comment != null && other.comment != null) && string.Compare(comment, other.comment, StringComparison.Ordinal) != 0))
				return false;

			return true;

		}

		public virtual bool Equals()
		{
			// With no backup set this returns false, because the comparison rejects null.
			return Equals(backup);
		}
	}

	public class Triplog : BaseINamed
	{

		public override string AlternativeId
		{
			get { return alternativeId; }
			set { SetProperty(ref alternativeId, value); }
		}

		public override int Id
		{
			get { return id; }
			set { SetProperty(ref id, value); }
		}

		public override bool LogicAttributeIsSelected
		{
			get { return logicSelected; }
			set { SetProperty(ref logicSelected, value); }
		}

		public override string Name
		{
			get { return name; }
			set
			{
				// Every tracked setter follows this pattern. Before SetBackup the backup is null,
				// so Equals() is false and Changed becomes true.
				SetProperty(ref name, value);
				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

		DateTime date;
		public DateTime Date
		{
			get { return date; }
			set
			{
				SetProperty(ref date, value);
				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

		TimeSpan startTime;
		public TimeSpan StartTime
		{
			get { return startTime; }
			set
			{
				SetProperty(ref startTime, value);
				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

		double? distance;
		public double? Distance
		{
			get { return distance; }
			set
			{
				SetProperty(ref distance, value);

				// The comment is shown only while the distance differs from the original. When
				// they match again, the comment field is emptied directly, bypassing the Comment
				// setter. Example: original 12.5 edited to 14 sets ShowComment true; setting it
				// back to 12.5 clears the comment.
				ShowComment = distance != distanceOriginal;
				if (!showComment)
					comment = string.Empty;

				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

		double? distanceOriginal;
		public double? DistanceOriginal
		{
			get { return distanceOriginal; }
			set
			{
				SetProperty(ref distanceOriginal, value);
				// Resetting Distance to the same value hides and clears the comment, so an edited
				// distance must be assigned after its original, as Clone does.
				Distance = value;
			}
		}

		double price;
		public double Price
		{
			get { return price; }
			set
			{
				SetProperty(ref price, value);
				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

		bool isLocked;
		public bool IsLocked
		{
			get { return isLocked; }
			set { SetProperty(ref isLocked, value); }
		}

		ProjectBase project;
		[JsonIgnore]
		[Descriptor(TypeDescriptor.Select)]
		public ProjectBase Project
		{
			get { return project; }
			set
			{
				SetProperty(ref project, value);
				bool unchanged = Equals();
				Track(ref unchanged);

			}
		}

		Projects.ProjectInner projectInner;
		[JsonProperty("Project")]
		public virtual Projects.ProjectInner ProjectInner
		{
			get { return projectInner; }
			set
			{
				// The third argument passes Project's name as the property name. This property is
				// serialised as JSON "Project", while Project itself is JsonIgnore'd.
				SetProperty(ref projectInner, value, nameof(Project));
				if (projectInner == null)
				{
					// Clearing the field directly skips the Project setter's tracking; tracking
					// still runs at the end.
					project = null;
				}
				else
				{
					var isOrder = value != null && value.IsOrder;
					string prefix = string.Empty;
					// Orders become an Orders.Order whose name carries the "* " prefix, so "Alpha"
					// becomes "* Alpha". Other projects become a Projects.Project, with a missing
					// HasSubprojects treated as false. Both branches go through the Project
					// setter, so tracking runs there and again below.
					if (isOrder)
					{
						prefix = "* ";
						Project = new Orders.Order
						{
							Id = value.Id,
							Name = prefix + value.Name
						};
					}
					else
					{
						Project = new Projects.Project
						{
							Id = value.Id,
							Name = prefix + value.Name,
							HasSubProjects = value.HasSubprojects.HasValue ? value.HasSubprojects.Value : false
						};
					}
				}
				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

		Projects.SubProject subProject;
		[Descriptor(TypeDescriptor.Select)]
		public Projects.SubProject SubProject
		{
			get { return subProject; }
			set
			{
				SetProperty(ref subProject, value);
				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

		BaseINamed workDescription;
		public BaseINamed WorkDescription
		{
			get { return workDescription; }
			set
			{
				SetProperty(ref workDescription, value);
				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

		BaseINamed rate;
		public BaseINamed Rate
		{
			get { return rate; }
			set
			{
				SetProperty(ref rate, value);
				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

		string comment;
		public string Comment
		{
			get { return comment; }
			set
			{
				SetProperty(ref comment, value);
				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

		bool showComment;
		public bool ShowComment
		{
			get { return showComment; }
			set { SetProperty(ref showComment, value); }
		}

		bool isRoundTrip;
		public bool IsRoundTrip
		{
			get { return isRoundTrip; }
			set
			{
				SetProperty(ref isRoundTrip, value);
				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

		string purpose;
		public string Purpose
		{
			get { return purpose; }
			set
			{
				SetProperty(ref purpose, value);
				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

		List<TriplogAddition> additions;
		public List<TriplogAddition> Additions
		{
			get { return additions; }
			set
			{
				SetProperty(ref additions, value);
				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

		List<MapPoint> waypoints;
		public List<MapPoint> Waypoints
		{
			get { return waypoints; }
			// Replacing the waypoint list is not tracked. Waypoint differences only show up the
			// next time a tracked setter calls Equals().
			set { SetProperty(ref waypoints, value); }
		}

		[JsonIgnore]
		public bool Changed
		{
			get { return changed; }
			set { SetProperty(ref changed, value); }
		}

		bool suppressTrackEvent;
		[JsonIgnore]
		public bool SuppresTrackEvent 
		{ 
			get { return suppressTrackEvent; } 
			set { suppressTrackEvent = value; } 
		}

		public bool ShowSubProject { get; internal set; }
		public bool MandatorySubProjectSelection { get; internal set; }

		public Triplog()
		{
			date = DateTime.Now;
			// The start time takes the current hour, minute and second, dropping fractions of a
			// second.
			startTime = new TimeSpan(date.Hour, date.Minute, date.Second);
			// Assigning through the property runs Track; with no backup yet this leaves Changed
			// true until SetBackup resets it.
			Additions = new List<TriplogAddition>();
			Waypoints = new List<MapPoint>();
			additionsBackup = new List<TriplogAddition>();
			waypointsBackup = new List<MapPoint>();
		}

		public Triplog(MapPoint from)
		{
			date = DateTime.Now;
			startTime = new TimeSpan(date.Hour, date.Minute, date.Second);
			Additions = new List<TriplogAddition>();
			additionsBackup = new List<TriplogAddition>();
			waypointsBackup = new List<MapPoint>();
			Waypoints = new List<MapPoint>();
			// A trip started from a point holds that point plus an empty MapPoint as its second
			// entry.
			Waypoints.Add(from);
			Waypoints.Add(new MapPoint());
		}

		public event OnEditStateChanged EditStateChanged;
		public virtual void Track(ref bool unchanged)
		{
			// unchanged here holds the "equal to backup" result, so both the flag and the event
			// carry its inverse.
			Changed = !unchanged;
			// Changed is updated even while suppressTrackEvent is set; only the event is held
			// back.
			var handler = EditStateChanged;
			if (handler != null && !suppressTrackEvent)
			{
				// The handler gets a local copy, so rewriting the ref value doesn't alter Changed.
				var trackState = !unchanged;
				handler(ref trackState);
			}
		}

		public bool ShowActivity { get; internal set; }

		public virtual void ClearEvents()
		{
			// This drops every subscriber at once.
			if (EditStateChanged != null)
				EditStateChanged = null;
		}

		#region base methods overrides
		public override int CompareTo(INamed other)
		{
			// Entries are ordered by Id, and any Triplog sorts before null.
			if (other == null)
				return -1;

			return id.CompareTo(other.Id);
		}

		public override bool Equals(INamed other)
		{
			if (other == null)
				return false;

			// Identity here is by Id only, unlike Equals(Triplog), which compares content.
			return id.Equals(other.Id);
		}
		#endregion
		/// <summary>
		/// Equals() uses this to compare content with the backup. Project, sub-project, work
		/// description and rate match by Id alone, and names ignore nothing but null handling.
		/// </summary>
		public bool Equals(Triplog other)
		{
			if (other == null)
				return false;

			if (!id.Equals(other.id))
				return false;

			if (name == null && other.name != null)
				return false;

			if (name != null && other.name == null)
				return false;

			if (name != null && other.name != null && !name.Equals(other.name))
				return false;

			if (!date.Equals(other.date))
				return false;

			if (!startTime.Equals(other.startTime))
				return false;

			if (project == null && other.project != null)
				return false;

			if (project != null && other.project == null)
				return false;

			if (project != null && other.project != null)
			{
				if (!project.Id.Equals(other.project.Id))
					return false;
			}

			if (subProject == null && other.subProject != null)
				return false;

			if (subProject != null && other.subProject == null)
				return false;

			if (subProject != null && other.subProject != null)
			{
				if (!subProject.Id.Equals(other.subProject.Id))
					return false;
			}

			if (workDescription == null && other.workDescription != null)
				return false;

			if (workDescription != null && other.workDescription == null)
				return false;

			if (workDescription != null && other.workDescription != null)
			{
				if (!workDescription.Id.Equals(other.workDescription.Id))
					return false;
			}

			if (rate == null && other.rate != null)
				return false;

			if (rate != null && other.rate == null)
				return false;

			if (rate != null && other.rate != null)
			{
				if (!rate.Id.Equals(other.rate.Id))
					return false;
			}

			if (!IsRoundTrip.Equals(other.IsRoundTrip))
				return false;

			if (!price.Equals(other.price))
				return false;

			// Distances are compared only when both sides have a value, so null against 10 counts
			// as equal; the same holds for the original distance.
			if (distance.HasValue && other.distance.HasValue)
			{
				if (!distance.Value.Equals(other.distance.Value))
					return false;
			}

			if (distanceOriginal.HasValue && other.distanceOriginal.HasValue)
			{
				if (!distanceOriginal.Value.Equals(other.distanceOriginal.Value))
					return false;
			}


			if (comment == null && other.comment != null)
				return false;

			if (comment != null && other.comment == null)
				return false;

			if (comment != null && other.comment != null && !comment.Equals(other.comment))
				return false;



			if (purpose == null && other.purpose != null)
				return false;

			if (purpose != null && other.purpose == null)
				return false;

			if (purpose != null && other.purpose != null && !purpose.Equals(other.purpose))
				return false;


			// Both addition lists are sorted by Id in place before the pairwise walk, so this
			// check reorders the live list and the compared one. For example, ids [3, 1] against
			// [1, 3] both become [1, 3] and match. IsSelected is not compared, and Amount is
			// compared only when both sides have HasAmount.
			if (additions.Count.Equals(other.additions.Count))
			{
				additions.Sort(delegate (TriplogAddition x, TriplogAddition y)
				{
					return x.Id.CompareTo(y.Id);
				});

				other.additions.Sort(delegate (TriplogAddition x, TriplogAddition y)
				{
					return x.Id.CompareTo(y.Id);
				});

				for (int i = 0; i < additions.Count; i++)
				{
					if (!additions[i].Id.Equals(other.additions[i].Id))
						return false;

					if (string.Compare(additions[i].Comment, other.additions[i].Comment, StringComparison.Ordinal) != 0)
						return false;

					if (additions[i].HasAmount &&
					    other.additions[i].HasAmount &&
					    additions[i].Amount != other.additions[i].Amount)
						return false;
				}
			}
			else
			{
				return false;
			}

			// Waypoints must match position by position with no sorting, so the same points in
			// another order differ.
			if (waypoints.Count.Equals(other.waypoints.Count))
			{
				for (int i = 0; i < waypoints.Count; i++)
				{
					if (!waypoints[i].Equals(other.waypoints[i]))
						return false;
				}
			}
			else
			{
				return false;
			}

			return true;
		}

		Triplog backup;
		bool changed;

		public bool Equals() 
		{ 
			// With no backup set this returns false, so every tracked setter marks the entry
			// changed.
			return Equals(backup);
		}

		public void SetBackup(ref Triplog backup)
		{ 
			this.backup = backup;
			// Assigning the field bypasses the Changed setter.
			this.changed = false;
		}

		public Object Clone()
		{
			// HasSubprojects is read only when Project is a Projects.Project; any other type gives
			// false.
			var project = Project as Projects.Project;
			// Each child object is rebuilt from its Id and Name, so the copy shares none with the
			// source. DistanceOriginal comes before Distance and Comment because its setter resets
			// Distance and empties the comment. The new entry has no backup, so these setters
			// leave its Changed true.
			var retVal = new Triplog
			{
				Id = Id,
				Name = name,
				Date = date,
				StartTime = startTime,
				ProjectInner = Project != null ? new Projects.ProjectInner
				{
					Id = Project.Id,
					Name = Project.Name,
					HasSubprojects = project != null ? project.HasSubProjects : false
				} : null,
				SubProject = SubProject != null ? new Projects.SubProject
				{
					Id = SubProject.Id,
					Name = SubProject.Name
				} : null,
				WorkDescription = workDescription != null ? new BaseINamed
				{
					Id = workDescription.Id,
					Name = workDescription.Name,
				} : null,

				Rate = rate != null ? new BaseINamed
				{
					Id = rate.Id,
					Name = rate.Name,
				} : null,
				IsRoundTrip = IsRoundTrip,
				DistanceOriginal = distanceOriginal,
				Distance = distance,
				Comment = comment,
				Purpose = purpose,
				Price = price,
			};
			// A null or empty source list leaves the copy with the empty lists made by its
			// constructor.
			if (additions != null && additions.Count > 0)
			{
				// Assigning the field skips the tracked Additions setter.
				retVal.additions = new ObservableList<TriplogAddition>();
				for (int i = 0; i < additions.Count; i++)
				{
					retVal.additions.Add(new TriplogAddition
					{
						Name = additions[i].Name,
						Id = additions[i].Id,
						IsCommentRequired = additions[i].IsCommentRequired,
						Comment = additions[i].Comment,
						Amount = additions[i].Amount,
						HasAmount = additions[i].HasAmount
					});
				}
			}

			if (waypoints != null && waypoints.Count > 0)
			{
				retVal.waypoints = new ObservableList<MapPoint>();
				for (int i = 0; i < waypoints.Count; i++)
				{
					retVal.waypoints.Add(new MapPoint
					{
						Id = waypoints[i].Id,
						Name = waypoints[i].Name,
						Lat = waypoints[i].Lat,
						Lon = waypoints[i].Lon
					});
				}
			}

			return retVal;
		}


		#region Additions backup for cancel operations
		List<TriplogAddition>
		additionsBackup;

		/// <summary>
		/// The snapshot holds the same TriplogAddition objects, so a restore puts back membership
		/// and order but not edits made to an addition's fields.
		/// </summary>
		public void BackupAdditions()
		{
			additionsBackup.Clear();
			for (int i = 0; i < additions.Count; i++)
				additionsBackup.Add(additions[i]);
		}

		public void RestoreAdditionsBackup()
		{
			// The existing list instance is refilled, so holders of Additions see the restored
			// contents. Without a prior BackupAdditions it ends up empty, and no tracking runs.
			additions.Clear();
			for (int i = 0; i < additionsBackup.Count; i++)
				additions.Add(additionsBackup[i]);
		}
		#endregion

		#region Waypoints backup for cancel operations
		List<MapPoint>
		waypointsBackup;

		public void BackupWaypoints()
		{
			// Points are stored by reference, as with additions, so only the list's membership and
			// order can be restored.
			waypointsBackup.Clear();
			for (int i = 0; i < waypoints.Count; i++)
				waypointsBackup.Add(waypoints[i]);
		}

		public void RestoreWaypoints()
		{
			// The same list instance is refilled, and it ends up empty if BackupWaypoints was
			// never called.
			waypoints.Clear();
			for (int i = 0; i < waypointsBackup.Count; i++)
				waypoints.Add(waypointsBackup[i]);
		}
		#endregion
	}

	public class TriplogValidationError
	{
		public int Code { get; set; }
		public string Error { get; set; }

		public Guid MapPointId { get; set; }

		#region Error values
		public static TriplogValidationError Error0
		{
			// Every getter builds a new instance, so changes to one returned error don't affect
			// later ones.
			get { return new TriplogValidationError { Code = 0, Error = StringService.GoodsError0 }; }
		}

		public static TriplogValidationError Error1
		{
			get { return new TriplogValidationError { Code = 1, Error = StringService.TriplogError1 }; }
		}

		public static TriplogValidationError Error2
		{
			get { return new TriplogValidationError { Code = 2, Error = StringService.TriplogError2 }; }
		}

		public static TriplogValidationError Error3
		{
			get { return new TriplogValidationError { Code = 3, Error = StringService.TriplogError3 }; }
		}


		public static TriplogValidationError Error4
		{
			get { return new TriplogValidationError { Code = 4, Error = StringService.TriplogError4 }; }
		}

		public static TriplogValidationError Error5
		{
			get { return new TriplogValidationError { Code = 5, Error = StringService.TriplogError5 }; }
		}

		public static TriplogValidationError Error6
		{
			get { return new TriplogValidationError { Code = 6, Error = StringService.TriplogError6 }; }
		}

		public static TriplogValidationError Error7
		{
			get { return new TriplogValidationError { Code = 7, Error = StringService.TriplogError7 }; }
		}

		public static TriplogValidationError Error8
		{
			get { return new TriplogValidationError { Code = 8, Error = StringService.TriplogError8 }; }
		}

		public static TriplogValidationError Error9
		{
			get { return new TriplogValidationError { Code = 9, Error = StringService.TriplogError9 }; }
		}

		public static TriplogValidationError Error10
		{
			get { return new TriplogValidationError { Code = 10, Error = StringService.TriplogError10 }; }
		}

		public static TriplogValidationError Error11
		{
			get { return new TriplogValidationError { Code = 11, Error = StringService.TriplogError11 }; }
		}

		public static TriplogValidationError Error12
		{
			get { return new TriplogValidationError { Code = 12, Error = StringService.TriplogError12 }; }
		}

		public static TriplogValidationError Error13
		{
			get { return new TriplogValidationError { Code = 13, Error = StringService.TriplogError13 }; }
		}

		public static TriplogValidationError Error14
		{
			get { return new TriplogValidationError { Code = 14, Error = StringService.TriplogError14 }; }
		}

		public static TriplogValidationError Error15
		{
			get { return new TriplogValidationError { Code = 15, Error = StringService.TriplogError15 }; }
		}

		public static TriplogValidationError Error16
		{
			get { return new TriplogValidationError { Code = 16, Error = StringService.TriplogError16 }; }
		}

		public static TriplogValidationError Error17
		{
			get { return new TriplogValidationError { Code = 17, Error = StringService.TriplogError17 }; }
		}

		public static TriplogValidationError Error18
		{
			get { return new TriplogValidationError { Code = 18, Error = StringService.TriplogError18 }; }
		}

		public static TriplogValidationError Error19
		{
			get { return new TriplogValidationError { Code = 19, Error = StringService.TriplogError19 }; }
		}

		public static TriplogValidationError Error20
		{
			get { return new TriplogValidationError { Code = 20, Error = StringService.TriplogError20 }; }
		}

		public static TriplogValidationError Error21
		{
			get
			{
				return new TriplogValidationError
				{
					Code = 21,
					Error = StringService.Error43,
				};
			}
		}
		#endregion Error values

		public static List<TriplogValidationError> Items { get; set; }

		static TriplogValidationError()
		{
			// Items stays empty until InitErrors fills it.
			Items = new List<TriplogValidationError>();
		}

		public static void InitErrors()
		{
			// Reflection gathers the public static properties whose names start with "Error",
			// Error0 through Error21, while Items doesn't match the prefix. Each call appends
			// another full set, and reflection doesn't guarantee property order.
			foreach (var prop in typeof(TriplogValidationError).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).Where(x => x.Name.StartsWith("Error")).ToArray())
			{
				var vt = (TriplogValidationError)prop.GetValue(null, null);
				Items.Add(vt);
			}
		}
	}
}

/*
 * Models one stop of a work route and tracks unsaved edits by comparing its editable fields with a
 * baseline instance given to SetBackup. The tracked setters (Start, Activity, Other, Specify,
 * Comment, Factor and LinkToDocuments) call Equals against that baseline and pass the result to
 * Track. Track raises EditStateChanged and sets Changed. ResetChange copies the baseline back and
 * installs a Clone of the restored state as the new baseline. DisplayDistance formats Distance for
 * display.
 */
using System;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.WorkRoutes
{
	public class WorkrouteInstance : BaseINamed, IComparable<WorkrouteInstance>, ICloneable
	{
		public override string AlternativeId { get; set; }
		public override int Id { get; set; }
		public int CompliteId { get; set; }
		public override bool LogicAttributeIsSelected { get; set; }

        private string name;
		public override string Name
		{
			get => name;
			set => SetProperty(ref name, value);
		}

		public string Instructions { get; set; }

        private DateTime? lastCompleted;

        public DateTime? LastCompleted
        {
            get => lastCompleted;
            set => SetProperty(ref lastCompleted, value);
        }

        private UserPermission lastCompletedBy;

        public UserPermission LastCompletedBy
        {
            get => lastCompletedBy;
            set => SetProperty(ref lastCompletedBy, value);
        }

        private string lastActivity;

        public string LastActivity
        {
            get => lastActivity;
            set => SetProperty(ref lastActivity, value);
        }

        public int SequenceNumber { get; set; }

		public LocationPoint GeoCoordinate { get; set; }
		private double distance;
		public double Distance
		{
			get => distance;
			set => SetProperty(ref distance, value, suppressEvent: true);
		}

		/// <summary>
		/// Returns empty when GeoCoordinate is null. Distances below 1000 are shown as floored
		/// metres, so 850.7 gives "850 m". Larger distances are shown in kilometres with one
		/// decimal, so 12345 gives "12.3 km", and anything above 1,000,000 gives "&gt;999 km".
		/// </summary>
		public string DisplayDistance
		{
			get
			{
				if (GeoCoordinate == null)
					return string.Empty;

				if (distance < 1000)
					return $"{Convert.ToInt64(Math.Floor(distance))} m";

				var d = distance / 1000;

				if (d > 1000)
					return $">999 km";

				return $"{d:F1} km";
			}
		}

		private DateTime start;
		public DateTime Start
		{
			get => start;
			set
			{
				SetProperty(ref start, value, suppressEvent: true);
				// Until SetBackup is called, backup is null, so Equals() returns false and Track
				// reports the instance as changed.
				var isSame = Equals();
				Track(ref isSame);
			}
		}

		private TimeSpan tick;
		public TimeSpan Tick
		{
			get => tick;
			set => SetProperty(ref tick, value, suppressEvent: true);
		}

		private DateTime end;
		public DateTime End
		{
			get => end;
			set => SetProperty(ref end, value, suppressEvent: true);
		}

		private string linkToDocuments;

		private ObservableList<ImageMetaData> images;
		public ObservableList<ImageMetaData> Images
		{
			get => images;
			set => SetProperty(ref images, value, suppressEvent: true);
		}

		private ObservableList<ImageMetaData> imagesBackup;
		public ObservableList<ImageMetaData> ImagesBackup
		{
			get => imagesBackup;
			set => SetProperty(ref imagesBackup, value, suppressEvent: true);
		}

		private WorkrouteActivity activity;
		public WorkrouteActivity Activity
		{
			get => activity;
			set
			{
				SetProperty(ref activity, value, suppressEvent: true);

				// Done follows the activity: an activity not flagged NotDone sets it to true. A
				// null activity leaves Done as it was.
				if (activity != null)
					done = !activity.NotDone;


				var isSame = Equals();
				Track(ref isSame);
			}
		}

		private bool other;
		public bool Other
		{
			get => other;
			set
			{
				SetProperty(ref other, value, suppressEvent: true);
				var isSame = Equals();
				Track(ref isSame);
			}
		}

		private string specify;
		public string Specify
		{
			get => specify;
			set
			{
				SetProperty(ref specify, value, suppressEvent: true);
				var isSame = Equals();
				Track(ref isSame);
			}
		}

		private string comment;
		public string Comment
		{
			get => comment;
			set
			{
				SetProperty(ref comment, value, suppressEvent: true);
				var isSame = Equals();
				Track(ref isSame);
			}
		}

		private double factor = 1;
		public double Factor
		{
			get => factor;
			set
			{
				SetProperty(ref factor, value, suppressEvent: true);
				var isSame = Equals();
				Track(ref isSame);
			}
		}

		public string LinkToDocuments
		{
			get => linkToDocuments;
			set
			{
				SetProperty(ref linkToDocuments, value, suppressEvent: true);
				var isSame = Equals(backup);
				Track(ref isSame);
			}
		}

		/// <summary>
		/// Starts true, so an instance that never gets an activity reports Done.
		/// </summary>
		private bool done = true;

		public bool Done
		{
			get => done; 
			set => SetProperty(ref done, value, suppressEvent: true);
		}

		private bool isComplited;

		public bool IsComplited
		{
			get => isComplited;
			set => SetProperty(ref isComplited, value, suppressEvent: true);
		}

		public int WorkrouteDoneId { get; set; }

		public WorkrouteInstance()
		{
			images = new ObservableList<ImageMetaData>();
			imagesBackup = new ObservableList<ImageMetaData>();
		}

		/// <summary>
		/// Deep copy of every field that Equals(WorkrouteInstance) compares. It creates new
		/// ImageMetaData entries and a new activity holding only Id and Name. suppressTrackEvent is
		/// the first assignment in the initializer, so the tracked setters that follow return from
		/// Track without raising events. Changed is cleared at the end.
		/// </summary>
		public object Clone()
		{
			var clone = new WorkrouteInstance
			{
				suppressTrackEvent = true,
				Id = Id,
				CompliteId = CompliteId,
				isComplited = isComplited,
				Name = Name,
				Comment = comment,
				Other = other,
				Specify = specify,
				Factor = factor,
				activity = activity != null ? new WorkrouteActivity { Id = activity.Id, Name = activity.Name } : null,
				start = start,
				LinkToDocuments = linkToDocuments,
				images = new ObservableList<ImageMetaData>(),
			};

			if (images != null && images.Count > 0)
			{
				for (int i = 0; i < images.Count; i++)
				{
					var img = images[i];

					var imgMeta = new ImageMetaData
					{
						Url = img.Url,
						Accuracy = img.Accuracy,
						Altitude = img.Altitude,
						Latitude = img.Latitude,
						Longitude = img.Longitude,
						Status = img.Status
					};

					clone.images.Add(imgMeta);
				}
			}

			clone.changed = false;
			clone.suppressTrackEvent = false;

			return clone;
		}

		/// <summary>
		/// Orders by Id. A null argument sorts after this instance.
		/// </summary>
		public override int CompareTo(INamed other)
		{
			if (other == null)
				return -1;

			return Id.CompareTo(other.Id);
		}

		/// <summary>
		/// The typed overload orders by SequenceNumber rather than Id, so sorting a list of
		/// WorkrouteInstance follows route order.
		/// </summary>
		public int CompareTo(WorkrouteInstance other)
		{
			if (other == null)
				return -1;

			return SequenceNumber.CompareTo(other.SequenceNumber);
		}

		/// <summary>
		/// Checks identity by Id only. The typed overload below also compares the edited fields.
		/// </summary>
		public override bool Equals(INamed other)
		{
			if (other == null)
				return false;

			if (!this.Id.Equals(other.Id))
				return false;

			return true;
		}

		/// <summary>
		/// Compares against the stored baseline, and returns false while no baseline is set.
		/// </summary>
		public bool Equals()
		{
			return Equals(backup);
		}

		/// <summary>
		/// A null string and a non-null string differ, two nulls match, and strings compare
		/// case-sensitively. Activities match by Id alone. Images are checked through EqualsImages
		/// against the backup's image list.
		/// </summary>
		public bool Equals(WorkrouteInstance other)
		{
			if (other == null)
				return false;

			if (!this.Id.Equals(other.Id))
				return false;

			if (Name == null && other.Name != null)
				return false;

			if (Name != null && other.Name == null)
				return false;

			if (Name != null && other.Name != null && !this.Name.Equals(other.Name))
				return false;

			if (!this.other.Equals(other.other))
				return false;

			if (this.specify == null && other.specify != null)
				return false;

			if (this.specify != null && other.specify == null)
				return false;

			if (this.specify != null && other.specify != null && !this.specify.Equals(other.specify))
				return false;

			if (!this.factor.Equals(other.factor))
				return false;

			if (this.activity == null && other.activity != null)
				return false;

			if (this.activity != null && other.activity == null)
				return false;

			if (this.activity != null && other.activity != null)
			{
				if (!this.activity.Id.Equals(other.activity.Id))
					return false;
			}

			if ((this.comment == null && other.comment != null) || (this.comment != null && other.comment == null) || (this.comment != null && other.comment != null && !this.comment.Equals(other.comment)))
				return false;

			if (!this.start.Equals(other.start))
				return false;

			if ((linkToDocuments != null && other.linkToDocuments == null))
				return false;

			if ((linkToDocuments == null && other.linkToDocuments != null))
				return false;

			if ((linkToDocuments != null && other.linkToDocuments != null) && string.Compare(linkToDocuments, other.linkToDocuments, StringComparison.Ordinal) != 0)
				return false;

			if (!EqualsImages())
				return false;

			return true;
		}

		/// <summary>
		/// Runs the same check as EqualsImages, but against imagesBackup. Both lists are sorted in
		/// place with ImageMetaDataComparer, so calling this reorders them. Entries must then match
		/// pairwise on Status, and on Url ignoring case, so "IMG.JPG" matches "img.jpg".
		/// </summary>
		public bool EqualsImagesLocal()
		{
			var isSame = true;

			if (images.Count != imagesBackup.Count)
			{
				isSame = false;
			}
			else
			{
				images.Sort(new ImageMetaDataComparer());
				imagesBackup.Sort(new ImageMetaDataComparer());

				for (int i = 0; i < images.Count; i++)
				{
					if (images[i].Status != imagesBackup[i].Status)
					{
						isSame = false;
						break;
					}
				}

				for (int i = 0; i < images.Count; i++)
				{
					if (string.Compare(images[i].Url, imagesBackup[i].Url, true) != 0)
					{
						isSame = false;
					}
				}
			}

			return isSame;
		}

		/// <summary>
		/// The counts must be equal before any sorting happens, so lists of different length return
		/// false without being reordered.
		/// </summary>
		public bool EqualsImages()
		{
			var isSame = true;

			if (images.Count != backup.images.Count)
			{
				isSame = false;
			}
			else
			{
				images.Sort(new ImageMetaDataComparer());
				backup.images.Sort(new ImageMetaDataComparer());

				for (int i = 0; i < images.Count; i++)
				{
					if (images[i].Status != backup.images[i].Status)
					{
						isSame = false;
						break;
					}
				}

				for (int i = 0; i < images.Count; i++)
				{
					if (string.Compare(images[i].Url, backup.images[i].Url, true) != 0)
					{
						isSame = false;
					}
				}
			}

			return isSame;
		}

		WorkrouteInstance backup;

		/// <summary>
		/// Stores the reference itself, so later changes to that object move the baseline.
		/// </summary>
		public void SetBackup(ref WorkrouteInstance backup)
		{
			this.backup = backup;
		}

		/// <summary>
		/// Comment, Other, Specify and Factor are set through their setters, which call Track while
		/// the images and other fields still hold edited values. The remaining fields are written
		/// directly. The new baseline is a fresh Clone of the restored state.
		/// </summary>
		public void ResetChange()
		{
			if (backup == null)
				return;

			Comment = backup.comment;
			Other = backup.other;
			Specify = backup.specify;
			Factor = backup.factor;
			start = backup.start;
			linkToDocuments = backup.linkToDocuments;
			activity = backup.activity != null ? new WorkrouteActivity { Id = backup.activity.Id, Name = backup.activity.Name } : null;
			if (backup.activity != null)
				done = !backup.activity.NotDone;

			images = new ObservableList<ImageMetaData>();

			if (backup.images != null && backup.images.Count > 0)
			{
				for (int i = 0; i < backup.images.Count; i++)
				{
					var img = backup.images[i];

					var imgMeta = new ImageMetaData
					{
						Url = img.Url,
						Accuracy = img.Accuracy,
						Altitude = img.Altitude,
						Latitude = img.Latitude,
						Longitude = img.Longitude,
						Status = img.Status
					};

					images.Add(imgMeta);
				}
			}

			changed = false;
			var newBackup = (WorkrouteInstance)Clone();
			SetBackup(ref newBackup);
		}

		public event OnEditStateChanged EditStateChanged;

		bool changed;

		/// <summary>
		/// Raises EditStateChanged with true when the values differ from the baseline, then stores
		/// the same flag in Changed. It does nothing while suppressTrackEvent is set, as during
		/// Clone.
		/// </summary>
		public virtual void Track(ref bool unchanged)
		{
			if (suppressTrackEvent)
				return;

			var editState = !unchanged;
			EditStateChanged?.Invoke(ref editState);

			Changed = !unchanged;
		}

		bool suppressTrackEvent;
		bool changedImages;

		/// <summary>
		/// Works like Track, but records the result in changedImages, which Changed combines with
		/// changed.
		/// </summary>
		public virtual void TrackImages(ref bool unchanged)
		{
			if (suppressTrackEvent)
				return;

			var editState = !unchanged;
			EditStateChanged?.Invoke(ref editState);

			changedImages = !unchanged;
		}

		/// <summary>
		/// Reads true when either the fields or the images changed. Setting it updates only the
		/// field flag, so setting false still leaves a pending image change visible.
		/// </summary>
		public bool Changed
		{
			get => changed | changedImages;
			set => SetProperty(ref changed, value, suppressEvent: true);
		}

		/// <summary>
		/// Refills images from imagesBackup. Unlike Clone, it adds the existing ImageMetaData
		/// values rather than new ones; BackupImages does the same in the other direction.
		/// </summary>
		public void RestoreImagesBackup()
		{
			images.Clear();

			for (int i = 0; i < imagesBackup.Count; i++)
			{
				images.Add(imagesBackup[i]);
			}
		}

		public void BackupImages()
		{
			imagesBackup.Clear();

			for (int i = 0; i < images.Count; i++)
			{
				imagesBackup.Add(images[i]);
			}
		}
	}
}

/*
 * Provides the shared state and lifecycle for form controls: identity fields, a JSON-mapped
 * settings object, a type string, and an image list with a backup copy. Concrete controls are
 * built from a definition by the copy constructor. Init then reads the settings and InitData
 * applies a saved answer, and Clone reuses the same constructor. For edit tracking, BackupImages
 * snapshots the images, RestoreImagesBackup rolls them back, EqualsImagesLocal checks for local
 * changes, and Track reports the result through EditStateChanged. FormControlDropDownOption holds
 * one dropdown choice keyed by its rank.
 */
using System;
using Newtonsoft.Json;
using MidaTo.Shared;

namespace MidaTo.Shared.Models.Forms.ControlsV2 {
	public class FormControlBase: BindableBase, IEquatable<FormControlBase>, IImageContainer, IRequired {
		int pictureType = Shared.PictureType.FormControl;
		protected bool isParentSubmitted = false;
		protected ObservableList <ImageMetaData> images;
		protected ObservableList <ImageMetaData> imagesBackup; // Denne brukes for å sammenligne lokale ved changed-status
		bool suppressTrackEvent = false;
		bool changed = false;

		protected FormControlType controlType;
		string typeProxy;

		protected FormControlMeta metaData;



        public FormControlBase() {
            this.images = new ObservableList<ImageMetaData>();
			this.imagesBackup = new ObservableList<ImageMetaData>();
        }

		/// <summary>
		/// Copies the definition fields and deep-copies MetaData and images. Description,
		/// isParentSubmitted, Changed and the image backup aren't copied, which is why the subclass
		/// Clone methods set isParentSubmitted themselves.
		/// </summary>
		public FormControlBase(FormControlBase elem) : this() {
			if (elem != null) {
				Id = elem.Id;
				FormControlId = elem.FormControlId;
				// This takes the source's FormControlDataId.
				FormControlDataId = elem.FormControlDataId;
				FormDataId = elem.FormDataId;
				FormId = elem.FormId;
				Label = elem.Label;
				Information = elem.Information;
				InformationImageUrl = elem.InformationImageUrl;
				// Only the Url of the information image is carried over.
				if (elem.InformationImage != null) {
					InformationImage = new ImageMetaData() { Url = elem.InformationImage.Url };
				}
				Ordinal = elem.Ordinal;
				Required = elem.Required;
				TypeProxy = elem.TypeProxy;
				TextBoxValue = elem.TextBoxValue;
                if (elem.metaData != null)
                {
                    MetaData = (FormControlMeta)elem.metaData.Clone();
                }
			}
			if (elem != null && elem.Images != null && elem.images.Count > 0) {
				for (int i = 0; i < elem.images.Count; i++) {
					var oldImage = elem.images[i];
					// Each image becomes a new object with the source's URL, status and location
					// fields, so editing the copy doesn't touch the source's entries.
					var image = new ImageMetaData() {
						Url = oldImage.Url,
						Status = oldImage.Status,
						Latitude = oldImage.Latitude,
						Longitude = oldImage.Longitude,
						Altitude = oldImage.Altitude,
						Accuracy = oldImage.Accuracy
					};
					Images.Add(image);
				}
			}
		}

		public bool IsParentSubmitted{ 
			get{ return isParentSubmitted; } 
			set{ isParentSubmitted = value; } 
		}

		[JsonIgnore]
		public int PictureType { get { return pictureType; } }

		[JsonProperty("Pictures")]
		public ObservableList<ImageMetaData> Images {
			get {
				return images;
			}
			set{
                SetProperty(ref images, value);
			}
		}

		[JsonIgnore]
		public ObservableList<ImageMetaData> ImagesBackup{
			get{ 
				return imagesBackup; 
			}
			set{
                SetProperty(ref imagesBackup, value);
			}
		}

		[JsonIgnore]
		public bool Changed {
			get{
				return changed;
			}
			set {
				SetProperty(ref changed, value);
			}
		}

        [JsonProperty("Settings")]
        public FormControlMeta MetaData
        {
            get { return metaData; }
            set
            {
                metaData = value;
            }
        }

		/// <summary>
		/// Subclasses override this with a fixed type. The base value comes from TypeProxy through
		/// SetType, and Equals compares that field rather than this property.
		/// </summary>
		public virtual FormControlType ControlType{ get{ return controlType; } }
		public int Id { get; set; }
		public int FormId { get; set; }
		public int FormControlDataId { get; set; }
		public string Label { get; set; }
		public string Information { get; set; }
		[JsonProperty("InformationImageUrl")]
		public string InformationImageUrl { get; set; }
		[JsonProperty("InformationImage")]
		public ImageMetaData InformationImage { get; set; }
		public int Ordinal { get; set; }
		public bool Required { get; set; }
		public string Description { get; set; }
		public string TextBoxValue { get; set; }


		[JsonProperty("Type")]
		public string TypeProxy { 
			get{ return typeProxy; }
			// Deserializing "Type" sets the control type right away.
			set {
				typeProxy = value;
				SetType ();
			} 
		}

		public int FormControlId { get; set; }
		public int FormDataId { get; set; }

		private void SetType () {
			if (String.IsNullOrEmpty(typeProxy)) {
				controlType = FormControlType.None;
				return;
			}
			// Matching ignores case, and several strings share one type: "CombiText" becomes
			// "combitext" and maps to Checkbox, while an empty or unknown value gives None.
			var t = typeProxy.ToLower();
			switch (t){
			case "headline":
				controlType = FormControlType.Headline;
				break;
			case "description":
				controlType = FormControlType.Description;
				break;
			case "question":
				controlType = FormControlType.Question;
				break;
			case "questionfullwidth":
				controlType = FormControlType.QuestionFullWidth;
				break;
			case "checkbox":
			case "combitext":
			case "combiinstruction":
				controlType = FormControlType.Checkbox;
				break;
			case "dropdown":
				controlType = FormControlType.Dropdown;
				break;
			case "datetime":
			case "time":
			case "date":
				controlType = FormControlType.Datetime;
				break;
			case "table":
				controlType = FormControlType.Table;
				break;
			case "radio":
				controlType = FormControlType.Radio;
				break;
			case "signature":
				controlType = FormControlType.Signature;
				break;
			case "projectslist":
				controlType = FormControlType.ProjectsList;
				break;
			case "machine":
				controlType = FormControlType.Machine;
				break;
			case "machineslist":
				controlType = FormControlType.MachinesList;
				break;
			case "employeelist":
				controlType = FormControlType.EmployeeList;
				break;
			default:
				controlType = FormControlType.None;
				break;
			}
		}

		public virtual bool Equals(FormControlBase other) {
			if (other == null) return false;
			// Id, type and settings are evaluated here but only combined at the end, after the
			// image checks, which can return early.
			bool baseEquals = Id.Equals(other.Id);

			bool controlTypeEquals = controlType.Equals(other.controlType);

			bool metaEquals = false;

			if ((metaData == null && other.metaData != null) || (metaData != null && other.metaData == null)) {
				metaEquals = false;
			} else if (metaData == null && other.metaData == null) {
				metaEquals = true;
			} else {
                metaEquals = metaData.Equals(other.metaData);
			}

			// Sjekk bilder
			if (images.Count != other.Images.Count) {
				return false;
			}

			// Both lists are sorted in place so images can be compared by position, which also
			// reorders the other control's list. Status and URL (ignoring case) must match at each
			// index.
			images.Sort(new ImageMetaDataComparer());
			other.Images.Sort(new ImageMetaDataComparer());
			for (int i = 0; i < images.Count; i++) {
				if (images[i].Status != other.Images[i].Status) {
					return false;
				}
			}

			for (int i = 0; i < images.Count; i++) {
				if (String.Compare(images[i].Url, other.Images[i].Url, true) != 0) {
					return false;
				}
			}
			return (baseEquals && controlTypeEquals && metaEquals);
		}

		#region Implementation members

		public virtual void Init () {
		}

		public virtual void InitData(FormControlBase data, bool lockForEdit = false) {
			if (data == null) {
				return;
			}
            // The saved record's Id becomes FormControlDataId, and its image list is taken over as
            // is instead of being copied entry by entry.
            FormControlDataId = data.Id;
			FormDataId = data.FormDataId;
			Images = data.Images;
			TextBoxValue = data.TextBoxValue;
        }

		public virtual FormControlBase Clone() {
			return new FormControlBase(this);
		}

		/// <summary>
		/// Compares the current images with the snapshot from BackupImages, first by count, then by
		/// status and case-insensitive URL after sorting both lists in place.
		/// </summary>
		public bool EqualsImagesLocal() {
			bool result = true;
			if (images.Count != imagesBackup.Count) {
				result = false;
			} else {
				images.Sort(new ImageMetaDataComparer());
				imagesBackup.Sort(new ImageMetaDataComparer());		
				for (int i = 0; i < images.Count; i++) {
					if (images[i].Status != imagesBackup[i].Status) {
						result = false;
						break;
					}
				}
				for (int i = 0; i < images.Count; i++) {
					if (String.Compare(images[i].Url, imagesBackup[i].Url, true) != 0) {
						result = false;
					}
				}
			}
			return result;
		}

		public event OnEditStateChanged EditStateChanged;
		/// <summary>
		/// Changed becomes the inverse of the caller's flag. Handlers get a ref to a local copy, so
		/// a handler that changes it doesn't alter the caller's variable.
		/// </summary>
		public virtual void Track(ref bool unchanged) {
			
				Changed = !unchanged;
				OnEditStateChanged handler = EditStateChanged;
				if (handler != null && !suppressTrackEvent) {
					bool localChanged = !unchanged;
				    handler(ref localChanged);
				}
		}

		/// <summary>
		/// Puts back the same image objects the snapshot holds, so edits made to those objects in
		/// place aren't undone.
		/// </summary>
		public virtual void RestoreImagesBackup() {
			images.Clear();
			for (int i = 0; i < imagesBackup.Count; i++) {
				images.Add(imagesBackup[i]);
			}
		}

		/// <summary>
		/// Stores references to the current image objects, not copies.
		/// </summary>
		public virtual void BackupImages() {
			imagesBackup.Clear();
			for (int i = 0; i < images.Count; i++) {
				imagesBackup.Add(images[i]);
			}
		}

		/// <summary>
		/// The base accepts any state; subclasses make the rule stricter.
		/// </summary>
		public virtual bool Valid() {
			return true;
		}

		#endregion
	}

	public class FormControlDropDownOption : INamed {
		
		/// <summary>
		/// Serialized as Rank. CompareTo and Equals use only this value, so two options with the
		/// same rank but different labels count as equal.
		/// </summary>
		[JsonProperty("Rank")]
		public int Id {
			get{
				return id;
			}
			set {
				id = value;
			}
		}

		public bool LogicAttributeIsSelected { get; set; }

		[JsonProperty("Label")]
		public string Name {
			get{
				return name;
			}
			set{
				name = value;
			}
		}

		public long LongId { get; set; }

		public string AlternativeId { get; set;}

		public int CompareTo (INamed other) {
			if (other == null) {
				// A null other sorts before this option.
				return 1;
			}
			return id.CompareTo(other.Id);
		}

		public bool Equals (INamed other) {
			if (other == null) {
				return false;
			}
			return id.Equals(other.Id);
		}

		int id;
		string name;

		public FormControlDropDownOption () {

		}
	}
}

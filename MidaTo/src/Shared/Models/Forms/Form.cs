/*
 * Holds one filled-out form: the definition's controls together with the entered values, the
 * project, sub-project and machine context, images, signature and e-mail options. A form is built
 * from a definition by the constructor, or deserialized from JSON, where ElementsData is indexed
 * by control id. Initialize then fills Elements, either by merging a template with that data or by
 * converting the legacy FormData lists. Tracked setters compare the form with a snapshot given to
 * SetBackup, which is usually a Clone. Track then sets Changed and raises EditStateChanged unless
 * events are suppressed. Until SetBackup is called, every tracked setter marks the form changed,
 * because Equals on a null backup returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Forms.Controls;
using MidaTo.Shared.Models.Forms.ControlsV2;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Forms
{
	/// <summary>
	/// Bindable form model that serves both as the JSON transfer shape and as the editable view
	/// state; identity for INamed equality and ordering is the numeric Id alone.
	/// </summary>
	public class Form: BindableBase, INamed, IEquatable<INamed>, IComparable<INamed>, IEquatable<Form>, System.ICloneable, IImageContainer
	{
		#region Private properties
		private string alternativeId;
		private int id;
		private bool logicAttributeIsSelected;
		private string name;
		private ProjectBase project;
		private SubProject subProject;
		private Machine machine;
		private int moduleInstanceId;
		/// <summary>
		/// Null when the form has no sub-instance; Clone copies it as is, including the null.
		/// </summary>
		private int? moduleSubInstanceId;
		private string subject;
		private bool temporarilySaved;
		private string gpsUserId;
		private DateTime? gpsFrom;
		private DateTime? gpsTo;
		private Signature signature;
		private ObservableList<ImageMetaData> images;
		/// <summary>
		/// Second image list that holds the snapshot taken by BackupImages; EqualsImagesLocal and
		/// RestoreImagesBackup read it.
		/// </summary>
		private ObservableList<ImageMetaData> imagesBackup;
		/// <summary>
		/// Null means the copy flag has not been decided yet; the ResponsibleUser getters fill it
		/// lazily from the matching Ref default.
		/// </summary>
		private bool? copyToProjectManager;
		private bool? copyToEmployer;
		private bool followUpLater;
		/// <summary>
		/// Snapshot that Equals() compares against; it stays null until SetBackup is called.
		/// </summary>
		private Form backup;
		/// <summary>
		/// Starts true in the constructor, so EditStateChanged is silent until SuppresTrackEvent is
		/// set to false.
		/// </summary>
		private bool suppressTrackEvent;
		private bool changed;
		private bool disableChangeProject;
        private bool disableChangeSubProject;
        private DefinitionBase currentItem;
        private List<DefinitionBase> controls;
        private bool emailToManagerRef;
        private bool emailToEmployer;
        /// <summary>
        /// Entered data keyed by FormControlId, rebuilt whenever ElementsData is assigned a
        /// non-null list; Initialize looks up template controls here.
        /// </summary>
        private Dictionary<int, FormControlBase> elementsDataDictionary = new Dictionary<int, FormControlBase>();
        private List<FormControlBase> elementsData;
        private FormDefinition formTemplate;
        private string mainSerialNumberFormatted;
		private int serialNumber;
		#endregion

		#region Public properties
		[JsonProperty("FormId")]
		public int Id
		{ 
			get { return id; }
			set { SetProperty(ref id,  value); }
		}

        [JsonIgnore]
        public bool LogicAttributeIsSelected
        {
            get { return logicAttributeIsSelected; }
            set { SetProperty(ref logicAttributeIsSelected,value); }
        }

		[JsonProperty("DefFormName")]
		public string Name
		{
			get { return name; }
			set { SetProperty(ref name, value); }
		}

        [JsonIgnore]
		public string AlternativeId
		{
			get { return alternativeId; }
			set { SetProperty(ref alternativeId, value); }
		}

        [JsonIgnore]
		public ProjectBase Project
		{
			get { return project;}
			set
			{
				// The new value is stored before the comparison so that Equals() sees it; Track
				// then updates Changed and may raise EditStateChanged.
				SetProperty(ref project, value);
				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

        [JsonIgnore]
        public SubProject SubProject
		{
			get { return subProject; }
            set
			{
				SetProperty(ref subProject, value);
				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

        [JsonIgnore]
        public bool ShowSubProject { get; internal set; }

        [JsonIgnore]
        public bool MandatorySubProjectSelection { get; internal set; }

        [JsonIgnore]
        public Machine Machine
        {
            get => machine;
            set
            {
                SetProperty(ref machine, value);
                // Without a machine there are no responsible users to copy, so both flags are
                // forced off through their public setters, and each of those setters tracks on its
                // own before the final Track below.
                if (machine == null)
                {
                    CopyToProjectManager = CopyToEmployer = false;
                }
                bool unchanged = Equals();
                Track(ref unchanged);
            }
        }

        [JsonIgnore]
        public UserPermission ResponsibleUser1
        {
            get
            {
                // This getter has side effects. With no machine or no responsible users it clears
                // both backing flags. Otherwise it defaults the manager flag once from
                // CopyToProjectManagerRef. Equals compares these fields, so reading this property
                // can change the next comparison with the backup.
                if (Machine==null || this.Machine.ResponsibleUsers==null || Machine.ResponsibleUsers.Any()==false)
                {
                    copyToProjectManager = copyToEmployer = false;
                    return null;
                }
                else
                {
                    if(!copyToProjectManager.HasValue)
                    {
                        copyToProjectManager = CopyToProjectManagerRef;
                    }
                    return Machine.ResponsibleUsers[0];
                }
            }
        }

        [JsonIgnore]
        public UserPermission ResponsibleUser2
        {
            get
            {
                // Fewer than two users means there is no second recipient, so the employer flag is
                // cleared. With exactly one user, the manager flag keeps or takes its default.
                // With none, it is cleared. Example: 2 users, both flags null → each flag takes
                // its Ref default and the second user is returned.
                if (Machine == null || Machine.ResponsibleUsers == null || Machine.ResponsibleUsers.Count < 2)
                {
                    copyToEmployer = false;
                    if (Machine != null && Machine.ResponsibleUsers != null && Machine.ResponsibleUsers.Count==1)
                    {
                        if (!copyToProjectManager.HasValue)
                        {
                            copyToProjectManager = CopyToProjectManagerRef;
                        }
                    }
                    else
                    {
                        copyToProjectManager = false;
                    }
                    
                    
                    return null;
                }
                else
                {
                    if (!copyToProjectManager.HasValue)
                    {
                        copyToProjectManager = CopyToProjectManagerRef;
                    }
                    if (!copyToEmployer.HasValue)
                    {
                        copyToEmployer = CopyToEmployerRef;
                    }
                    return Machine.ResponsibleUsers[1];
                }
            }
        }

        public int ModuleInstanceId
		{
			get { return moduleInstanceId; }
			set { SetProperty(ref moduleInstanceId, value); }
		}

		public int? ModuleSubInstanceId
		{
			get { return moduleSubInstanceId; }
			set { SetProperty(ref moduleSubInstanceId, value); }
		}

		public FormsMode ModuleId { get; set; }

		public int DefFormId { get; set; }

		public int FormDefinitionCategoryId { get; set; }

		public DateTime FilledOutDate { get; set; }

		public string FilledOutBy { get; set; }

        public bool FollowUpLater
		{
			get { return followUpLater; }
			set
			{
				SetProperty(ref followUpLater, value);
				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

		public string Subject
		{
			get { return subject; }
			set
			{
				SetProperty(ref subject, value);
				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

		public bool TemporarilySaved
		{
			get { return temporarilySaved; }
			set { SetProperty(ref temporarilySaved, value); }
		}

		public bool ShowSubjectField { get; set; }

		public string Description { get; set; }

		public bool AllowGPStracking { get; set; }

		public string GpsUserId
		{
			get { return gpsUserId; }
			set { SetProperty(ref gpsUserId, value); }
		}

		public DateTime? GpsFrom
		{
			get { return gpsFrom; }
			set
			{
				SetProperty(ref gpsFrom, value);
				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

		public DateTime? GpsTo
		{
			get { return gpsTo; }
			set
			{
				SetProperty(ref gpsTo, value);
				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

        [JsonIgnore]
        public bool IsSigned { get; set; }
        
        public string SignatureName { get; set; }

        public string SignatureEmail { get; set; }

        [JsonIgnore]
		public Signature Signature
		{
			get { return signature; }
			set
			{
				SetProperty(ref signature, value);
				bool signIsReadyToSave = signature != null && signature.IsFilled;
				if (signature != null)
				{
					signature.IsReady = signIsReadyToSave;
				}
				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

        [JsonIgnore]
		public ObservableList<ImageMetaData> Images
		{
			get { return images; }
			set { SetProperty(ref images, value); }
		}

        [JsonIgnore]
        public ObservableList<ImageMetaData> ImagesBackup
		{
			get { return imagesBackup; }
			set { SetProperty(ref imagesBackup, value); }
		}

        [JsonIgnore]
        public int PictureType => 5;

        /// <summary>
        /// Default taken from the definition's ToBeEmailedPerson1 and serialized as
        /// SendEmailToProjectManager; it is a plain field with no change notification or tracking.
        /// </summary>
        [JsonProperty("SendEmailToProjectManager")]
        public bool CopyToProjectManagerRef
        {
            get { return emailToManagerRef;}
            set { emailToManagerRef = value; }
        }

        public bool CopyToProjectManager
		{
            // Null counts as false here; the setter always stores a concrete value, so after any
            // assignment the flag is no longer undecided.
            get { return copyToProjectManager == true; }
			set
			{
				SetProperty(ref copyToProjectManager, value);
				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

        /// <summary>
        /// Default taken from the definition's ToBeEmailedPerson2; the ResponsibleUser2 getter
        /// copies it into copyToEmployer when that flag is still undecided.
        /// </summary>
        [JsonProperty("SendEmailToEmployer")]
        public bool CopyToEmployerRef
        {
            get { return emailToEmployer;}
            set { emailToEmployer = value;}
        }

        public bool CopyToEmployer
		{
			get { return copyToEmployer == true; }
			set
			{
				SetProperty(ref copyToEmployer, value);
				bool unchanged = Equals();
				Track(ref unchanged);
			}
		}

        [JsonIgnore]
        public bool SuppresTrackEvent
        {
            get => this.suppressTrackEvent;
            set => this.suppressTrackEvent = value;
        }

        [JsonIgnore]
        public bool IsSubmitted
        {
            // A form counts as submitted only when it has a server id and is not a temporary save.
            // Example: id 42 and not temporary → true; id 0 → false, whatever the save state.
            get
            {
                bool result = true;
                if (id == 0)
                {
                    result = false;
                }
                if (temporarilySaved)
                {
                    result = false;
                }
                return result;
            }
        }
        [JsonIgnore]
		public bool Changed
		{
			get { return changed; }
			set { SetProperty(ref changed, value); }
		}

        [JsonIgnore]
        public bool DisableChangeProject
        {
            get { return disableChangeProject; }
            set { SetProperty(ref disableChangeProject, value); }
        }

        [JsonIgnore]
        public bool DisableChangeSubProject
        {
            get { return disableChangeSubProject; }
            set { SetProperty(ref disableChangeSubProject, value); }
        }
        [JsonIgnore]
        public bool Offline { get; set; }
        public List<SDTitle> FormData1 { get; set; }
		public List<SDSingleLineText> FormData2 { get; set; }
		public List<SDCheckbox> FormData3 { get; set; }
		public List<SDDropdown> FormData4 { get; set; }
		public List<SDTable> FormData5 { get; set; }
		public List<SDCheckboxWithTextInput> FormData6 { get; set; }
		public List<SDCheckboxWithExtraDescription> FormData7 { get; set; }
		public List<SDMultilineTextInput> FormData8 { get; set; }
		public List<SDMachine> FormData9 { get; set; }
        [JsonIgnore]
        public List<SDSignature> FormData10 { get; set; }
		[JsonIgnore]
		public List<DefinitionBase> Controls
		{
			get
			{
				// Built once by reflection from every property whose name starts with FormData.
				// Each list is cast to IEnumerable<DefinitionBase> and null lists are skipped. The
				// result is sorted by Ordinal and cached, so assigning FormData lists after the
				// first read does not change it.
				if (controls == null)
				{
					List<DefinitionBase> orderedControls = new List<DefinitionBase>();

					foreach (var list in typeof(Form).GetProperties().Where(x => x.Name.StartsWith("FormData")).ToArray().Select(x =>(IEnumerable<DefinitionBase>)x.GetValue(this)).ToList())
					{
						if (list!=null)
                        {
							orderedControls.AddRange(list);
						}
						
					}
					controls = orderedControls.OrderBy(x => x.Ordinal).ToList();
				}

				return controls;
			}
		}
        
        [JsonIgnore]
        public List<FormControlBase> Elements { get; private set; }

        [JsonProperty("Elements")]
        public List<FormControlBase> ElementsData
        { 
			get { return this.elementsData; }
			set
            {
                // A null list leaves the previous dictionary in place; a non-null list replaces
                // it, and the first entry wins when two entries share a FormControlId.
                this.elementsData = value;
                if (this.elementsData == null)
                {
                    return;
                }
                this.elementsDataDictionary = new Dictionary<int, FormControlBase>();
                foreach (var e in this.elementsData)
                {
                    if(!this.elementsDataDictionary.ContainsKey(e.FormControlId))
                    {
                        this.elementsDataDictionary.Add(e.FormControlId, e);
                    }
                }
            }
		}
        /// <summary>
        /// Exposes the same dictionary instance that the ElementsData setter builds; it is
        /// replaced, not updated, on each non-null assignment.
        /// </summary>
        public Dictionary<int, FormControlBase> ElementsDataDictionary => this.elementsDataDictionary;


        public FormDefinition FormTemplate
        {
            get => this.formTemplate;
            set => this.formTemplate = value;
        }

        public bool SendEmail
        {
            get
            {
                // A temporary save never sends mail; otherwise either copy flag or at least one
                // extra address is enough.
                if (TemporarilySaved)
                {
                    return false;
                }
                if (CopyToProjectManager || CopyToEmployer)
                {
                    return true;
                }
                if(Emails!=null && Emails.Count>0)
                {
                    return true;
                }
                return false;
            }
        }
        public List<string> Emails { get; set; }
        public int MainSerialNumber
        {
            get;
            set;
        }
        public string ModuleInstanceNumber { get; set;}
        public string ModuleSubInstanceNumber { get; set;}

        [JsonProperty("FormattedMainSerialNumber")]
        public string MainSerialNumberFormatted
        {
            get
            { 
                return this.mainSerialNumberFormatted;
            }
            set
            {
                SetProperty(ref this.mainSerialNumberFormatted, value);
            }
        }

        public int SerialNumber
		{
			get
			{
				return this.serialNumber;
			}
			set {
				SetProperty(ref this.serialNumber, value);
			}
        }
        public string SerialNumberDisplay
        {
            get
            {
               // Example: formatted "A-7" with serial 3 → "A-7 / 3"; formatted "A-7" with serial 0
               // → "A-7"; no formatted value with serial 3 → "3"; neither → "N/A".
               string displayNumber = "N/A";
                
                if (!string.IsNullOrEmpty(mainSerialNumberFormatted))
                {
                    if (this.SerialNumber > 0)
                    {
                        displayNumber = String.Format("{0} / {1}", mainSerialNumberFormatted, serialNumber);
                    }
                    else
                    {
                        displayNumber = mainSerialNumberFormatted;
                    }
                }
                else if (this.SerialNumber > 0)
                { 
                    displayNumber = serialNumber.ToString();
                }
                return displayNumber;
            }
        }
        
        public string InstanceNumberDisplay
        {
            get
            {
                // The sub-instance number is shown only next to a main instance number; a sub
                // number alone still gives "N/A".
                string displayNumber = "N/A";
                if (!string.IsNullOrEmpty(ModuleInstanceNumber))
                {
                    if (!string.IsNullOrEmpty(ModuleSubInstanceNumber))
                    {
                        displayNumber = String.Format("{0} / {1}", ModuleInstanceNumber, ModuleSubInstanceNumber);
                    }
                    else
                    {
                        displayNumber = ModuleInstanceNumber;
                    }
                }
                return displayNumber;
            }
        }
        [JsonProperty("ModuleInstanceName")]
        public string InstanceName
        {
            get { return this.instanceName; }
            set { SetProperty(ref this.instanceName, value); }
        }
        [JsonProperty("ModuleSubInstanceName")]
        public string SubInstanceName
        {
            get { return this.subInstanceName; }
            set { SetProperty(ref this.subInstanceName, value); }
        }

        public long LongId { get; set; }
        #endregion
        /// <summary>
        /// Placeholder names that stay in place until the JSON fields ModuleInstanceName or
        /// ModuleSubInstanceName, or a setter, replace them.
        /// </summary>
        private string instanceName = "project_temp";
        private string subInstanceName = "subproject_temp";
        public Form()
		{
			// Every form starts with events suppressed and with non-null image lists, signature
			// and Elements, so later code can add to them without null checks.
			this.suppressTrackEvent = true;
			this.images = new ObservableList<ImageMetaData>();
			this.imagesBackup = new ObservableList<ImageMetaData>();
			this.signature = new Signature();
            this.Elements = new List<FormControlBase>();
		}

        public Form(FormDefinition def) : this()
        {
            // A null definition yields an empty form with only the constructor defaults.
            if (def == null)
            {
                return;
            }
            // This goes through SetProperty, so it raises PropertyChanged, but it does not track.
            this.Name = def.Name;

            this.DefFormId = def.Id;
            this.FormDefinitionCategoryId = def.FormDefinitionCategoryId;
            // A missing GPS setting on the definition counts as not allowed.
            this.AllowGPStracking = def.AllowGPStracking.HasValue ? def.AllowGPStracking.Value : false;
            this.ShowSubjectField = def.ShowSubjectField;
            this.Description = def.Description;
            this.CopyToProjectManagerRef = def.ToBeEmailedPerson1;
            this.CopyToEmployerRef = def.ToBeEmailedPerson2;

            // The title list is assigned as the definition's own list, while every list below is
            // rebuilt from per-item Clone calls.
            this.FormData1 = def.Definition1;

            this.FormData2 = new List<SDSingleLineText>();
            if (def.Definition2 != null && def.Definition2.Any())
            {
                for (int i = 0; i < def.Definition2.Count; i++)
                {
                    this.FormData2.Add(def.Definition2[i].Clone());
                }
            }

            this.FormData3 = new List<SDCheckbox>();
            if (def.Definition3 != null && def.Definition3.Any())
            {
                for (int i = 0; i < def.Definition3.Count; i++)
                {
                    this.FormData3.Add(def.Definition3[i].Clone());
                }
            }

            this.FormData4 = new List<SDDropdown>();
            if (def.Definition4 != null && def.Definition4.Any())
            {
                for (int i = 0; i < def.Definition4.Count; i++)
                {
                    this.FormData4.Add(def.Definition4[i].Clone());
                }
            }

            this.FormData5 = new List<SDTable>();
            if (def.Definition5 != null && def.Definition5.Any())
            {
                for (int i = 0; i < def.Definition5.Count; i++)
                {
                    // Tables are copied with CloneFromDefinition and need BuildTable before they
                    // are added to the form.
                    var table = def.Definition5[i].CloneFromDefinition();
                    table.BuildTable();
                    this.FormData5.Add(table);
                }
            }

            this.FormData6 = new List<SDCheckboxWithTextInput>();
            if (def.Definition6 != null && def.Definition6.Any())
            {
                for (int i = 0; i < def.Definition6.Count; i++)
                {
                    this.FormData6.Add(def.Definition6[i].Clone());
                }
            }

            this.FormData7 = new List<SDCheckboxWithExtraDescription>();
            if (def.Definition7 != null && def.Definition7.Any())
            {
                for (int i = 0; i < def.Definition7.Count; i++)
                {
                    this.FormData7.Add(def.Definition7[i].Clone());
                }
            }

            this.FormData8 = new List<SDMultilineTextInput>();
            if (def.Definition8 != null && def.Definition8.Any())
            {
                for (int i = 0; i < def.Definition8.Count; i++)
                {
                    this.FormData8.Add(def.Definition8[i].Clone());
                }
            }

            this.FormData9 = new List<SDMachine>();
            if (def.Definition9 != null && def.Definition9.Any())
            {
                for (int i = 0; i < def.Definition9.Count; i++)
                {
                    this.FormData9.Add(def.Definition9[i].Clone());
                }
            }

            this.FormData10 = new List<SDSignature>();
            if (def.Definition10 != null && def.Definition10.Any())
            {
                for (int i = 0; i < def.Definition10.Count; i++)
                {
                    this.FormData10.Add(def.Definition10[i].Clone());
                }
            }

            if (def.Elements != null && def.Elements.Count > 0)
            {
                for (int i = 0; i < def.Elements.Count; i++)
                {
                    // An element is skipped only when it has ordinal 998 and is also a Headline;
                    // Initialize applies the same rule. Kept elements are added as the
                    // definition's own instances, not as clones.
                    if (def.Elements[i].Ordinal != 998 || def.Elements[i].ControlType != FormControlType.Headline)
                    {
                        this.Elements.Add(def.Elements[i]);
                    }
                }
            }

            // The address list is shared with the definition rather than copied.
            this.Emails = def.Emails;
        }

        public void Initialize()
        {
            // The template path runs only when a template with elements is present and its version
            // is not FormVersion.Two; every other case falls through to the legacy conversion
            // below.
            if (this.FormTemplate != null && this.FormTemplate.Version != FormVersion.Two && this.FormTemplate.Elements != null)
            {
                Emails = FormTemplate.Emails;
                this.Description = this.FormTemplate.Description;
                // The template is initialized before its controls are read, and Elements is
                // replaced, not appended to.
                this.FormTemplate.Initialize();
                this.Elements = new List<FormControlBase>();
                foreach (FormControlBase control in this.FormTemplate.Elements)
                {
                    if (control.Ordinal == 998 && control.ControlType == FormControlType.Headline)
                    {
                        continue;
                    }

                    // Template controls are matched to entered data by control.Id against keys
                    // built from FormControlId; controls with no data are still added, only
                    // without InitData.
                    if (this.elementsDataDictionary.ContainsKey(control.Id))
                    {
                        FormControlBase elementData = this.elementsDataDictionary[control.Id];
                        if (elementData != null)
                        {
                            // InitData receives the submitted state so that the control can treat
                            // its data accordingly.
                            control.InitData(elementData, this.IsSubmitted);
                        }
                       
                    }

                    control.IsParentSubmitted = this.IsSubmitted;
                    
                    // Falls back to the information image's own Url when no explicit URL is set.
                    if (string.IsNullOrEmpty(control.InformationImageUrl) && control.InformationImage != null)
                    {
                        control.InformationImageUrl = control.InformationImage.Url;
                    }
                    this.Elements.Add(control);
                }
            }
            else
            {
                //Convert old type controls
                FormControlAdapter formControlAdapter = new FormControlAdapter();
                FormDataAdapter formDataAdapter = new FormDataAdapter();

                // The field is assigned directly, so the setter is bypassed and
                // ElementsDataDictionary keeps its earlier contents. Converted controls are
                // appended to the current Elements list.
                this.elementsData = new List<FormControlBase>();

                // Reading Controls fills the cached field, which the loop body then indexes
                // directly; Controls must be read first for the field to be non-null.
                for (int i = 0; i < this.Controls.Count; i++)
                {
                    // Legacy entries with ordinal 998 and Type 1 are skipped here, in line with
                    // the Headline skip in the template path.
                    if (this.controls[i].Ordinal == 998 && this.controls[i].Type == 1)
                    {
                        continue;
                    }

                    // Each legacy definition is converted twice: once into a control and once into
                    // its data. Init runs before InitData so that the control is set up before the
                    // data is applied.
                    FormControlBase elementControl = formControlAdapter.Transform(this.controls[i]);
                    FormControlBase elementData = formDataAdapter.Transform(this.controls[i]);

                    elementControl.Init();
                    elementControl.InitData(elementData, false);
                    elementControl.IsParentSubmitted = this.IsSubmitted;
                    
                    Elements.Add(elementControl);
                }
            }
        }

        public void RaisePropertyChanged(string propertyName)
        {
            // Public wrapper that lets code outside the class raise PropertyChanged for any
            // property name.
            base.OnPropertyChanged(propertyName);
        }
        #region IComparable

        public int CompareTo(INamed other)
		{
			// Orders forms by id only; a null other throws.
			return id.CompareTo(other.Id);
		}
		#endregion

		#region IEditTrackState
		public event OnEditStateChanged EditStateChanged;

		public void Track(ref bool unchanged)
		{
			// Changed is updated even while events are suppressed. Only the notification is held
			// back.
			this.Changed = !unchanged;
			// Reading the delegate into a local first means a subscriber removed during this call
			// cannot make the null check and the invoke disagree.
			OnEditStateChanged handler = this.EditStateChanged;
			if (handler != null && !this.suppressTrackEvent)
			{
				bool edited = !unchanged;
				// The handler gets the edited flag by ref and may change it; any change is not
				// read back here.
				handler(ref edited);
			}
		}

		public void ClearEvents()
		{
			// Drops every subscriber at once, typically before the form is discarded or reused.
			if (this.EditStateChanged != null)
			{
				this.EditStateChanged = null;
			}
		}

		public bool Equals(INamed other)
		{
			// INamed equality looks at the id alone; name and content are ignored.
			if(this.id != other.Id)
			{
				return false;
			}

			return true;
		}

		public bool Equals()
        {
            // Compares against the stored snapshot; with no snapshot, the form always counts as
            // changed.
            return Equals(backup);
        }
        #endregion

        /// <summary>
        /// Compares only what editing can change. Project, sub-project and machine are compared by
        /// Id. The copy flags are compared as nullable values, so null and false differ. Images and
        /// signature are compared by content, and Elements by count and then item by item.
        /// </summary>
        public bool Equals(Form other)
        {
            if (other == null)
                return false;
            if (!id.Equals(other.id))
                return false;
            if ((name == null) && (other.name != null))
                return false;
            if ((name != null) && (other.name == null))
                return false;
            if ((name != null) && (other.name != null))
            {
                if (!name.Equals(other.name))
                    return false;
            }
            if (!DefFormId.Equals(other.DefFormId))
                return false;
            if ((project == null) && (other.project != null))
                return false;
            if ((project != null) && (other.project == null))
                return false;
            if ((project != null) && (other.project != null))
            {
                if (!project.Id.Equals(other.project.Id))
                    return false;
            }
            if ((subProject == null) && (other.subProject != null))
                return false;
            if ((subProject != null) && (other.subProject == null))
                return false;
            if ((subProject != null) && (other.subProject != null))
            {
                if (!subProject.Id.Equals(other.subProject.Id))
                    return false;
            }
            if ((machine == null) && (other.machine != null))
                return false;
            if ((machine != null) && (other.machine == null))
                return false;
            if ((machine != null) && (other.machine != null))
            {
                if (!machine.Id.Equals(other.machine.Id))
                    return false;
            }
            // These checks run only when this side has a value, so a null subject or GPS time here
            // matches any value on the other form.
            if ((subject != null) && (other.subject == null))
                return false;
            if ((subject != null) && (other.subject != null))
            {
                if (!subject.Equals(other.subject))
                    return false;
            }
            if (gpsFrom.HasValue && !other.gpsFrom.HasValue)
                return false;
            if (gpsFrom.HasValue && other.gpsFrom.HasValue)
            {
                if (!gpsFrom.Equals(other.gpsFrom))
                    return false;
            }
            if (gpsTo.HasValue && !other.gpsTo.HasValue)
                return false;
            if (gpsTo.HasValue && other.gpsTo.HasValue)
            {
                if (!gpsTo.Equals(other.gpsTo))
                    return false;
            }
            if (!copyToEmployer.Equals(other.copyToEmployer))
                return false;
            if (!copyToProjectManager.Equals(other.copyToProjectManager))
                return false;
            if (!followUpLater.Equals(other.followUpLater))
                return false;
            // EqualsImages sorts both image lists in place before comparing them.
            if (EqualsImages(other) == false)
                return false;
            // Signatures match when both are null, or when Email, Name and Url are all equal;
            // IsFilled and IsReady are not compared.
            if ((signature == null) && (other.signature != null) ||
                (signature != null) && (other.signature == null) ||
                (signature != null) && (other.signature != null) &&
                ((signature.Email != other.signature.Email) ||
                    (signature.Name != other.signature.Name) ||
                    (signature.Url != other.signature.Url)))
                return false;

            if (Elements == null && other.Elements != null)
                return false;
            if (Elements != null && other.Elements == null)
                return false;
            if( Elements != null && other.Elements != null)
            {
                if (! Elements.Count.Equals(other.Elements.Count))
                    return false;
            }
            // Positions are compared pairwise, so the same elements in a different order count as
            // a change.
            int i = 0;
            for (i = 0; i < Elements.Count; i++)
            {
                if (!Elements[i].Equals(other.Elements[i]))
                    return false;
            }

            return true;
        }

        public bool EqualsImages()
        {
            // Runs the image part of Equals against the snapshot; it needs SetBackup to have been
            // called.
            return EqualsImages(this.backup);
        }

        private bool EqualsImages(Form other)
        {
            bool equal = true;
            // Both lists are sorted in place before comparing, which reorders the live images and
            // the other form's images as a side effect. Status and URL must match at every position,
            // and URLs compare case-insensitively.
            if (this.images.Count != other.images.Count)
                equal = false;
            else
            {
                this.images.Sort(new ImageMetaDataComparer());
                other.images.Sort(new ImageMetaDataComparer());

                for (int i = 0; i < this.images.Count; i++)
                {
                    if (this.images[i].Status != other.images[i].Status)
                    {
                        equal = false;
                        break;
                    }
                }

                for (int i = 0; i < this.images.Count; i++)
                {
                    if (string.Compare(images[i].Url, other.images[i].Url, true) != 0)
                        equal = false;
                }
            }
            return equal;
        }

        /// <summary>
        /// Compares the live images with imagesBackup, the snapshot taken by BackupImages, rather
        /// than with the backup form. Both lists are sorted in place, then Status must match at
        /// every position and URLs must match ignoring case.
        /// </summary>
        public bool EqualsImagesLocal()
        {
            bool equal = true;
            if (this.images.Count != this.imagesBackup.Count)
                equal = false;
            else
            {
                this.images.Sort(new ImageMetaDataComparer());
                this.imagesBackup.Sort(new ImageMetaDataComparer());

                for (int i = 0; i < this.images.Count; i++)
                {
                    if (this.images[i].Status != this.imagesBackup[i].Status)
                    {
                        equal = false;
                        break;
                    }
                }

                for (int i = 0; i < this.images.Count; i++)
                {
                    if (string.Compare(images[i].Url, this.imagesBackup[i].Url, true) != 0)
                        equal = false;
                }
            }
            return equal;
        }

        public void RestoreImagesBackup()
        {
            // The same list instance is cleared and refilled rather than replaced, so anything
            // bound to Images keeps its reference; the restored items are the snapshot's own
            // objects.
            this.images.Clear();
            for (int i = 0; i < this.imagesBackup.Count; i++)
            {
                this.images.Add(this.imagesBackup[i]);
            }
        }

        public void BackupImages()
        {
            // The snapshot holds references to the current image objects, not copies of them.
            this.imagesBackup.Clear();
            for (int i = 0; i < this.images.Count; i++)
            {
                this.imagesBackup.Add(this.images[i]);
            }

            // Each element that holds its own images also takes its own snapshot, so one call
            // covers the whole form.
            foreach (IImageContainer ic in this.Elements.OfType<IImageContainer>())
            {
                ic.BackupImages();
            }
        }

        public void SetBackup(ref Form backup)
        {
            // Only the reference is stored; later edits to that form change what Equals() compares
            // against.
            this.backup = backup;
        }

		/// <summary>
		/// Builds a detached copy, mainly for use as a backup. The clone has no backup of its own,
		/// so its tracked setters below set clone.Changed, while its events stay quiet because the
		/// constructor suppresses them. Backing fields are assigned directly where tracking is not
		/// wanted.
		/// </summary>
		public object Clone()
		{
			Form clone = new Form();
			clone.DefFormId = this.DefFormId;
			clone.AllowGPStracking = this.AllowGPStracking;
			clone.ShowSubjectField = this.ShowSubjectField;
			clone.ShowSubProject = this.ShowSubProject;
            clone.MandatorySubProjectSelection = this.MandatorySubProjectSelection;
			clone.disableChangeProject = this.disableChangeProject;
			clone.disableChangeSubProject = this.disableChangeSubProject;

			clone.ModuleId = this.ModuleId;
			clone.moduleInstanceId = this.moduleInstanceId;
			clone.moduleSubInstanceId = this.moduleSubInstanceId;
			clone.Description = this.Description;

			clone.FilledOutDate = this.FilledOutDate;
			clone.TemporarilySaved = this.TemporarilySaved;

			// Undecided flags stay null here; the nullable fields are copied exactly again further
			// down.
			if (this.copyToEmployer.HasValue)
			{
				clone.CopyToEmployer = this.copyToEmployer.Value;
			}
			if (this.copyToProjectManager.HasValue)
			{
                clone.CopyToProjectManager = this.copyToProjectManager.Value;
			}

            clone.CopyToEmployerRef = this.CopyToEmployerRef;
            clone.CopyToProjectManagerRef = CopyToProjectManagerRef;

			clone.suppressTrackEvent = true;
			clone.id = this.id;
			clone.name = this.name;
            clone.InstanceName = this.InstanceName;
            clone.SubInstanceName = this.SubInstanceName;

			clone.MainSerialNumberFormatted = this.MainSerialNumberFormatted;
			clone.SerialNumber = this.SerialNumber;

			ProjectBase projectParameter;
			var hasData = false;
			if (this.project != null)
			{
				// The copy keeps the concrete type. A Project gives a new Project, and any other
				// type gives an Order, which also sets hasData.
				if (this.project is Shared.Models.Projects.Project)
				{
					projectParameter = new Shared.Models.Projects.Project();
				}
				else
				{
					projectParameter = new Shared.Models.Orders.Order();
					hasData = true;
				}
				projectParameter.Id = this.project.Id;
				projectParameter.Name = this.project.Name;
				projectParameter.AlternativeId = this.project.AlternativeId;
			}
			else
			{
				projectParameter = null;
			}
			clone.project = projectParameter;

			// When the source project is an Order, the sub-project is not copied and the clone's
			// sub-project stays null.
			if (!hasData)
			{
				clone.subProject = this.SubProject != null
					? new SubProject()
					{
						Id = this.SubProject.Id,
						Name = this.SubProject.Name,
						AlternativeId = this.subProject.AlternativeId
					}
					: null;
			}

            // The machine itself is a new object, but ResponsibleUsers is the same list instance
            // as in the source.
            clone.machine = this.Machine != null ?
				new Machine()
				{
					Id = this.Machine.Id,
					Name = this.Machine.Name,
					AlternativeId = this.Machine.AlternativeId,
					ResponsibleUsers = this.Machine.ResponsibleUsers,
				} : null;

			clone.subject = this.subject;
			clone.gpsFrom = this.gpsFrom;
			clone.gpsTo = this.gpsTo;
			clone.copyToEmployer = this.copyToEmployer;
			clone.copyToProjectManager = this.copyToProjectManager;
			clone.followUpLater = this.followUpLater;

			// The clone always gets a non-null signature; a missing source signature becomes one
			// with empty strings.
			string signatureUrl = string.Empty, signatureName = string.Empty, signatureEmail = string.Empty;
			if (this.signature != null)
			{
				signatureName = this.signature.Name;
				signatureEmail = this.signature.Email;
				signatureUrl = this.signature.Url;
			}
			clone.Signature = new Signature()
			{
				Url = signatureUrl,
				Name = signatureName,
				Email = signatureEmail
			};

			clone.images = new ObservableList<ImageMetaData>();
			if (this.images != null && this.images.Count > 0)
			{
				for (int i = 0; i < this.images.Count; i++)
				{
					ImageMetaData image = this.images[i];
					// Each image is copied field by field, so sorting or editing the clone's
					// images leaves the source untouched.
					var imageData = new ImageMetaData()
					{
						Url = image.Url,
						Status = image.Status,
						Latitude = image.Latitude,
						Longitude = image.Longitude,
						Altitude = image.Altitude,
						Accuracy = image.Accuracy
					};
					clone.images.Add(imageData);
				}
			}

            clone.Emails = new List<string>();
            if (this.Emails != null && this.Emails.Count>0)
            {
                for (int i = 0; i < this.Emails.Count; i++)
                {
                    clone.Emails.Add(this.Emails[i]);
                }
            }

            // Elements are cloned one by one, so changes to the clone's controls do not reach the
            // source.
            clone.Elements = new List<FormControlBase>();
            if (this.Elements != null && this.Elements.Count > 0)
            {
                for (int i = 0; i < this.Elements.Count; i++)
                {
                    clone.Elements.Add(this.Elements[i].Clone());
                }
            }

            // The setter builds ElementsDataDictionary from this empty list, so the items added
            // below are in ElementsData but not in the clone's dictionary.
            clone.ElementsData = new List<FormControlBase>();
            if (this.ElementsData != null && this.ElementsData.Count > 0)
            {
                for (int i = 0; i < this.ElementsData.Count; i++)
                {
                    clone.ElementsData.Add(this.ElementsData[i].Clone());
                }
            }

            return clone;
		}
	}
}

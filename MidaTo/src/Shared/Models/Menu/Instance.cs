/*
 * A top-level menu entry. It holds a name, an icon name from which ItemType is derived, a
 * notification count, an expanded flag and optional sub-entries. Name and NotificationCount
 * changes raise the static InstanceNameChanged event through RaiseEvent, unless the shared static
 * SuppressEvent flag is set. Both constructors set that flag, so creating any Instance silences
 * the event for all instances until other code clears it. The static OverdueItems table maps
 * navigation ids to overdue group numbers.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Helpers;

namespace MidaTo.Shared.Models.Menu
{
    public class Instance : BindableBase, ICloneable
    {
        #region Static objects
        /// <summary>
        /// Filled once in the static constructor. Two pairs of navigation ids share group 6 and
        /// group 7.
        /// </summary>
        public static Dictionary<int, int> OverdueItems;
        public static event OnInstanceNameChanged InstanceNameChanged;
        public static bool SuppressEvent { get; set; }
        #endregion

        #region Fields
        private int notificationCount;
        private bool isExpanded;
        private string iconName;
        private byte[] iconBytes;
        private string name;
        #endregion

        #region ctor
        /// <summary>
		/// Initializes a new instance of the <see cref="T:MidaTo.Shared.Models.Menu.Instance"/> class.
		/// </summary>
		public Instance()
		{
            SuppressEvent = true;
		}

		/// <summary>
		/// Id is assigned before IconName because the IconName setter reads Id to choose ItemType.
		/// </summary>
		public Instance(DTO.InstanceDTO dto)
		{
            SuppressEvent = true;
            this.Id = dto.Id;
            this.Name = dto.Name;
            this.IconName = dto.IconName;
		}
        #endregion

		#region Properties
        
        public bool ChildRemoved { get; set; }
        public int Id { get; set; }

        /// <summary>
        /// RaiseEvent runs on every assignment, whatever SetProperty decided.
        /// </summary>
        public string Name
		{
			get
			{
				return name;
			}
			set
			{
                SetProperty(ref name, value);
                RaiseEvent(this);
			}
		}
        /// <summary>
        /// Null becomes empty. Everything from the last '.' onward is dropped and the rest is
        /// lowercased, so "Forms.PNG" becomes "forms". An Id of int.MaxValue forces ItemType
        /// SuperUser. Otherwise IconNameHelper maps the cleaned name, which it may change by ref.
        /// </summary>
        public string IconName
        {
            get
            {
                return iconName;
            }
            set
            {
                if (value == null)
                    value = string.Empty;
                int ext = value.LastIndexOf('.');
                if (ext > -1)
                    iconName = value.Substring(0, ext).ToLower();
                else
                    iconName = value.ToLower();

                this.ItemType = Id == int.MaxValue ? Models.ItemType.SuperUser : IconNameHelper.GetIconType(ref iconName);
            }
        }

        [JsonIgnore]
        public ItemType ItemType { get; set; }

        [JsonIgnore]
        public int NotificationCount
        {
            get { return this.notificationCount; }
            // Negative values clamp to 0, so -3 stores 0. PropertyChanged is always raised, and
            // the static event only when not suppressed.
            set
            {
                notificationCount = value > 0 ? value : 0;
                OnPropertyChanged(nameof(NotificationCount));

				if (!SuppressEvent)
					InstanceNameChanged?.Invoke(this);
            }
        }
        [JsonIgnore]
        public byte[] IconBytes
        {
            get
            {
                return iconBytes;
            }
            set
            {
                SetProperty(ref iconBytes, value);
            }
        }

        public List<SubInstance> SubInstances { get; set; }

        [JsonIgnore]
        public bool HasChildren { get { return this.SubInstances != null && this.SubInstances.Count >0; } }

		public bool IsExpanded
		{
			get
			{
				return this.isExpanded;
			}
			// Collapses the main view model's left menu before storing the value. SetExpanded
			// changes the flag without that side effect.
			set
			{
				MainViewModel.Instance.CollapseLeftMenu();
				this.isExpanded = value;
				OnPropertyChanged(nameof(IsExpanded));
			}
		}

		internal void SetExpanded(bool expanded)
		{
			this.isExpanded = expanded;
			OnPropertyChanged(nameof(IsExpanded));
		}
		#endregion

		#region Methods
		/// <summary>
		/// Raises the event.
		/// </summary>
		/// <param name="instance">Instance.</param>
		public static void RaiseEvent(Instance instance)
		{
			if (!SuppressEvent)
				InstanceNameChanged?.Invoke(instance);
		}

		/// <summary>
		/// Writes the backing fields directly, so no name event or icon parsing runs. Constructing
		/// the copy still sets SuppressEvent. Sub-entries are cloned one by one. IconBytes,
		/// NotificationCount and the expanded state are not copied.
		/// </summary>
		public object Clone()
        {
            Instance value = new Instance();
            value.Id = this.Id;
            value.name = this.name;
            value.ItemType = this.ItemType;
            value.iconName = this.iconName;
            if (SubInstances != null)
            {
                value.SubInstances = new List<SubInstance>();
                if (this.SubInstances.Count > 0)
                {
                    for (int i = 0; i < this.SubInstances.Count; i++)
                    {
                        value.SubInstances.Add((SubInstance)SubInstances[i].Clone());
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Konverterer til subinstance.
        /// </summary>
        /// <returns>The subinstance.</returns>
        public SubInstance ToSubinstance()
        {
            return new SubInstance()
            {
                Id = this.Id,
                Name = this.name,
                ItemType = this.ItemType
            };
        }
		#endregion

		static Instance()
		{
			OverdueItems = new Dictionary<int, int>
			{
				{ NavId.TransportationOverview,     1 },
				{ NavId.ConsumptionOverview,        2 },
				{ NavId.ProductionOverview,         3 },
				{ NavId.FormsSubmittedMachine,      4 },
				{ NavId.FormOverviewTemporaryMachine,   5 },
				{ NavId.FormsSubmittedProject,      6 },
                { NavId.FormsSubmittedProject2,      6 },
                { NavId.FormsOverviewTemporaryProject,  7 },
                { NavId.FormsOverviewTemporaryProject2,  7 },
				{ NavId.SubmittedPhotosOverview,    8 }
			};
		}
    }
}

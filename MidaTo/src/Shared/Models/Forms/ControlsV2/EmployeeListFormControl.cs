/*
 * A form control holding a list of selected employees, plus a backup copy used while editing. Save
 * snapshots the current items as clones into the backup, and Cancel restores the items from it.
 * Both rebuild a private list of AlternativeIds. The public SelectedIds list is separate and is
 * filled by InitData from metadata. Valid needs at least one item, and DisplayMember shows the
 * names one per line.
 */
using System.Collections.Generic;
using System.Linq;

using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Forms.ControlsV2
{
    public class EmployeeListFormControl : FormControlBase
    {
        protected ObservableList<UserPermission> items;
        public ObservableList<UserPermission> Items 
        { 
            get
            {
                return this.items;
            } 
            protected set
            {
                this.items = value;
            }
        }  

        /// <summary>
        /// The last saved state of Items, written by Save and read by Cancel. Each entry is a
        /// separate clone.
        /// </summary>
        protected ObservableList<UserPermission> itemsBackup;

        /// <summary>
        /// AlternativeIds of the items as of the last Save or Cancel. This is a different list from
        /// the public SelectedIds.
        /// </summary>
        private List<string> selectedIds;

        public void Save() 
        {
            this.itemsBackup.Clear();
            this.selectedIds.Clear();

            UserPermission user = null;
            for (int i = 0; i < Items.Count; i++) {
                user = (UserPermission)this.Items[i].Clone();
                this.itemsBackup.Add(user);
                this.selectedIds.Add(user.AlternativeId);
            }
        }

        public void Cancel() 
        {
            // Items is emptied first, so the restore replaces the current selection instead of
            // adding to it.
            this.items.Clear();
            this.selectedIds.Clear();

            UserPermission user = null;
            for (int i = 0; i < this.itemsBackup.Count; i++) {
                user = (UserPermission)this.itemsBackup[i].Clone();
                this.Items.Add(user); 
                this.selectedIds.Add(user.AlternativeId);
            }
        }    

        public List<string> SelectedIds { get; set; }
        public override FormControlType ControlType 
        { 
            get 
            { 
                return FormControlType.EmployeeList; 
            } 
        }

        public string DisplayMember {
            get 
            {
                // Joins all item names with newlines; an empty list gives an empty string.
                List<string> names = this.items.Select(x => x.Name).ToList();
                return string.Join("\n", names);
            }
        }

        public EmployeeListFormControl(FormControlBase elem): base(elem) 
        {
            this.Items = new ObservableList<UserPermission>();
            this.itemsBackup = new ObservableList<UserPermission>();

            this.selectedIds = new List<string>(); 
        }

        public override void Init() {
            this.Label = this.metaData.EmployeeLabel;
        }

        public override void InitData(FormControlBase data, bool lockForEdit = false) 
        {
            base.InitData(data);
            this.SelectedIds = data.MetaData.SelectedEmployees;
        }

        public override bool Valid() 
        {
            return this.Items.Count > 0;
        }

        public override FormControlBase Clone()
        {
            // Items are rebuilt as new UserPermission objects carrying Id, Name, UserName and
            // AlternativeId. The clone keeps the empty backup created by its constructor.
            var clone = new EmployeeListFormControl(this); 

            for (int i = 0; i < this.Items.Count; i++) {
                clone.Items.Add(new UserPermission
                    { 
                        Id = this.Items[i].Id,
                        Name = this.Items[i].Name, 
                        UserName = this.Items[i].UserName,
                        AlternativeId = this.Items[i].AlternativeId
                    });
            }

            clone.isParentSubmitted = this.isParentSubmitted;

            // Both id lists are copied into new lists, so changing them on the clone leaves this
            // control's lists alone.
            if (this.selectedIds != null) {
                clone.selectedIds = new List<string>(this.selectedIds);  
            }

            if (this.SelectedIds != null) {
                clone.SelectedIds = new List<string>(this.SelectedIds);
            }

            return clone;
        }
    }
}

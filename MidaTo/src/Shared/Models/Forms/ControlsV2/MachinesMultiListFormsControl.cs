/*
 * A form control for picking several machines, plus a backup of the list used while editing. Save
 * stores clones of the current items in the backup, and Cancel restores clones from it; both
 * rebuild SelectedIds from the machine ids. Clear empties all three lists. The control also
 * carries a single Machine and MachineId. Equals compares that Machine instead of the list, while
 * Valid needs at least one item.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MidaTo.Shared.Models.Machines;

namespace MidaTo.Shared.Models.Forms.ControlsV2
{
    public class MachinesMultiListFormsControl : FormControlBase
    {
        protected ObservableList<Machine> items;
        public ObservableList<Machine> Items 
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
        /// The last saved state of Items, written by Save and read by Cancel.
        /// </summary>
        protected ObservableList<Machine> itemsBackup;

        /// <summary>
        /// Ids matching the items at the last Save or Cancel. InitData replaces this list with the
        /// metadata's SelectedMachines.
        /// </summary>
        private List<int> selectedIds;
        public List<int> SelectedIds 
        { 
            get
            {
                return this.selectedIds;
            } 
        }        

        public override FormControlType ControlType 
        { 
            get 
            { 
                return FormControlType.MachinesList; 
            } 
        }

        public string MachinesLabel { get; private set; }

        public void Save() 
        {
            this.itemsBackup.Clear();
            // Both targets are emptied before the loop, so the new snapshot replaces the earlier
            // one instead of adding to it.
            this.selectedIds.Clear();

            Machine machine = null;
            for (int i = 0; i < Items.Count; i++) {
                machine = (Machine)this.Items[i].Clone();
                this.itemsBackup.Add(machine);
                this.selectedIds.Add(machine.Id);
            }
        }

        public void Cancel() 
        {
            // Items is emptied first, so the restore replaces the current selection. Items and the
            // backup hold separate clones, so later edits to Items leave the backup as it was.
            this.items.Clear();
            this.selectedIds.Clear();

            Machine machine = null;
            for (int i = 0; i < this.itemsBackup.Count; i++) {
                machine = (Machine)this.itemsBackup[i].Clone();
                this.Items.Add(machine); 
                this.selectedIds.Add(machine.Id);
            }
        }

        /// <summary>
        /// Empties the items, the ids and the backup, so a later Cancel restores nothing.
        /// </summary>
        public void Clear() 
        {
            this.Items.Clear();
            this.SelectedIds.Clear();
            this.itemsBackup.Clear();
        }

        public Machine Machine { get; set; }

        private int machineId;
        public int MachineId { 
            get 
            { 
                return machineId; 
            } 
        }

        public string DisplayMember {
            get 
            {
                // One machine name per line; an empty list gives an empty string.
                List<string> names = this.items.Select(x => x.Name).ToList();
                return string.Join("\n", names);
            }
        }

        public MachinesMultiListFormsControl(FormControlBase elem): base(elem) 
        {
            this.Items = new ObservableList<Machine>();
            this.itemsBackup = new ObservableList<Machine>();

            this.selectedIds = new List<int>();
        }

        public override void Init() {
            this.MachinesLabel = this.metaData.MachinesLabel;
        }

        public override void InitData(FormControlBase data, bool lockForEdit = false) 
        {
            base.InitData(data);

            this.machineId = 0;

            // A missing or non-numeric SelectedMachineId leaves MachineId at 0.
            int.TryParse(data.MetaData.SelectedMachineId, out this.machineId);

            this.selectedIds = data.MetaData.SelectedMachines;
        }

        public override bool Valid() 
        {
            return this.Items != null && this.Items.Count > 0;
        }

        public override FormControlBase Clone()
        {
            var clone = new MachinesMultiListFormsControl(this);
            // Items and the backup are cloned machine by machine, and SelectedIds gets a new list,
            // so the clone can be edited without changing this control. Machine is copied as it
            // is.
            if (this.Items != null) {
                clone.Items = new ObservableList<Machine>();

                for (int i = 0; i < this.Items.Count; i++) {
                    clone.Items.Add((Machine)this.Items[i].Clone());
                }
            }

            if (this.itemsBackup != null) {
                clone.itemsBackup = new ObservableList<Machine>();

                for (int i = 0; i < this.itemsBackup.Count; i++) {
                    clone.itemsBackup.Add((Machine)this.itemsBackup[i].Clone());
                }
            }

            clone.Machine = this.Machine;
            clone.machineId = this.machineId;
            clone.selectedIds = this.selectedIds == null ? null : new List<int>(this.selectedIds);

            clone.isParentSubmitted = this.isParentSubmitted;
            return clone;
        }

        public override bool Equals(FormControlBase other) {
            if(base.Equals(other)) {
                MachinesMultiListFormsControl controlOther = other as MachinesMultiListFormsControl;

                if (this.Machine != controlOther.Machine) {
                    return false;
                }
            }
            else {
                return false; 
            }

            return true;
        }
    }
}

/*
 * Holds one machine remark whose entered fields go through SetProperty, and tracks whether it has
 * been edited. Clone makes a working copy, SetBackup stores a reference to a baseline report, and
 * the parameterless Equals compares the live report against that baseline using the mode's field
 * set. Track turns the caller's result into the Changed flag and the EditStateChanged event.
 * BackupWorkDone and RestoreWorkDone keep a separate snapshot of only the work-done list. Equals()
 * stays false until SetBackup has been called, and RestoreWorkDone empties the live list unless
 * BackupWorkDone ran first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using MidaTo.Shared.Helpers;

namespace MidaTo.Shared.Models.Machines
{
    /// <summary>
    /// One remark on a machine, either a fuel report or a log report, depending on Mode. The mode
    /// decides which fields count for equality.
    /// </summary>
    public class MachineReport : BindableBase, IEquatable<MachineReport>, ICloneable
    {
        #region fields

        /// <summary>
        /// Baseline compared by Equals(); it stays null until SetBackup is called.
        /// </summary>
        private MachineReport backup;
        private int id;
        private double liters;
        private double adBlue;
        private DateTime dateFueled;
        private string comments;
        private string topic;
        private int? kilometers;
        private int? hours;
        private Machine machine;
        private bool changed;
        /// <summary>
        /// Static, so it is shared by every report. When true, Track still updates Changed but
        /// skips the event.
        /// </summary>
        private static bool suppressTrackEvent;
        private MachineReportMode mode;
        private List<BaseINamed> workDoneCollection;
        private List<BaseINamed> workDoneCollectionBackup;

        #endregion fields

        #region constructors

        /// <summary>
        /// Both lists start empty rather than null, so Count, Clear and the copy loops work on a
        /// fresh report.
        /// </summary>
        public MachineReport(MachineReportMode mode)
        {
            this.mode = mode;
            this.workDoneCollection = new List<BaseINamed>();
            this.workDoneCollectionBackup = new List<BaseINamed>();
        }

        #endregion constructors

        #region properties

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Assigned without SetProperty, so no change notification is raised. Switching the mode
        /// changes which fields Equals compares.
        /// </summary>
        public MachineReportMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        [Descriptor (TypeDescriptor.Enter)]
        public double Liters
        {
            get { return liters; }
            set
            {
                SetProperty (ref liters, value);
            }
        }

        [Descriptor (TypeDescriptor.Enter)]
        public double AdBlue
        {
            get { return adBlue; }
            set
            {
                SetProperty (ref adBlue, value);
            }
        }

        [Descriptor (TypeDescriptor.Enter)]
        public DateTime DateFueled
        {
            get { return dateFueled; }
            set
            {
                SetProperty (ref dateFueled, value);
            }
        }

        /// <summary>
        /// The serialized names differ from the property names: Comments is written as
        /// "Description" and Topic as "Subject".
        /// </summary>
        [Descriptor (TypeDescriptor.Enter)]
        [JsonProperty("Description")]
        public string Comments
        {
            get { return comments; }
            set
            {
                SetProperty (ref comments, value);
            }
        }

        [Descriptor (TypeDescriptor.Enter)]
        [JsonProperty("Subject")]
        public string Topic
        {
            get { return topic; }
            set
            {
                SetProperty (ref topic, value);
            }
        }

        [Descriptor (TypeDescriptor.Enter)]
        public int? Kilometers
        {
            get { return kilometers; }
            set
            {
                SetProperty (ref kilometers, value);
            }
        }

        [Descriptor (TypeDescriptor.Enter)]
        public int? Hours
        {
            get { return hours; }
            set
            {
                SetProperty (ref hours, value);
            }
        }

        [Descriptor (TypeDescriptor.Select)]
        public Machine Machine
        {
            get { return machine; }
            set
            {
                SetProperty (ref machine, value);
            }
        }

        [Descriptor (TypeDescriptor.Select)]
        public List<BaseINamed> WorkDoneCollection
        {
            get { return workDoneCollection; }
            set
            {
                SetProperty(ref workDoneCollection, value);
            }
        }

        /// <summary>
        /// Computed on every read, so it always reflects the current list. For example, items named
        /// "Oil" and "Filter" give "Oil\nFilter". A null or empty list gives an empty string.
        /// </summary>
        public string WorkDoneCollectionDisplayMember 
        {
            get 
            {
                var text = string.Empty;
                if ((workDoneCollection != null) && (workDoneCollection.Count > 0))
                {
                    text = string.Join ("\n", workDoneCollection.Select (x => x.Name));
                }
                return text;
            } 
        }

        /// <summary>
        /// Excluded from JSON, and only Track can set it.
        /// </summary>
        [JsonIgnore]
        public bool Changed
        {
            get { return this.changed; }
            private set { SetProperty (ref changed, value); }
        }

        /// <summary>
        /// Copied by Clone but never compared by Equals.
        /// </summary>
        public string SubmitterName { get; set; }

        public DateTime SubmittedDate { get; set; }

        #endregion properties

        #region icloneable

        /// <summary>
        /// Deep copy used for editing. The machine is reduced to Id and Name with an empty
        /// category, and work-done items are copied as new BaseINamed objects. Changed and the
        /// backup are not copied.
        /// </summary>
        public object Clone()
        {
            MachineReport report = new MachineReport(this.mode);
            report.id = this.id;
            report.liters = this.liters;
            report.adBlue = this.adBlue;
            report.dateFueled = this.dateFueled;
            report.comments = this.comments;
            report.kilometers = this.kilometers;
            report.hours = this.hours;
            report.SubmitterName = this.SubmitterName;
            report.SubmittedDate = this.SubmittedDate;
            report.topic = this.topic;
            report.comments = this.comments;
            if (machine != null)
            {
                // The copy keeps the machine's Id, and Equals checks only that Id, so a clone
                // still matches the original on the machine check.
                report.machine = new Machine (){Id = machine.Id, Name = machine.Name, Category = new MachineCategory ()};
            }
            // Each item becomes a new object, so renaming an item in the clone leaves the
            // original's item unchanged.
            for (int i = 0; i < this.workDoneCollection.Count; i++)
            {
                BaseINamed li = new BaseINamed () {Id = this.workDoneCollection[i].Id, Name = this.workDoneCollection[i].Name};
                report.workDoneCollection.Add (li);
            }

            return report;
        }

        #endregion icloneable

        #region equality

        /// <summary>
        /// True when the report still matches the backup set through SetBackup. It is false when no
        /// backup is set.
        /// </summary>
        public bool Equals()
        {
            // Equals(MachineReport) returns false for a null argument, which covers the case where
            // no backup was set.
            return this.Equals(this.backup);
        }

        /// <summary>
        /// Snapshots the work-done items as new objects, so later edits to the live list leave the
        /// snapshot unchanged.
        /// </summary>
        public void BackupWorkDone()
        {
            // Clearing first makes repeated calls replace the snapshot instead of adding to it.
            this.workDoneCollectionBackup.Clear();
            BaseINamed item = null;
            for (int i = 0; i < this.workDoneCollection.Count; i++)
            {
                item = new BaseINamed () { Id = this.workDoneCollection[i].Id, Name = this.workDoneCollection[i].Name };
                this.workDoneCollectionBackup.Add(item);
            }
        }

        /// <summary>
        /// Replaces the live items with copies of the snapshot, so the snapshot can be restored
        /// again.
        /// </summary>
        public void RestoreWorkDone()
        {
            // The existing list object is cleared and refilled in place, so any other holder of
            // the list sees the restored items.
            this.workDoneCollection.Clear();
            BaseINamed item = null;
            for (int i = 0; i < this.workDoneCollectionBackup.Count; i++)
            {
                item = new BaseINamed () { Id = this.workDoneCollectionBackup[i].Id, Name = this.workDoneCollectionBackup[i].Name };
                this.workDoneCollection.Add (item);
            }
        }

        /// <summary>
        /// Id, machine Id, hours and kilometers always count. Fuel mode adds liters, AdBlue, date
        /// and comments. Logs mode adds topic, comments and the work-done set, compared both ways
        /// by INamedComparer with the counts equal. The mode is taken from this report, not from
        /// other.
        /// </summary>
        public bool Equals(MachineReport other)
        {
            if (other == null)
            {
                return false;
            }
            // Checks shared by both modes come first, and each returns at the first mismatch.
            if (id != other.id)
            {
                return false;
            }
            // Two null machines count as equal. When both are set, only their Ids are compared.
            if ((machine == null) && (other.machine != null))
            {
                return false;
            }
            if ((this.machine != null) && (other.machine == null))
            {
                return false;
            }
            if ((this.machine != null) && (other.machine != null))
            {
                if (this.machine.Id != other.machine.Id)
                {
                    return false;
                }
            }
            // Nullable comparison: null equals null, and null differs from any value, including 0.
            if (this.hours != other.hours)
            {
                return false;
            }
            if (this.kilometers != other.kilometers)
            {
                return false;
            }

            if (this.mode == MachineReportMode.Fuel)
            {
                // Doubles are compared exactly, so 10.0 and 10.0000001 count as different.
                if (this.liters != other.liters)
                {
                    return false;
                }
                if (this.adBlue != other.adBlue)
                {
                    return false;
                }
                // DateTime.Equals compares tick values, so reports whose times differ by any
                // fraction of a second do not match.
                if (!this.dateFueled.Equals(other.dateFueled))
                {
                    return false;
                }
                if (this.comments != other.comments)
                {
                    return false;
                }
            }
            else if (mode == MachineReportMode.Logs)
            {
                if (this.topic != other.topic)
                {
                    return false;
                }
                // Except yields distinct items, so duplicates collapse. For example, [A, A, B]
                // against [A, B, B] has equal counts and empty differences both ways, so the two
                // lists compare equal.
                if (this.workDoneCollection.Count != other.workDoneCollection.Count)
                {
                    return false;
                }
                // Except is lazy, and Count() runs the comparison under INamedComparer.
                var difference = this.workDoneCollection.Except (other.workDoneCollection, new INamedComparer ());
                if ((difference != null) && (difference.Count () > 0))
                {
                    return false;
                }
                difference = other.workDoneCollection.Except (this.workDoneCollection, new INamedComparer ());
                if ((difference != null) && (difference.Count () > 0))
                {
                    return false;
                }
                if (this.comments != other.comments)
                {
                    return false;
                }
            }

            // A mode other than Fuel or Logs compares only the shared fields checked above.
            return true;
        }

        #endregion equality

        #region Track changes

        /// <summary>
        /// Handlers receive a bool by reference, which holds the edited state.
        /// </summary>
        public event OnEditStateChanged EditStateChanged;

        /// <summary>
        /// The incoming flag is inverted and stored as Changed. The event gets the inverted value
        /// unless events are suppressed.
        /// </summary>
        public virtual void Track(ref bool unchanged)
        {
            // Changed is updated before the event fires, so handlers that read Changed see the new
            // value.
            this.Changed = !unchanged;
            var handler = EditStateChanged;
            if ((handler != null) && !MachineReport.suppressTrackEvent)
            {
                // The handler gets a local copy, so anything it writes through the ref reaches
                // neither the caller's flag nor Changed.
                bool edited = !unchanged;
                handler (ref edited);
            }
        }

        public void SetBackup(ref MachineReport backup)
        {
            // Only the reference is stored, so later edits to the passed object move the baseline
            // too. The ref parameter is only read, so the caller's variable is left unchanged.
            this.backup = backup;
        }

        #endregion Track changes
    }
}

/*
 * Models one analysis record that tracks its own unsaved edits against a snapshot. A caller passes
 * a clone to SetBackup. After that, each tracked setter (Title, Description, Project, SubProject,
 * ResponsibleForActivity, OtherReasonDescription) writes its value, compares the whole object with
 * the snapshot through Equals, and passes the result to Track, which updates Changed and raises
 * EditStateChanged. RestoreBackup rolls every field back to the snapshot. Separate participant and
 * reason snapshots can be saved and restored on their own, and GetParticipantsDiff reports
 * participants added since the last BackupParticipants. Several read-only flags derive permissions
 * from the current user in the shared Settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Contacts;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.SafeJobAnalysis
{
    public class SJAnalysis : BindableBase, IEquatable<SJAnalysis>, ICloneable
    {
        public SJAnalysis()
        {
            // New instances start editable. The three INamed lists and the two backup lists start
            // empty, while the *Internal serialization lists stay null until something sets them.
            LockState = SJALockState.Edit;

            Participants = new ObservableList<INamed>();
            ParticipantsBackup = new ObservableList<SJAParticipant>();
            Subtasks = new ObservableList<INamed>();
            Reasons = new ObservableList<INamed>();
            ReasonsBackup = new ObservableList<SJAReason>();
        }

        /// <summary>
        /// Backing field of Changed. SetBackup and RestoreBackup write it directly, bypassing
        /// SetProperty.
        /// </summary>
        bool changed;

        [JsonIgnore]
        public bool Changed
        {
            get { return changed; }
            set => SetProperty(ref changed, value, nameof(Changed));
        }

        /// <summary>
        /// When true, Track still updates Changed but does not raise EditStateChanged. Clone and
        /// RestoreBackup set it while they assign many properties at once.
        /// </summary>
        bool suppressTrackEvent = false;

        [JsonIgnore]
        public bool SuppresTrackEvent
        {
            get { return suppressTrackEvent; }
            set { suppressTrackEvent = value; }
        }

        public event OnEditStateChanged EditStateChanged;
        public event OnSJAPhaseChanged PhaseChanged;

        /// <summary>
        /// Receives whether the object still equals its backup and stores the opposite in Changed.
        /// The handler gets a local copy of the flag by ref, so anything it writes there does not
        /// reach the caller's variable.
        /// </summary>
        public virtual void Track(ref bool unchanged)
        {
            Changed = !unchanged;

            var handler = EditStateChanged;
            if (handler != null && !suppressTrackEvent)
            {
                bool edited = !unchanged;
                handler(ref edited);
            }
        }

        /// <summary>
        /// Signing is allowed only when no subtask has Severity above 2, the record has a positive
        /// Id, and there are no unsaved edits. For example, severities [1, 3] give false even for a
        /// saved, unchanged record.
        /// </summary>
        public bool AllowSigning
        {
            get
            {
                return
                    !Subtasks.Any(x => (x as Subtask).Severity > 2) && Id > 0 && !changed;
            }
        }

        string serialNumber;

        [JsonIgnore]
        public string SerialNumber
        {
            // Returns the serialized serial number when one is set. Otherwise it builds "S-" plus
            // the Id, or "S-XXXX" while Id is 0 or negative; for example, Id 42 with no stored
            // serial gives "S-42".
            get
            {
                string id = Id > 0 ? Id.ToString() : "XXXX";

                if (!string.IsNullOrEmpty(serialNumber)) return serialNumber;

                return string.Format("S-{0}", id);
            }
        }


        /// <summary>
        /// Raw serialized value behind SerialNumber. It stays null for locally created records
        /// until something assigns it.
        /// </summary>
        [JsonProperty("SerialNumber")]
        public string SerialNumberInternal
        {
            get { return serialNumber; }
            set { serialNumber = value; }
        }

        public int Id { get; set; }


        string title;
        public string Title
        {
            get { return title; }
            set
            {
                SetProperty(ref title, value, nameof(Title));

                // Compared after the field is written, so typing a value back to what the backup
                // holds clears Changed again. Without a backup, Equals returns false and Changed
                // becomes true.
                bool same = this.Equals();
                Track(ref same);
            }
        }

        string description;
        public string Description
        {
            get { return description; }
            set
            {
                SetProperty(ref description, value, nameof(Description));

                bool same = this.Equals();
                Track(ref same);
            }
        }

        public bool IsMine
        {
            get
            {
                // True when SubmitterId is null or empty, so a record with no submitter yet counts
                // as the user's own. Otherwise it is true only when SubmitterId matches the
                // current user's Id converted to text.
                return
                    (!string.IsNullOrWhiteSpace(SubmitterId)
                    && SubmitterId == MidaTo.Shared.Settings.Instance.UserObject.User.Id.ToString())
                    || string.IsNullOrEmpty(SubmitterId);
            }
        }

        public int ProjectId { get; set; }

        public int? SubProjectId { get; set; }

        public string ProjectName { get; set; }

        public string SubProjectName { get; set; }

        ProjectBase project;
        public ProjectBase Project
        {
            get { return project; }
            set
            {
                // Equals compares projects only by Id, so assigning a different object with the
                // same Id still counts as unchanged.
                SetProperty(ref project, value, nameof(Project));

                bool same = this.Equals();
                Track(ref same);
            }
        }

        SubProject subProject;
        public SubProject SubProject
        {
            get { return subProject; }
            set
            {
                SetProperty(ref subProject, value, nameof(SubProject));

                bool same = this.Equals();
                Track(ref same);
            }
        }

        string responsibleForActivity;
        public string ResponsibleForActivity
        {
            get { return responsibleForActivity; }
            set
            {
                SetProperty(ref responsibleForActivity, value, nameof(ResponsibleForActivity));

                bool same = this.Equals();
                Track(ref same);
            }
        }
        /// <summary>
        /// ParticipantsInternal, SubtasksInternal and ReasonsInternal carry the lists to and from
        /// JSON. The INamed lists are not serialized; they are the ones that Equals, the backups
        /// and the permission flags read.
        /// </summary>
        [JsonProperty("Participants")]
        public List<SJAParticipant> ParticipantsInternal { get; set; }
        [JsonIgnore]
        public ObservableList<INamed> Participants { get; set; }

        [JsonProperty("SubTasks")]
        public ObservableList<Subtask> SubtasksInternal { get; set; }
        [JsonIgnore]
        public ObservableList<INamed> Subtasks { get; set; }

        [JsonProperty("Reasons")]
        public ObservableList<SJAReason> ReasonsInternal { get; set; }
        [JsonIgnore]
        public ObservableList<INamed> Reasons { get; set; }

        /// <summary>
        /// These counts come from JSON and can only be set inside the assembly. Clone and
        /// RestoreBackup copy them rather than recount.
        /// </summary>
        [JsonProperty("SubTasksCount")]
        public int SubtaskCount { get; internal set; }

        [JsonProperty("ParticipantsCount")]
        public int ParticipantsCount { get; internal set; }

        [JsonProperty("SubmittedByName")]
        public string OwnerName { get; set; }

        [JsonProperty("SubmittedDate")]
        public DateTime DateSubmitted { get; set; }

        SJAPhase phase;
        [JsonProperty("Status")]
        public SJAPhase Phase
        {
            get { return phase; }
            // Raises PhaseChanged with the old and new value only when the phase actually changes.
            // It calls neither SetProperty nor Track, so a phase change does not mark the record
            // as edited, and Equals ignores the phase.
            set
            {
                var old = phase;
                phase = value;

                if (old != phase)
                {
                    PhaseChanged?.Invoke(old, phase);
                }
            }
        }

        public bool SignaturesRequested { get; set; }

        public int Version { get; set; }

        /// <summary>
        /// Snapshots filled by BackupParticipants and BackupReasons. They are independent of the
        /// whole-object backup that Equals uses.
        /// </summary>
        public ObservableList<SJAParticipant> ParticipantsBackup { get; private set; }
        public ObservableList<SJAReason> ReasonsBackup { get; private set; }

        SJALockState lockState;
        public SJALockState LockState
        {
            get { return lockState; }
            set
            {
                lockState = value;
            }
        }

        /// <summary>
        /// Sign-only mode needs at least one participant. Users whose Role is 2 through 5
        /// inclusive, and the record's own submitter, never get it. Any other user gets it only
        /// when one of the participants has IsMe set.
        /// </summary>
        public bool SignOnlyMode
        {
            get
            {
                if (Participants == null || Participants.Count == 0) return false;

                int userRole = MidaTo.Shared.Settings.Instance.UserObject.User.Role;

                if (((userRole >= 2 && userRole <= 5))
                    || IsMine) return false;

                return Participants.Any(t => (t as SJAParticipant).IsMe);
            }
        }

        public bool ReviewViewOnly
        {
            get
            {
                return Phase == SJAPhase.Completed;
            }
        }

        public SJARequestSignaturesState RequestSignaturesState
        {
            // Checks run in order. Nothing shows unless IsMine holds and the phase is Started.
            // When every participant has signed, everything stays hidden; this is also true for an
            // empty list, since All is true on no items. Otherwise a pending request wins, then an
            // unsigned entry for the current user gives ShowAddSignature, and the fallback is
            // ShowNotRequested. Example: submitter, Started, two participants with one unsigned,
            // not requested, user not among them gives ShowNotRequested.
            get
            {
                if (!IsMine) return SJARequestSignaturesState.HideAll;
                if (Phase != SJAPhase.Started) return SJARequestSignaturesState.HideAll;

                if (Participants.All(t => (t as SJAParticipant)?.Signature != null))
                    return SJARequestSignaturesState.HideAll;

                if (SignaturesRequested) return SJARequestSignaturesState.ShowRequested;

                SJAParticipant me = Participants.FirstOrDefault(t => (t as SJAParticipant).IsMe) as SJAParticipant;

                if (me != null && me.Signature == null) return SJARequestSignaturesState.ShowAddSignature;

                return SJARequestSignaturesState.ShowNotRequested;
            }
        }

        [JsonProperty("SubmittedById")]
        public string SubmitterId { get; set; }

        public bool OtherReasonDescriptionVisible { get; set; }

        string otherReasonDescription;
        public string OtherReasonDescription
        {
            get { return otherReasonDescription; }
            // Unlike the other tracked setters, this one stores the field without SetProperty,
            // then compares and tracks the same way.
            set
            {
                otherReasonDescription = value;
                bool same = this.Equals();
                Track(ref same);
            }
        }

        /// <summary>
        /// Builds a deep copy. Scalars are copied; Project and SubProject are rebuilt holding only
        /// Name and Id, as a Project or an Order chosen by ProjectType; every item of the six lists
        /// is cloned. Event subscribers, the backup reference, Changed and the two Backup lists are
        /// not copied. Because the clone has no backup, its tracked setters leave its Changed true
        /// until SetBackup clears it.
        /// </summary>
        public object Clone()
        {
            SJAnalysis clone = new SJAnalysis();
            // Raised so the tracked setters called below do not raise EditStateChanged; it is
            // lowered again before returning.
            clone.suppressTrackEvent = true;
            clone.Id = Id;

            clone.SubmitterId = SubmitterId;
            clone.LockState = LockState;
            clone.ProjectId = ProjectId;
            clone.ProjectName = ProjectName;
            clone.SubProjectId = SubProjectId;
            clone.SubProjectName = SubProjectName;
            clone.SerialNumberInternal = SerialNumberInternal;
            // Assigning Phase here raises the clone's PhaseChanged, which has no subscribers yet.
            clone.Phase = Phase;
            clone.OwnerName = OwnerName;
            clone.DateSubmitted = DateSubmitted;
            clone.SubtaskCount = SubtaskCount;
            clone.ParticipantsCount = ParticipantsCount;
            clone.SignaturesRequested = SignaturesRequested;


            if (Project != null)
            {
                if (Project.ProjectType == ProjectBaseType.Project)
                {
                    clone.Project = new Project();
                }
                else
                {
                    clone.Project = new Order();
                }
                clone.Project.Name = Project.Name;
                clone.Project.Id = Project.Id;
            }

            if (SubProject != null)
            {
                clone.SubProject = new SubProject();
                clone.SubProject.Name = SubProject.Name;
                clone.SubProject.Id = SubProject.Id;
            }

            clone.ResponsibleForActivity = ResponsibleForActivity;
            clone.Title = Title;
            clone.Description = Description;

            if (ParticipantsInternal != null)
            {
                clone.ParticipantsInternal = new List<SJAParticipant>();

                // SuppressGuidGeneration is a static flag, shared by every participant copy made
                // anywhere while it is raised. Each loop that clones participants raises it before
                // the loop and lowers it after.
                SJAParticipant.SuppressGuidGeneration = true;
                for (int i = 0; i < ParticipantsInternal.Count; i++)
                {
                    clone.ParticipantsInternal.Add((SJAParticipant)ParticipantsInternal[i].Clone());
                }
                SJAParticipant.SuppressGuidGeneration = false;
            }

            if (SubtasksInternal != null)
            {
                clone.SubtasksInternal = new ObservableList<Subtask>();
                for (int i = 0; i < SubtasksInternal.Count; i++)
                {
                    clone.SubtasksInternal.Add((Subtask)SubtasksInternal[i].Clone());
                }
            }

            if (ReasonsInternal != null)
            {
                clone.ReasonsInternal = new ObservableList<SJAReason>();
                for (int i = 0; i < ReasonsInternal.Count; i++)
                {
                    clone.ReasonsInternal.Add((SJAReason)ReasonsInternal[i].Clone());
                }
            }

            if (Participants != null)
            {
                SJAParticipant.SuppressGuidGeneration = true;
                clone.Participants = new ObservableList<INamed>();
                for (int i = 0; i < Participants.Count; i++)
                {
                    clone.Participants.Add((SJAParticipant)((Participants[i] as SJAParticipant).Clone()));
                }
                SJAParticipant.SuppressGuidGeneration = false;
            }

            clone.OtherReasonDescription = OtherReasonDescription;
            clone.OtherReasonDescriptionVisible = OtherReasonDescriptionVisible;

            if (Subtasks != null)
            {
                clone.Subtasks = new ObservableList<INamed>();
                for (int i = 0; i < Subtasks.Count; i++)
                {
                    // Items of the INamed lists are cast to Subtask or SJAReason before cloning,
                    // so each list must hold only that concrete type.
                    clone.Subtasks.Add((Subtask)((Subtasks[i] as Subtask).Clone()));
                }
            }

            if (Reasons != null)
            {
                clone.Reasons = new ObservableList<INamed>();
                for (int i = 0; i < Reasons.Count; i++)
                {
                    clone.Reasons.Add((SJAReason)((Reasons[i] as SJAReason).Clone()));
                }
            }

            clone.suppressTrackEvent = false;

            clone.Version = Version;
            return clone;
        }

        SJAnalysis backup;
        /// <summary>
        /// Stores a reference to the snapshot, not a copy, so later edits to that object change
        /// what Equals compares against. Passing this same instance would make every comparison
        /// equal. Changed is cleared on the field directly.
        /// </summary>
        public void SetBackup(ref SJAnalysis backup)
        {
            this.backup = backup;
            changed = false;
        }

        /// <summary>
        /// Compares against the stored backup; with no backup set, it returns false.
        /// </summary>
        public bool Equals()
        {
            return Equals(backup);
        }

        /// <summary>
        /// Besides the fields the note below excludes, Equals also ignores LockState, Phase,
        /// SignaturesRequested, ProjectId, ProjectName, SubProjectId, SubProjectName, the counts,
        /// OtherReasonDescriptionVisible and the *Internal lists. Lists are compared after sorting
        /// copies, so order does not matter: reasons with Ids [3, 1] and [1, 3] match.
        /// </summary>
        public bool Equals(SJAnalysis other)
        {
            if (other == null)
                return false;

            // Do not compare version/OwnerName/DateSubmitted
            if (other.Id != Id) return false;
            if (other.SerialNumber != SerialNumber) return false;
            if (!string.Equals(other.Title, Title, StringComparison.Ordinal)) return false;
            if (!string.Equals(other.ResponsibleForActivity, ResponsibleForActivity, StringComparison.Ordinal)) return false;
            if (!string.Equals(other.Description, Description, StringComparison.Ordinal)) return false;

            // Project and SubProject match when both are null, or when both are present with the
            // same Id. Names and types are not compared.
            if (other.Project != null && Project == null) return false;
            if (other.Project == null && Project != null) return false;

            if (other.Project != null && Project != null && other.Project.Id != Project.Id) return false;

            if (other.SubProject != null && SubProject == null) return false;
            if (other.SubProject == null && SubProject != null) return false;

            if (other.SubProject != null && SubProject != null && other.SubProject.Id != SubProject.Id) return false;

            bool same = true;

            List<INamed> reasonsThis = null;
            List<INamed> reasonsOther = null;

            // Reasons must be null on both sides or have the same count. Items are paired by
            // sorting both copies by Id and compared pairwise with each item's own
            // IEquatable<INamed> implementation.
            if (other.Reasons == null && Reasons != null) return false;
            if (other.Reasons != null && Reasons == null) return false;

            if ((other.Reasons != null) && (Reasons != null) && (other.Reasons.Count != Reasons.Count)) return false;

            reasonsThis = new List<INamed>(Reasons);
            reasonsOther = new List<INamed>(other.Reasons);
            reasonsThis.Sort((INamed x, INamed y) => { return x.Id.CompareTo(y.Id); });
            reasonsOther.Sort((INamed x, INamed y) => { return x.Id.CompareTo(y.Id); });

            for (int i = 0; i < reasonsThis.Count; i++)
            {
                if (!((IEquatable<INamed>)reasonsThis[i]).Equals(reasonsOther[i]))
                {
                    same = false;
                    break;
                }
            }

            // OtherReasonDescription is checked before the reasons result is returned, so a
            // difference in either yields false.
            if (!string.Equals(other.OtherReasonDescription, OtherReasonDescription, StringComparison.Ordinal)) return false;

            reasonsThis.Clear();
            reasonsOther.Clear();

            reasonsThis = null;
            reasonsOther = null;

            if (!same) return same;

            same = true;
            List<INamed> participantsThis = null;
            List<INamed> participantsOther = null;

            if (other.Participants == null && Participants != null) return false;
            if (other.Participants != null && Participants == null) return false;

            if ((other.Participants != null) && (Participants != null) && (other.Participants.Count != Participants.Count)) return false;


            // Participants are compared only by AlternativeId, with ordinal, case-sensitive
            // equality. Edits to other participant fields, such as a signature, leave the record
            // unchanged.
            participantsThis = new List<INamed>(Participants);
            participantsOther = new List<INamed>(other.Participants);
            participantsThis.Sort((INamed x, INamed y) => { return x.AlternativeId.CompareTo(y.AlternativeId); });
            participantsOther.Sort((INamed x, INamed y) => { return x.AlternativeId.CompareTo(y.AlternativeId); });

            for (int i = 0; i < participantsThis.Count; i++)
            {
                if (!participantsThis[i].AlternativeId.Equals(participantsOther[i].AlternativeId))
                {
                    same = false;
                    break;
                }
            }

            participantsThis.Clear();
            participantsOther.Clear();

            participantsThis = null;
            participantsOther = null;


            if (!same) return same;

            same = true;
            List<INamed> subtasksThis = null;
            List<INamed> subtasksOther = null;

            if (other.Subtasks == null && Subtasks != null) return false;
            if (other.Subtasks != null && Subtasks == null) return false;

            if ((other.Subtasks != null) && (Subtasks != null) && (other.Subtasks.Count != Subtasks.Count)) return false;

            // Subtasks are paired by Id after sorting and compared with Subtask.Equals, so that
            // method decides which edits inside a subtask count as changes.
            subtasksThis = new List<INamed>(Subtasks);
            subtasksOther = new List<INamed>(other.Subtasks);
            subtasksThis.Sort((INamed x, INamed y) => { return x.Id.CompareTo(y.Id); });
            subtasksOther.Sort((INamed x, INamed y) => { return x.Id.CompareTo(y.Id); });

            for (int i = 0; i < subtasksThis.Count; i++)
            {
                if (!(subtasksThis[i] as Subtask).Equals(subtasksOther[i] as Subtask))
                {
                    same = false;
                    break;
                }
            }
            subtasksThis.Clear();
            subtasksOther.Clear();

            subtasksThis = null;
            subtasksOther = null;

            return same;
        }

        /// <summary>
        /// Replaces ParticipantsBackup with clones of the current participants. The list is cleared
        /// in place, so references already held to ParticipantsBackup stay valid.
        /// </summary>
        public void BackupParticipants()
        {
            SJAParticipant.SuppressGuidGeneration = true;
            ParticipantsBackup.Clear();

            for (int i = 0; i < Participants.Count; i++)
            {
                ParticipantsBackup.Add((SJAParticipant)(Participants[i] as SJAParticipant).Clone());
            }

            SJAParticipant.SuppressGuidGeneration = false;
        }

        /// <summary>
        /// Rebuilds Participants from clones of the backup, leaving ParticipantsBackup untouched so
        /// it can be restored again. This method does not call Track itself.
        /// </summary>
        public void RestoreParticipants()
        {
            SJAParticipant.SuppressGuidGeneration = true;
            Participants.Clear();

            for (int i = 0; i < ParticipantsBackup.Count; i++)
            {
                Participants.Add((SJAParticipant)ParticipantsBackup[i].Clone());
            }

            SJAParticipant.SuppressGuidGeneration = false;
        }

        /// <summary>
        /// Works like BackupParticipants but for reasons, without the static participant flag.
        /// </summary>
        public void BackupReasons()
        {
            ReasonsBackup.Clear();

            for (int i = 0; i < Reasons.Count; i++)
            {
                ReasonsBackup.Add((SJAReason)(Reasons[i] as SJAReason).Clone());
            }
        }

        /// <summary>
        /// Compares Participants and ParticipantsBackup with AlternativeId.
        /// </summary>
        public bool EqualsParticipants()
        {
            // Returns true when both lists are null, or when both hold the same set of
            // AlternativeIds. Unlike Equals, this comparison ignores case, so ids that differ only
            // in letter case match.
            if (Participants != null && ParticipantsBackup == null) return false;
            if (Participants == null && ParticipantsBackup != null) return false;

            if ((Participants != null) && (ParticipantsBackup != null) && (ParticipantsBackup.Count != Participants.Count)) return false;


            if (Participants != null && ParticipantsBackup != null && ParticipantsBackup.Count == Participants.Count)
            {
                List<INamed> participantsThis = new List<INamed>(Participants);
                List<INamed> participantsOther = new List<INamed>(ParticipantsBackup);
                participantsThis.Sort((INamed x, INamed y) => { return x.AlternativeId.CompareTo(y.AlternativeId); });
                participantsOther.Sort((INamed x, INamed y) => { return x.AlternativeId.CompareTo(y.AlternativeId); });

                for (int i = 0; i < participantsThis.Count; i++)
                {
                    if (string.Compare(participantsThis[i].AlternativeId, participantsOther[i].AlternativeId, true) != 0)
                    {
                        return false;
                    }
                }
            }


            return true;
        }

        /// <summary>
        /// Returns clones of participants added since BackupParticipants, ordered by AlternativeId.
        /// If any backed-up participant is missing, it sets participantsRemoved to true and returns
        /// an empty list instead. The flag is never set to false, so the caller supplies its
        /// starting value. Example: backup {a, b} and current {b, a, c} give [c]; current {a, c}
        /// sets the flag and gives [].
        /// </summary>
        public List<SJAParticipant> GetParticipantsDiff(ref bool participantsRemoved)
        {
            List<SJAParticipant> diff = new List<SJAParticipant>();

            List<INamed> participantsThis = new List<INamed>(Participants);
            List<INamed> participantsBackup = new List<INamed>(ParticipantsBackup);

            if (participantsBackup.Any(backupItem => participantsThis.All(x => x.AlternativeId != backupItem.AlternativeId)))
            {
                participantsRemoved = true;
                return diff;
            }

            participantsThis.Sort((INamed x, INamed y) => { return x.AlternativeId.CompareTo(y.AlternativeId); });
            participantsBackup.Sort((INamed x, INamed y) => { return x.AlternativeId.CompareTo(y.AlternativeId); });

            SJAParticipant.SuppressGuidGeneration = true;

            for (int i = 0; i < participantsThis.Count; i++)
            {
                INamed x = participantsThis[i];

                if (participantsBackup.FirstOrDefault(c => c.AlternativeId == x.AlternativeId) == null)
                {
                    diff.Add((SJAParticipant)(x as SJAParticipant).Clone());
                }
            }

            SJAParticipant.SuppressGuidGeneration = false;

            return diff;
        }

        /// <summary>
        /// Needs SetBackup to have been called first. Every field is rolled back to fresh copies of
        /// the snapshot, so later edits do not alter the snapshot itself.
        /// </summary>
        public void RestoreBackup()
        {
            // The tracked setters below still run Equals and Track against a half-restored object.
            // EditStateChanged is muted and Changed is reset at the end, so those intermediate
            // results are discarded.
            suppressTrackEvent = true;
            Id = backup.Id;
            LockState = backup.LockState;
            ProjectId = backup.ProjectId;
            ProjectName = backup.ProjectName;
            SubProjectId = backup.SubProjectId;
            SubProjectName = backup.SubProjectName;
            SerialNumberInternal = backup.SerialNumberInternal;
            // PhaseChanged is not muted, unlike the edit event, and fires here if the phase
            // differs from the snapshot.
            Phase = backup.Phase;
            OwnerName = backup.OwnerName;
            DateSubmitted = backup.DateSubmitted;
            SubtaskCount = backup.SubtaskCount;
            ParticipantsCount = backup.ParticipantsCount;

            if (backup.SubProject != null)
            {
                SubProject = new SubProject();
                SubProject.Name = backup.SubProject.Name;
                SubProject.Id = backup.SubProject.Id;
            }
            else
            {
                SubProject = null;
            }

            if (backup.Project != null)
            {
                if (backup.Project.ProjectType == ProjectBaseType.Project)
                {
                    Project = new Project();
                }
                else
                {
                    Project = new Order();
                }
                Project.Name = backup.Project.Name;
                Project.Id = backup.Project.Id;
            }
            else
            {
                Project = null;
            }

            ResponsibleForActivity = backup.ResponsibleForActivity;
            Title = backup.Title;
            Description = backup.Description;

            // When the snapshot's list is null, the current list is emptied rather than set to
            // null, so a list that already existed stays non-null.
            if (backup.ParticipantsInternal != null)
            {
                ParticipantsInternal = new List<SJAParticipant>();
                SJAParticipant.SuppressGuidGeneration = true;
                for (int i = 0; i < backup.ParticipantsInternal.Count; i++)
                {
                    ParticipantsInternal.Add((SJAParticipant)backup.ParticipantsInternal[i].Clone());
                }
                SJAParticipant.SuppressGuidGeneration = false;
            }
            else if (ParticipantsInternal != null)
            {
                ParticipantsInternal.Clear();
            }

            if (backup.SubtasksInternal != null)
            {
                SubtasksInternal = new ObservableList<Subtask>();
                for (int i = 0; i < backup.SubtasksInternal.Count; i++)
                {
                    SubtasksInternal.Add((Subtask)backup.SubtasksInternal[i].Clone());
                }
            }
            else if (SubtasksInternal != null)
            {
                SubtasksInternal.Clear();
            }

            if (backup.ReasonsInternal != null)
            {
                ReasonsInternal = new ObservableList<SJAReason>();
                for (int i = 0; i < backup.ReasonsInternal.Count; i++)
                {
                    ReasonsInternal.Add((SJAReason)backup.ReasonsInternal[i].Clone());
                }
            }
            else if (ReasonsInternal != null)
            {
                ReasonsInternal.Clear();
            }

            if (backup.Participants != null)
            {
                Participants = new ObservableList<INamed>();
                SJAParticipant.SuppressGuidGeneration = true;
                for (int i = 0; i < backup.Participants.Count; i++)
                {
                    Participants.Add((SJAParticipant)((backup.Participants[i] as SJAParticipant).Clone()));
                }
                SJAParticipant.SuppressGuidGeneration = false;
            }
            else if (Participants != null)
            {
                Participants.Clear();
            }

            if (backup.Subtasks != null)
            {
                Subtasks = new ObservableList<INamed>();
                for (int i = 0; i < backup.Subtasks.Count; i++)
                {
                    Subtasks.Add((Subtask)((backup.Subtasks[i] as Subtask).Clone()));
                }
            }
            else if (Subtasks != null)
            {
                Subtasks.Clear();
            }

            if (backup.Reasons != null)
            {
                Reasons = new ObservableList<INamed>();
                for (int i = 0; i < backup.Reasons.Count; i++)
                {
                    Reasons.Add((SJAReason)((backup.Reasons[i] as SJAReason).Clone()));
                }
            }
            else if (Reasons != null)
            {
                Reasons.Clear();
            }

            OtherReasonDescription = backup.OtherReasonDescription;
            OtherReasonDescriptionVisible = backup.OtherReasonDescriptionVisible;

            // Refreshes the separate participant and reason snapshots so that EqualsParticipants
            // and GetParticipantsDiff measure from the restored state.
            BackupReasons();
            BackupParticipants();

            suppressTrackEvent = false;
            // Cleared on the field after all setters have run, overriding whatever Track stored
            // during the restore.
            changed = false;
            Version = backup.Version;

        }

        /// <summary>
        /// Rebuilds Reasons from clones of ReasonsBackup, clearing the existing list in place. Like
        /// RestoreParticipants, it does not call Track itself.
        /// </summary>
        public void RestoreReasons()
        {
            Reasons.Clear();

            for (int i = 0; i < ReasonsBackup.Count; i++)
            {
                Reasons.Add((SJAReason)ReasonsBackup[i].Clone());
            }
        }
    }
}

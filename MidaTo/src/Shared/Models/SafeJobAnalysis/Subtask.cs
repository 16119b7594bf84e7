/*
 * Models one subtask of a safe job analysis: title, description, hazards, severity, preventive
 * measures and a responsible participant. Edits are tracked against copies: SetBackup stores a
 * clone that the parameterless Equals compares with and that Clear restores from, while
 * BackupHazards and RestoreHazards keep a separate snapshot of just the hazard list. Clone
 * deep-copies the hazards and the responsible participant, turning on
 * SJAParticipant.SuppressGuidGeneration during the participant copy so that the copy keeps the
 * original GUID.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.SafeJobAnalysis
{
    public class Subtask : BaseINamed, IEquatable<Subtask>, ICloneable
    {
        public const int EMPTY_VALUE = 0;
        private Subtask backup;
        private ObservableList<SJAHazard> hazards;
        private ObservableList<SJAHazard> hazardsBackup;
        private string serialNumber;
        private int severity;
        private bool isNew;
        private string otherHazardDescription;

        public int ParentId { get; set; }
        public string ParentSN { get; set; }
        public string Title { get; set; }
        [JsonProperty("Description")]
        public string Description { get; set; }
        public int PotentialHazardId { get; set; }
        public string PotentialHazardDescription { get; set; }

        public string SerialNumber
        {
            // Falls back to the id as text when no serial number is set, e.g. id 12 gives "12".
            // Unlike the other setters in this class, the setter goes through the base SetProperty
            // helper.
            get => string.IsNullOrEmpty(serialNumber) ? $"{id}" : serialNumber;
            set => SetProperty(ref serialNumber, value, "SerialNumber");
        }

        /// <summary>
        /// Severity starts at 3, and both hazard lists exist from construction, so PotentialHazards
        /// is only null if its setter is given null.
        /// </summary>
        public Subtask()
        {
            severity = 3;
            hazards = new ObservableList<SJAHazard>();
            hazardsBackup = new ObservableList<SJAHazard>();
        }

        public bool IsNew
        {
            get => isNew;
            set => isNew = value;
        }

        public ObservableList<SJAHazard> PotentialHazards
        {
            get => hazards;
            set => hazards = value;
        }

        /// <summary>
        /// Shows only the first hazard's name, and is empty when the list is null or empty.
        /// </summary>
        public string PotentialHazardsDisplay
        {
            get
            {
                if (PotentialHazards != null && PotentialHazards.Count != 0) return PotentialHazards[0].Name;
                return string.Empty;
            }
        }

        public SJAParticipant ResponsibleParticipant { get; set; }

        /// <summary>
        /// Serialized under the JSON key UnderControl rather than Severity.
        /// </summary>
        [JsonProperty("UnderControl")]
        public int Severity
        {
            get => severity;
            set => severity = value;
        }

        public int ResponsibleParticipantId { get; set; }
        public int ResponsibleParticipantIndex { get; set; }
        public string PreventiveMeasures { get; set; }

        public override string Name
        {
            // Name and Title are the same stored value.
            get => Title;
            set => Title = value;
        }

        public string OtherHazardDescription
        {
            get => otherHazardDescription;
            set => otherHazardDescription = value;
        }

        public bool OtherHazardDescriptionVisible { get; set; }

        /// <summary>
        /// The raw serialNumber field is copied, so a copy with no serial number still falls back
        /// to its own id. Each hazard is cloned one by one into a new list.
        /// </summary>
        public new object Clone()
        {
            var item = new Subtask
            {
                isNew = isNew,
                Id = Id,
                ParentId = ParentId,
                ParentSN = ParentSN,
                Title = Title,
                Description = Description,
                OtherHazardDescription = OtherHazardDescription,
                OtherHazardDescriptionVisible = OtherHazardDescriptionVisible,
                serialNumber = serialNumber,
                id = id,
                ResponsibleParticipantId = ResponsibleParticipantId,
                ResponsibleParticipantIndex = ResponsibleParticipantIndex,
                Severity = Severity,
                PotentialHazardId = PotentialHazardId
            };
            if (PotentialHazards != null)
            {
                item.PotentialHazards = new ObservableList<SJAHazard>();
                for (var i = 0; i < PotentialHazards.Count; i++)
                    item.PotentialHazards.Add((SJAHazard)PotentialHazards[i].Clone());
            }

            // Turned on so that the participant clone reuses the source's GUID instead of
            // generating a new one. Because the flag is static, any participant constructed
            // elsewhere meanwhile also gets no GUID, and afterwards the flag is set to false
            // rather than back to its earlier value.
            SJAParticipant.SuppressGuidGeneration = true;
            if (ResponsibleParticipant != null)
            {
                item.ResponsibleParticipant = (SJAParticipant)ResponsibleParticipant.Clone();
                item.ResponsibleParticipant.Index = ResponsibleParticipant.Index;
            }

            SJAParticipant.SuppressGuidGeneration = false;
            item.PreventiveMeasures = PreventiveMeasures;
            return item;
        }

        public bool Equals()
        {
            return Equals(backup);
        }

        /// <summary>
        /// Compares Id, ParentId, Title and Description ordinally, then the responsible participant
        /// by Id and AlternativeId only, then the hazard counts, OtherHazardDescription, the
        /// hazards in Id order, Severity and PreventiveMeasures. OtherHazardDescriptionVisible,
        /// SerialNumber, ParentSN, PotentialHazardId and the responsible-participant id and index
        /// are not compared.
        /// </summary>
        public bool Equals(Subtask other)
        {
            if (other == null) return false;
            if (Id != other.Id) return false;
            if (ParentId != other.ParentId) return false;
            if (!string.Equals(Title, other.Title, StringComparison.Ordinal)) return false;
            if (!string.Equals(Description, other.Description, StringComparison.Ordinal)) return false;
            if (other.ResponsibleParticipant != null && ResponsibleParticipant == null) return false;
            if (other.ResponsibleParticipant == null && ResponsibleParticipant != null) return false;
            if (other.ResponsibleParticipant != null && ResponsibleParticipant != null &&
                other.ResponsibleParticipant.Id != ResponsibleParticipant.Id) return false;

            if (other.ResponsibleParticipant != null && ResponsibleParticipant != null &&
                other.ResponsibleParticipant.AlternativeId != ResponsibleParticipant.AlternativeId) return false;

            if (other.PotentialHazards != null && PotentialHazards == null) return false;
            if (other.PotentialHazards == null && PotentialHazards != null) return false;
            if (other.PotentialHazards != null && PotentialHazards != null &&
                other.PotentialHazards.Count != PotentialHazards.Count) return false;

            var haz1Equals = false;
            if (!string.Equals(other.OtherHazardDescription, OtherHazardDescription,
                StringComparison.Ordinal)) return false;
            List<SJAHazard> sortedHazards = null;
            List<SJAHazard> otherSortedHazards = null;
            var hazardsEqual = true;
            // Sorts copies by hazard Id so that the same hazards in a different order still match;
            // the counts were already checked to be equal, so indexing both lists is in range.
            sortedHazards = new List<SJAHazard>(PotentialHazards);
            otherSortedHazards = new List<SJAHazard>(other.PotentialHazards);
            sortedHazards.Sort((x, y) => x.Id.CompareTo(y.Id));
            otherSortedHazards.Sort((x, y) => x.Id.CompareTo(y.Id));
            for (var i = 0; i < sortedHazards.Count; i++)
                if (!sortedHazards[i].Equals(otherSortedHazards[i]))
                {
                    hazardsEqual = false;
                    break;
                }

            sortedHazards.Clear();
            otherSortedHazards.Clear();
            sortedHazards = null;
            otherSortedHazards = null;
            // Any mismatched hazard makes the result false.
            if (!hazardsEqual) return haz1Equals;
            if (Severity != other.Severity) return false;
            if (!string.Equals(PreventiveMeasures, other.PreventiveMeasures,
                StringComparison.Ordinal)) return false;
            return true;
        }

        public void SetBackup(ref Subtask backup)
        {
            // Stores a clone made by Clone, unlike SJAParticipant.SetBackup, which keeps the
            // passed reference.
            this.backup = (Subtask)backup.Clone();
        }

        /// <summary>
        /// Clones the hazards one by one into a snapshot that is separate from the SetBackup copy.
        /// </summary>
        public void BackupHazards()
        {
            hazardsBackup.Clear();
            for (var i = 0; i < hazards.Count; i++) hazardsBackup.Add((SJAHazard)hazards[i].Clone());
        }

        /// <summary>
        /// Clones again from the snapshot, so the snapshot can be restored more than once. The
        /// existing list instance is refilled rather than replaced, so anything holding
        /// PotentialHazards sees the change.
        /// </summary>
        public void RestoreHazards()
        {
            hazards.Clear();
            for (var i = 0; i < hazardsBackup.Count; i++) hazards.Add((SJAHazard)hazardsBackup[i].Clone());
        }

        /// <summary>
        /// Does nothing until SetBackup has run. It restores the edited fields from the backup and
        /// clones the hazards and the participant, so the backup stays intact for a later Clear.
        /// Id, ParentId, the serial number and IsNew are left as they are, and a null backup
        /// participant leaves the current one in place.
        /// </summary>
        public void Clear()
        {
            if (backup == null) return;
            Title = backup.Title;
            Description = backup.Description;
            Severity = backup.Severity;
            OtherHazardDescription = backup.OtherHazardDescription;
            OtherHazardDescriptionVisible = backup.OtherHazardDescriptionVisible;
            PotentialHazards.Clear();
            for (var i = 0; i < backup.PotentialHazards.Count; i++)
            {
                var hazard = (SJAHazard)backup.PotentialHazards[i].Clone();
                PotentialHazards.Add(hazard);
            }

            if (backup.ResponsibleParticipant != null)
                ResponsibleParticipant = (SJAParticipant)backup.ResponsibleParticipant.Clone();
            PreventiveMeasures = backup.PreventiveMeasures;
        }
    }
}

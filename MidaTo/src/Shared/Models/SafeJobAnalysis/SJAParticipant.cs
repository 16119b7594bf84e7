/*
 * Models a participant in a safe job analysis who is either linked to a UserPermission or stands
 * alone with its own name and company. AlternativeId comes from the linked user when there is one
 * and otherwise from a GUID string generated locally. SubmitterId and SuppressGuidGeneration are
 * static, so every instance shares them: the first decides which participant gets a star in Name,
 * and the second lets a caller such as Subtask.Clone stop the default constructor from creating
 * GUIDs while it copies. SetBackup stores an object that the parameterless Equals later compares
 * against.
 */
using System;
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.SafeJobAnalysis
{
    public class SJAParticipant : BaseINamed, ICloneable, IEquatable<SJAParticipant>,
        IComparable<SJAParticipant>
    {
        private bool originallySelected;
        protected string guidId;
        private SJAParticipant backup;
        public Signature Signature { get; set; }
        public string SignatureUrl { get; set; }
        public DateTime? SignatureDate { get; set; }
        private static bool suppress;

        public Projects.UserPermission User { get; set; }

        public static string SubmitterId { get; set; }

        /// <summary>
        /// Compares ignoring case; because string.Equals treats two nulls as equal, a participant
        /// with a null AlternativeId is the submitter while SubmitterId is unset.
        /// </summary>
        public bool IsSubmitter => string.Equals(AlternativeId, SubmitterId, StringComparison.OrdinalIgnoreCase);

        public bool IsExternal { get; set; }

        public bool OriginallySelected
        {
            get => originallySelected;
            set => originallySelected = value;
        }

        public override int Id
        {
            get => id;
            set => id = value;
        }

        public override long LongId
        {
            get => base.LongId;
            set => base.LongId = value;
        }

        /// <summary>
        /// Gives the participant its own GUID as AlternativeId unless SuppressGuidGeneration is on,
        /// in which case guidId stays null until it is assigned.
        /// </summary>
        public SJAParticipant()
        {
            if (!SuppressGuidGeneration)
                guidId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Stores a clone of the user and copies its Inactive flag; no GUID is generated, because
        /// AlternativeId reads from User while it is set.
        /// </summary>
        public SJAParticipant(Projects.UserPermission user)
        {
            User = (Projects.UserPermission)user.Clone();
            Inactive = user.Inactive;
        }

        /// <summary>
        /// While a User is linked, writes to this setter are ignored and reads return the user's
        /// id.
        /// </summary>
        [JsonProperty("UserId")]
        public override string AlternativeId
        {
            get => User != null ? User.AlternativeId : guidId;

            set
            {
                if (User == null) guidId = value;
            }
        }

        /// <summary>
        /// The raw name, without the submitter mark, the ended suffix or the company that Name
        /// adds.
        /// </summary>
        public string UntetheredName => User == null ? name : User.Name;

        /// <summary>
        /// For a linked user named A who is the submitter and inactive, this gives "A * (Ended)",
        /// with the localized Ended text. Without a user it gives name A and company B as "A - B",
        /// or just "A" when there is no company.
        /// </summary>
        public override string Name
        {
            get
            {
                var displayName = name;
                if (User != null)
                {
                    var suffix = IsSubmitter ? " *" : string.Empty;
                    if (User.Inactive) suffix = suffix + " (" + ViewModelBase.StringService.Ended + ")";
                    displayName = $"{User.Name}{suffix}";
                }
                else if (!string.IsNullOrEmpty(name))
                {
                    var company = string.Empty;
                    if (!string.IsNullOrEmpty(CompanyName)) company = $" - {CompanyName}";
                    displayName = $"{name}{company}";
                }

                return displayName;
            }

            // Writes the base name field, which the getter reads back only when User is null.
            set => base.Name = value;
        }

        /// <summary>
        /// Uses ordinal, case-sensitive ==, unlike IsSubmitter, which ignores case.
        /// </summary>
        public bool IsMe => User != null && User.AlternativeId == MidaTo.Shared.Settings.Instance.UserId;

        [JsonProperty("Company")] public string CompanyName { get; set; }

        public bool HasAssignments { get; set; }

        /// <summary>
        /// Compares the displayed Name, which includes the submitter and ended suffixes, so
        /// changing SubmitterId or the user's Inactive flag can change the result.
        /// </summary>
        public bool Equals(SJAParticipant other)
        {
            if (other == null) return false;
            if (other.LongId != LongId) return false;
            if (other.AlternativeId != AlternativeId) return false;
            if (other.IsExternal != IsExternal) return false;
            if (other.Name != Name) return false;
            if (other.CompanyName != CompanyName) return false;
            if (other.Id != Id) return false;
            return true;
        }

        public override bool Equals(INamed other)
        {
            return Equals(other as SJAParticipant);
        }

        /// <summary>
        /// Compares against the object given to SetBackup, and returns false if none was set.
        /// </summary>
        public bool Equals()
        {
            return Equals(backup);
        }

        /// <summary>
        /// The new participant generates its own GUID in the constructor unless
        /// SuppressGuidGeneration is on, in which case it takes this guidId instead. User and
        /// Signature are cloned when present.
        /// </summary>
        public new object Clone()
        {
            var part = new SJAParticipant
            {
                id = id,
                name = name,
                alternativeId = alternativeId,
                OriginallySelected = OriginallySelected,
                Index = Index,
                LongId = longId,
                IsExternal = IsExternal,
                SignatureUrl = SignatureUrl,
                SignatureDate = SignatureDate,
                CompanyName = CompanyName,
                Inactive = Inactive
            };

            if (SuppressGuidGeneration) part.guidId = guidId;
            if (User != null) part.User = (Projects.UserPermission)User.Clone();
            if (Signature != null) part.Signature = (Signature)Signature.Clone();

            return part;
        }

        /// <summary>
        /// Keeps the passed reference rather than a copy, so later changes to that object affect
        /// what Equals() compares with.
        /// </summary>
        public void SetBackup(ref SJAParticipant backup)
        {
            this.backup = backup;
        }

        public override bool LogicAttributeIsSelected
        {
            get => base.LogicAttributeIsSelected;
            set => base.LogicAttributeIsSelected = value;
        }

        public static bool SuppressGuidGeneration
        {
            get => suppress;
            set => suppress = value;
        }

        public int Index { get; set; }

        public bool Inactive { get; set; }

        /// <summary>
        /// Resets the identity fields, with Index -1 marking no position. Setting AlternativeId to
        /// empty only reaches guidId when User is null; User, Signature and the IsExternal and
        /// Inactive flags are kept.
        /// </summary>
        public void Clear()
        {
            Id = 0;
            LongId = 0;
            Index = -1;
            Name = null;
            CompanyName = null;
            AlternativeId = string.Empty;
            backup = null;
        }

        /// <summary>
        /// Orders by AlternativeId using the culture-sensitive string.CompareTo; if this
        /// AlternativeId is null, the call throws.
        /// </summary>
        public override int CompareTo(INamed other)
        {
            return AlternativeId.CompareTo(other.AlternativeId);
        }

        /// <summary>
        /// Hashes only AlternativeId; since Equals also requires equal AlternativeId values, equal
        /// participants share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            return AlternativeId == null ? 0 : AlternativeId.GetHashCode();
        }

        public int CompareTo(SJAParticipant other)
        {
            return AlternativeId.CompareTo(other.AlternativeId);
        }

        /// <summary>
        /// Replaces guidId; the new value shows through AlternativeId only while User is null.
        /// </summary>
        public void NewGuid()
        {
            guidId = Guid.NewGuid().ToString();
        }
    }
}

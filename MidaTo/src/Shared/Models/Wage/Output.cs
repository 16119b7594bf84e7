/*
 * A wage type entry, used as the standard wage of a WorkhourSuggestion and built on BaseINamed. It
 * overrides the inherited id, name, alternative id and selection properties so that each writes
 * its inherited field through SetProperty and raises a change notification. It adds absence,
 * comment and comment-required state that also notify. Comparison and equality depend on Id alone,
 * so two entries with the same Id but different names count as equal.
 */
using Newtonsoft.Json;
using MidaTo.Shared;
using System;

namespace MidaTo.Shared.Models.Wage
{
    [Serializable]
    public class Output : BaseINamed, ITemporary
    {
        bool isAbsence;
        bool isCommentRequired;

        string comment;

        public override int Id
        {
            get => id;
            set => SetProperty(ref id, value);
        }

        public override string Name
        {
            get => name;
            set => SetProperty(ref name, value);
        }

        public override string AlternativeId
        {
            get => alternativeId;
            set => SetProperty(ref alternativeId, value);
        }

        public override bool LogicAttributeIsSelected
        {
            get => logicSelected;
            set => SetProperty(ref logicSelected, value);
        }

        public bool IsAbsence
        {
            get => isAbsence;
            set => SetProperty(ref isAbsence, value);
        }
        public string Comment
        {
            get => comment;
            set => SetProperty(ref comment, value);
        }

        public bool IsCommentRequired
        {
            get => isCommentRequired;
            set => SetProperty(ref isCommentRequired, value);
        }

        /// <summary>
        /// IsDaytime and IsTemporary are plain auto-properties and raise no change notification.
        /// </summary>
        public bool IsDaytime { get; set; }
        public bool IsTemporary { get; set; }

        /// <summary>
        /// Orders by Id only; other must be non-null.
        /// </summary>
        public override int CompareTo(INamed other)
        {
            return this.id.CompareTo(other.Id);
        }
        public override bool Equals(INamed other)
        {
            return this.id == other.Id;
        }

        public override string ToString()
        {
            return name;
        }
    }
}

/*
 * Bindable allowance record: each property setter goes through SetProperty from BindableBase so
 * changes can be observed, while equality and ordering against any INamed look only at Id and
 * ToString gives the name.
 */
using System;

namespace MidaTo.Shared.Models.Allowances
{
	public class Allowance : BindableBase, INamed, IEquatable<INamed>, IComparable<INamed>, ITemporary
	{
		int id;
		string name;
		bool isCommentRequired;
		string comment;
		string alternativeId;

		bool logicAttributeIsSelected;

		public int Id
		{
			get { return id; }
			set { SetProperty(ref id, value); }
		}

		public bool IsTemporary { get; set; }

		public string Name
		{
			get { return name; }
			set { SetProperty(ref name, value); }
		}
        
		public string AlternativeId 
		{
			get { return alternativeId; }
			set { SetProperty(ref alternativeId, value); }
		}

		public bool LogicAttributeIsSelected 
		{ 
			get { return logicAttributeIsSelected; } 
			set { SetProperty(ref logicAttributeIsSelected, value);} 
		}

		public bool IsCommentRequired
		{
			get { return isCommentRequired; }
			set { SetProperty(ref isCommentRequired, value); }
		}

		public string Comment
		{
			get { return comment; }
			set { SetProperty(ref comment, value); }
		}

        public long LongId { get; set; }

        /// <summary>
        /// Orders by Id alone, ascending: an allowance with id 3 against an item with id 7 gives a
        /// negative result, and names and other fields play no part.
        /// </summary>
        public int CompareTo(INamed other)
        {
            return id.CompareTo(other.Id);
        }
        /// <summary>
        /// Two items with the same Id are equal even if their names differ; other must not be null,
        /// since its Id is read directly.
        /// </summary>
        public bool Equals(INamed other)
        {
            return id == other.Id;
        }

        public override string ToString()
        {
            return name;
        }
    }
}

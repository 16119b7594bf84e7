/*
 * Models a selectable addition whose comment is held to at most 250 characters and is emptied
 * whenever the item is deselected. Ordering and INamed equality go by id alone. A separate
 * full-state comparison against a backup, set through SetBackup, tells callers whether the user
 * changed anything. Clone copies the editable state into a fresh instance.
 */
using System;
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.WorkHours
{
	public class Addition : BindableBase, INamed, IEquatable<INamed>, IComparable<INamed>, ITemporary, ICloneable
	{
		#region Private storage fields
		protected int id;
		protected string name;
		protected string comment = string.Empty;
		protected bool isCommentRequired;
		protected bool unsaved;
		protected bool isSelected;

		protected bool? isOriginalSelected = false;
		Addition backup;
		#endregion

		#region Observable properties

		public virtual int Id
		{
			get { return id; }
			set
			{
				SetProperty(ref id, value);
			}
		}

		public virtual string Name
		{
			get { return name; }
			set
			{
				SetProperty(ref name, value);
			}
		}

		string alternativeId;

		public string AlternativeId
		{
			get
			{
				return alternativeId;
			}
			set
			{
				SetProperty(ref alternativeId, value);
			}
		}

		bool logicAttributeIsSelected;

		public bool LogicAttributeIsSelected
		{
			get
			{
				return logicAttributeIsSelected;
			}
			set
			{
				SetProperty(ref logicAttributeIsSelected, value);
			}
		}

		/// <summary>
		/// Read-only label text from the shared string service; it holds no per-item state but is
		/// still serialized.
		/// </summary>
		[JsonProperty("CommentText")]
		public string CommentText
		{
			get
			{
				return ViewModelBase.StringService.Comment;
			}
		}

		[JsonProperty("IsCommentReqired")]
		public virtual bool IsCommentRequired
		{
			get { return isCommentRequired; }
			set
			{
				SetProperty(ref isCommentRequired, value);
			}
		}

		[JsonProperty("Comment")]
		public virtual string Comment
		{
			get { return comment; }
			set
			{
				// A value over 250 characters is dropped and the old comment stays; null is stored
				// as given.
				if (value == null
				 || (value != null && value.Length <= 250))
					SetProperty(ref comment, value);
			}
		}

		public virtual bool IsSelected
		{
			get { return isSelected; }
			set
			{
				SetProperty(ref isSelected, value);
				// A deselected item never keeps a non-null comment, so a comment only survives
				// while the item is selected.
				if (!isSelected && comment != null)//Small fix for error when clicking without comment
				{
					Comment = string.Empty;
				}
			}
		}
		#endregion

		#region Methods
		public virtual void Reset()
		{
			Comment = string.Empty;
			IsSelected = false;
			Unsaved = false;
		}
		#endregion

		public bool IsTemporary
		{
			get;
			set;
		}

		public virtual bool Unsaved
		{
			get { return unsaved; }
			set { unsaved = value; }
		}

		public long LongId
		{
			get;
			set;
		}

		#region Comparison
		public int CompareTo(INamed other)
		{
			return id.CompareTo(other.Id);
		}

		public bool Equals(INamed other)
		{
			return this.id == other.Id;
		}

		/// <summary>
		/// Resolves to Equals(Addition), so it compares id, selection, the required flag, name and
		/// comment with the backup; with no backup set it returns false.
		/// </summary>
		public virtual bool Equals()
		{
			return Equals(backup);
		}
		#endregion

		public override string ToString()
		{
			return name;
		}

		public void SetBackup(ref Addition backup)
		{
			this.backup = backup;
		}

		public virtual object Clone()
		{
			// IsSelected is assigned after Comment, so cloning an unselected item yields an empty
			// comment; AlternativeId, Unsaved, IsTemporary, LongId and the backup are not copied.
			return new Addition
			{
				Id = this.Id,
				Name = this.Name,
				Comment = this.Comment,
				IsCommentRequired = this.IsCommentRequired,
				IsSelected = this.IsSelected
			};
		}

		public bool Equals(Addition other)
		{
			if (other == null)
				return false;

			if (!id.Equals(other.id))
				return false;

			if (!this.IsSelected.Equals(other.IsSelected))
				return false;

			if (!this.IsCommentRequired.Equals(other.IsCommentRequired))
				return false;

			if ((name != null && other.name == null) ||
				(name == null && other.name != null) ||
				(name != null && other.name != null && string.Compare(name, other.name, StringComparison.Ordinal) != 0))
				return false;

			if ((comment != null && other.comment == null) ||
				(comment == null && other.comment != null) ||
				(comment != null && other.comment != null && string.Compare(comment, other.comment, StringComparison.Ordinal) != 0))
				return false;

			return true;
		}
	}
}

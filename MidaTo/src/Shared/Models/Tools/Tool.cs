/*
 * Holds two bindable models, a tool record and its category, whose setters go through the
 * inherited SetProperty so each change can raise a change notice. Both classes compare and test
 * equality by id alone, so other fields do not affect sorting or matching. A tool's move log can
 * come in as a string array or as a plain string, and MoveLogString turns either one into a single
 * display text.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.Tools
{
	/// <summary>
	/// A tool item; identity and ordering go by id.
	/// </summary>
	public class Tool : BaseINamed
	{
		/// <summary>
		/// The overridden members read and write the alternativeId, id, logicSelected and name
		/// fields, which are not declared here and so come from BaseINamed.
		/// </summary>
		public override string AlternativeId
		{
			get { return alternativeId; }
			set { SetProperty(ref alternativeId, value); }
		}

		public override int Id
		{
			get { return id; }
			set { SetProperty(ref id, value); }
		}

		public override bool LogicAttributeIsSelected
		{
			get { return logicSelected; }
			set { SetProperty(ref logicSelected, value); }
		}

		public override string Name
		{
			get { return name; }
			set { SetProperty(ref name, value); }
		}

		string internalNumber;
		public string InternalNumber
		{
			get { return internalNumber; }
			// Raises the change notice with the property name, so bindings to InternalNumber
			// are updated.
			set { SetProperty(ref internalNumber, value, nameof(InternalNumber)); }
		}

		Location location;
		public Location Location
		{
			get { return location; }
			set { SetProperty(ref location, value); }
		}

		ToolCategory category;
		public ToolCategory Category
		{
			get { return category; }
			set { SetProperty(ref category, value); }
		}

		string deliveredBy;
		public string DeliveredBy
		{
			get { return deliveredBy; }
			set { SetProperty(ref deliveredBy, value); }
		}

		string retrievedBy;
		public string RetrievedBy
		{
			get { return retrievedBy; }
			set { SetProperty(ref retrievedBy, value); }
		}

		DateTime? retrievedDate;
		public DateTime? RetrievedDate
		{
			get { return retrievedDate; }
			set { SetProperty(ref retrievedDate, value); }
		}

		string comment;
		public string Comment
		{
			get { return comment; }
			set { SetProperty(ref comment, value); }
		}

		string[] moveLog;

		[JsonIgnore]
		public string MoveLogString
		{
			get
			{
				// An array log is joined with newlines, each entry after the first trimmed of
				// spaces; otherwise the plain string form is used, then an empty string.
				if (moveLog?.Length > 0)
				{
					// Aggregate joins the entries pairwise and trims only the right-hand entry of
					// each pair, so the array {" x", " y "} gives " x\ny" and a single entry is
					// returned as it stands.
					return moveLog.Aggregate((a, b) => a + "\n" + b.Trim(' '));
				}
				else if (!string.IsNullOrEmpty(MoveLogStr))
				{
					return MoveLogStr;
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Takes the raw JSON value named MoveLog in whatever shape it has; the typed MoveLog array
		/// is marked JsonIgnore, so this is the only member bound to that name.
		/// </summary>
		[JsonProperty("MoveLog")]
		public object MoveLogJson { get; set; }

		/// <summary>
		/// Used only when the move log array is null or empty.
		/// </summary>
		public string MoveLogStr { get; set; }

		[JsonIgnore]
		public string[] MoveLog
		{
			get { return moveLog; }
			set { SetProperty(ref moveLog, value); }
		}

		DateTime? purchasedDate;
		public DateTime? PurchasedDate
		{
			get { return purchasedDate; }
			set { SetProperty(ref purchasedDate, value); }
		}

		string purchasedPlace;
		public string PurchasedPlace
		{
			get { return purchasedPlace; }
			set { SetProperty(ref purchasedPlace, value); }
		}

		string linkToDocuments;
		public string LinkToDocuments
		{
			get { return linkToDocuments; }
			set { SetProperty(ref linkToDocuments, value); }
		}

		string pictureUrl;
		public string PictureUrl
		{
			get { return pictureUrl; }
			set { SetProperty(ref pictureUrl, value); }
		}




		#region IComparable implementation
		public override int CompareTo(INamed other)
		{
			// A null argument returns -1, so this tool sorts before null.
			if (other == null)
				return -1;

			// Only ids are compared: a tool with id 3 sorts before one with id 7, whatever their
			// names.
			return id.CompareTo(other.Id);
		}
		#endregion

		#region IEquatable implementation
		public override bool Equals(INamed other)
		{
			if (other == null)
				return false;

			// Tools with equal ids are equal even if every other field differs.
			return id.Equals(other.Id);
		}
		#endregion
	}

	/// <summary>
	/// A tool category; identity and ordering go by id.
	/// </summary>
	public class ToolCategory : BaseINamed
	{
		public override string AlternativeId
		{
			get { return alternativeId; }
			set { SetProperty(ref alternativeId, value); }
		}

		public override int Id
		{
			get { return id; }
			set { SetProperty(ref id, value); }
		}

		public override bool LogicAttributeIsSelected
		{
			get { return logicSelected; }
			set { SetProperty(ref logicSelected, value); }
		}

		public override string Name
		{
			get { return name; }
			set { SetProperty(ref name, value); }
		}

		bool isEmpty;
		public bool IsEmpty
		{
			get { return isEmpty; }
			set
			{
				SetProperty(ref isEmpty, value);
			}
		}

		#region IComparable implementation
		/// <summary>
		/// Unlike Tool, other is not checked for null here, so a null argument throws.
		/// </summary>
		public override int CompareTo(INamed other)
		{
			return id.CompareTo(other.Id);
		}
		#endregion

		#region IEquatable implementation
		public override bool Equals(INamed other)
		{
			// As in CompareTo, a null argument throws here when Id is read.
			return id == other.Id;
		}
		#endregion

		public override string ToString()
		{
			// Returns the name field unchanged, which may be null.
			return name;
		}
	}
}

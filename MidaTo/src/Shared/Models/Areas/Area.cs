/*
 * Bindable area record that, like the allowance model, compares and orders by Id only and prints
 * as its name; it also keeps the id of the sub-project it belongs to.
 */
using System;

using Newtonsoft.Json;

using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Areas
{
    public class Area : BindableBase, INamed, IEquatable<INamed>, IComparable<INamed>, ITemporary
    {
		int id;
		string name;
		string alternativeId;
		bool logicAttributeIsSelected;

		public int Id
		{
			get { return id; }
			set { SetProperty(ref id, value); }
		}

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

		/// <summary>
		/// Write-only: only the id of the given sub-project is kept, in SubProjectId, and a null
		/// value throws when its Id is read.
		/// </summary>
		public SubProject SubProject
		{
			set { SubProjectId = value.Id; }
		}

		/// <summary>
		/// JsonIgnore keeps Json.NET from reading or writing this directly, so it is filled through
		/// the SubProject setter or by direct assignment.
		/// </summary>
		[JsonIgnore]
		public int SubProjectId { get; set; }

        public bool HasAreas { get; set; }

        public bool IsTemporary { get; set; }
        public long LongId { get; set; }

        public int CompareTo(INamed other)
        {
            return id.CompareTo(other.Id);
        }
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

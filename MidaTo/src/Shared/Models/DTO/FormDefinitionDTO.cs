/*
 * Turns a FormDefinition into a flat row that SQLite can store. The parameterless constructor lets
 * sqlite-net create instances when reading rows. The copying constructor takes each scalar field
 * across and writes the two nested collections out as JSON strings.
 */
using SQLite;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Forms;
using System;
using System.Runtime.CompilerServices;

namespace MidaTo.Shared.Models.DTO
{
	/// <summary>
	/// Form definition row; the element and email collections are stored as JSON text.
	/// </summary>
	public class FormDefinitionDTO
	{
		#region Properties

		/// <summary>
		/// Id is copied from the definition rather than generated, so two definitions with the same
		/// Id map to the same key.
		/// </summary>
		[PrimaryKey]
		public int Id { get; set; }


		public string Name { get; set; }

		public string Description { get; set; }

		public string Headline { get; set; }

		public DateTime Date { get; set; }

		public string DocumentNumber { get; set; }

		public string PreparedBy { get; set; }

		public string ApprovedBy { get; set; }

		/// <summary>
		/// ApprovedDate is text, unlike Date, and is copied as is without parsing.
		/// </summary>
		public string ApprovedDate { get; set; }

		public bool Archived { get; set; }

		public int Revision { get; set; }

		public int FormDefinitionCategoryId { get; set; }

		public bool ShowToAll { get; set; }

		public bool AllowGPStracking { get; set; }

		public bool ShowSubjectField { get; set; }

		public string Emails { get; set; }

		public string Elements { get; set; }
		#endregion

		#region Constructor / Destructor

		public FormDefinitionDTO()
		{

		}

		/// <summary>
		/// Every member is read from definition directly, so a null argument throws on the first
		/// assignment.
		/// </summary>
		public FormDefinitionDTO(FormDefinition definition)
		{
			this.Id = definition.Id;
			this.Name = definition.Name;
			this.Description = definition.Description;
			this.Headline = definition.Headline;
			this.Date = definition.Date;
			this.DocumentNumber = definition.DocumentNumber;
			this.PreparedBy = definition.PreparedBy;
			this.ApprovedBy = definition.ApprovedBy;
			this.ApprovedDate = definition.ApprovedDate;
			this.Archived = definition.Archived;
			this.Revision = definition.Revision;
			this.FormDefinitionCategoryId = definition.FormDefinitionCategoryId;
			this.ShowToAll = definition.ShowToAll;
			// A missing GPS setting is stored as false.
			this.AllowGPStracking = definition.AllowGPStracking.HasValue ? definition.AllowGPStracking.Value : false;
			this.ShowSubjectField = definition.ShowSubjectField;

			// Serialized so the nested collections fit into single string columns.
			this.Elements = JsonConvert.SerializeObject(definition.Elements);
			// A null Emails collection becomes the JSON text null, not an empty array.
			this.Emails = JsonConvert.SerializeObject(definition.Emails);
		}

		#endregion
	}
}

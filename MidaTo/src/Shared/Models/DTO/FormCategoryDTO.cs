/*
 * Flattens a form category into a SQLite row, storing its parent id, a caller-chosen type and its
 * form definitions as a JSON list of id and name pairs.
 */
using SQLite;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace MidaTo.Shared.Models.DTO
{
	public class FormCategoryDTO
	{
		#region Properties

		/// <summary>
		/// The auto-incremented Index is the key, so Id need not be unique.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		public int Index { get; set; }


		public int Id { get; set; }

		public string Name { get; set; }

		public int Type { get; set; }

		public int AmountOfForms { get; set; }

		public int AmountOfTemporaryForms { get; set; }

		public int ParentId { get; set; }

		public string FormDefinitions { get; set; }

		#endregion

		#region Constructor / Destructor

		public FormCategoryDTO()
		{

		}

		public FormCategoryDTO(FormCategory category, int parentId, int type)
		{
			this.Id = category.Id;
			this.Name = category.Name;
			this.Type = type;
			this.AmountOfForms = category.AmountOfForms;
			this.AmountOfTemporaryForms = category.AmountOfTemporaryForms;
			this.ParentId = parentId;
			// Each definition becomes a Key and Value object, so definitions 3 "A" and 5 "B" give
			// [{"Key":3,"Value":"A"},{"Key":5,"Value":"B"}]; FormDefinitions must not be null.
			this.FormDefinitions = JsonConvert.SerializeObject(category.FormDefinitions.Select(x => new KeyValuePair<int, string>(x.Id, x.Name)));
		}

		#endregion
	}
}

/*
 * Holds a bindable record of a set of tools, a location, a date and a comment, with each property
 * stored through SetProperty.
 */
using System;
using System.Collections.Generic;

namespace MidaTo.Shared.Models.Tools
{
	public class MoveTools : BindableBase
	{
		List<Tool> toolsCollection;
		public List<Tool> ToolsCollection
		{
			get { return toolsCollection; }
			set { SetProperty(ref toolsCollection, value); }
		}

		Location location;
		public Location Location
		{
			get { return location; }
			set { SetProperty(ref location, value); }
		}

		DateTime date;
		public DateTime Date
		{
			get { return date; }
			set { SetProperty(ref date, value); }
		}

		string comment;
		public string Comment
		{
			get { return comment; }
			set { SetProperty(ref comment, value); }
		}

		/// <summary>
		/// A new record starts at the current local time with an empty, non-null tool list.
		/// </summary>
		public MoveTools()
		{
			date = DateTime.Now;
			toolsCollection = new List<Tool>();
		}
	}
}

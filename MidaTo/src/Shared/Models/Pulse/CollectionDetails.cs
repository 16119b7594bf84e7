/*
 * Per-collection synchronization details: a sync timestamp held in a mutable reference wrapper, a
 * lock object created for each instance, and a callback. UpdateItem lists which collection types
 * changed at a given timestamp.
 */
using System;
using System.Collections.Generic;

namespace MidaTo.Shared.Models.Pulse
{
	public class CollectionDetails
	{
		public RefDateTime SyncTime { get; set; }
		public object ObjLock { get; set; }
		public Action Action { get; set; }

		public CollectionDetails()
		{
			ObjLock = new object();
		}
	}

	/// <summary>
	/// Wraps a DateTime in a reference type so that every holder of one instance sees Update's
	/// change. The implicit conversion from DateTime always creates a new wrapper.
	/// </summary>
	public class RefDateTime
	{
		private DateTime localT;
		public RefDateTime(DateTime t) { localT = t; }
		public static implicit operator RefDateTime(DateTime t) { return new RefDateTime(t); }
		public static implicit operator DateTime(RefDateTime rt) { return rt.localT; }

		public override string ToString()
		{
			return localT.ToString();
		}

		internal void Update(DateTime d)
		{
			localT = d;
		}
	}

	public class UpdateItem
	{
		public DateTimeOffset UpdateDateTimeStamp { get; set; }
		public List<CollectionType> ObjectsToBeUpdated { get; set; }
		public bool UserObjectUpdate { get; set; }
	}
}

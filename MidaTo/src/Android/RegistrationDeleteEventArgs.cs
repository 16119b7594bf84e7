/*
 * Event data holding a group position, a child position and a flat position, which are set once in
 * the constructor and are read-only afterwards.
 */
using System;

namespace MidaTo.Android
{
	public class RegistrationDeleteEventArgs : EventArgs
	{
		public int GroupPosition { get; private set; }
		public int ChildPosition { get; private set; }
		public int Position { get; private set; }

		public RegistrationDeleteEventArgs(int groupPosition, int childPosition, int position)
		{
			GroupPosition = groupPosition;
			ChildPosition = childPosition;
            Position = position;
		}
	}
}

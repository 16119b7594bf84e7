/*
 * Event data for a finished load, carrying only whether that load ended with an error.
 */
using System;

namespace MidaTo.Shared.ViewModels
{
    public class LoadedEventArgs : EventArgs
    {
		private bool hasError;
		public bool HasError
		{
			get
			{
				return this.hasError;
			}
		}

		public LoadedEventArgs()
		{
		}

		public LoadedEventArgs(bool hasEr)
		{
			this.hasError = hasEr;
		}
	}
}

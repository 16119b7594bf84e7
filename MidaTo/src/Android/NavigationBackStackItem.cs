using System;
using System.Collections.Generic;
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Pages;
using Vector.Xamarin;

namespace MidaTo.Android
{
	/// <summary>
	/// Stores one entry of the page history: the page type, the page's saved fragment state, its
	/// adapters, its title, its parameter and its named callbacks. The page instance is created
	/// from Type on demand.
	/// </summary>
	public class NavigationBackStackItem
	{
		public Type Type { get; private set; }
		public ICancelablePage CancelablePage { get; private set; }
		public Dictionary<string,Delegate> Callbacks { get; }
		public global::Android.Widget.IListAdapter Adapter { get; set; }
		public global::AndroidX.RecyclerView.Widget.RecyclerView.Adapter RecyclerAdapter { get; set; }
		public global::AndroidX.Fragment.App.Fragment.SavedState SaveState { get; set; }
		public object Parameter { get; set; }
		public string Title { get; set; }

		public Shared.ViewModels.IPushListener PushListener { get; set; }

		public NavigationBackStackItem(Type type)
		{
			Callbacks = new Dictionary<string, Delegate>();
			Type = type;
		}

		public object Activate(Type type)
		{
			Type = type;

			return Activate();
		}

		public object Activate()
		{
			// Each call makes a new instance through the type's parameterless constructor, so an
			// earlier instance is not reused.
			var page = Activator.CreateInstance(Type);
			// Stays null when the page does not implement ICancelablePage.
			CancelablePage = page as ICancelablePage;
			return page;
		}
	}
}

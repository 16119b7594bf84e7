/*
 * Makes a page from a back-stack entry and then records the entry, so an entry is never added when
 * making its page throws.
 */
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
	public class BackStack : List<NavigationBackStackItem>
	{
		public object AddActivate(NavigationBackStackItem backStackItem)
		{
			var page = backStackItem.Activate();
			Add(backStackItem);
			return page;
		}
	}
}

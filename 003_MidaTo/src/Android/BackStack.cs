using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MidaTo.Android.Pages;
using Vector.Xamarin;

namespace MidaTo.Android
{
	public class BackStack : List<NavigationBackStackItem>
	{
		/// <summary>
		/// Activates before adding, so a constructor that throws leaves the stack unchanged.
		/// </summary>
		public object AddActivate(NavigationBackStackItem backStackItem)
		{
			var page = backStackItem.Activate();
			Add(backStackItem);
			return page;
		}
	}
}

/*
 * Keeps a shared pool of detached views for reuse, one list per view type. Views are pushed with
 * AddScrapedView and popped last-in-first-out by PullScrapedView, which returns null when that
 * type's list is empty. Only types 0 and 1 exist; any other index throws.
 */
using System.Collections.Generic;

using global::Android.App;
using global::Android.Content;
using global::Android.Widget;
using global::Android.Views;

using MidaTo.Shared.Models;

namespace MidaTo.Android
{
	public static class OverviewAdapterBasket
	{
		static List<View>[] scrapedViews;
		static object lockObject = new object();
		
		static OverviewAdapterBasket()
		{
		    // The pool has two lists, so valid type arguments are 0 and 1.
		    int Count = 2;
			OverviewAdapterBasket.scrapedViews = new List<View>[Count];
			
			for (int i = 0; i < Count; i++) {
				scrapedViews[i] = new List<View>();
			}
		}

		public static void AddScrapedView(View view , int type)
		{
			lock (lockObject) {
				scrapedViews [type].Add (view);
			}
		}
		
		public static View PullScrapedView (int type)
		{
			lock (lockObject) {
				var views = scrapedViews [type];
				var count = views.Count;

				if (count > 0) {
					// Taking the last element avoids shifting the rest of the list.
					var index = count - 1;
					var view = views [index];
					views.RemoveAt (index);
					return view;
				}

				return null;
			}
		}
		
		public static void Clear ()
		{
		    for (int length = OverviewAdapterBasket.scrapedViews.Length, i = 0; i < length; i++) {
				scrapedViews [i].Clear ();
			}
		}
	}
}

/*
 * Feeds an expandable menu list. Each group row is one entry of the source list, and its child
 * rows are that entry's sub-entries. Group rows show an SVG icon, a title and a notification
 * count, and each icon is loaded once and then cached by its name. Child rows keep their views in
 * a holder stored in the view's Tag, so a recycled row skips the FindViewById lookups. When the
 * source is an ObservableCollection, any change to it reruns the row-building calls on the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using global::Android.App;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Net;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Text.Method;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.Models.Menu;
using MidaTo.Shared.ViewModels;
using XamSvg;

namespace MidaTo.Android
{
	public class LeftMenuAdapter : BaseExpandableListAdapter
	{
		/// <summary>
		/// The caller's list is stored by reference, not copied, so rows always show its current
		/// contents and its change events reach this adapter.
		/// </summary>
		private IList<Instance> source;
		private bool showArrows;
		private Context context;
		private LayoutInflater inflater;

		/// <summary>
		/// Loaded once and shared by every child row.
		/// </summary>
		private XamSvg.SvgBitmapDrawable rightArrow;
		/// <summary>
		/// Cache keyed by icon name. A missing icon is stored as the "noicon" drawable under the
		/// requested name, so the failed load is not retried on later binds.
		/// </summary>
		private Dictionary<string, XamSvg.SvgBitmapDrawable> icons = new Dictionary<string, XamSvg.SvgBitmapDrawable>();

		public LeftMenuAdapter(Context context, IList<Instance> source, bool showSubmenuItemArrows = true)
		{
			this.context = context;
			this.source = source;
			showArrows = showSubmenuItemArrows;
			inflater = (LayoutInflater)this.context.GetSystemService(Context.LayoutInflaterService);
			icons = new Dictionary<string, XamSvg.SvgBitmapDrawable>();
			rightArrow = XamSvg.SvgFactory.GetDrawable(context, "arrow_right");
			SubscribeForCollectionChange();
		}

		/// <summary>
		/// Rows are built straight from the source by position, so no Java object is handed out for
		/// children or groups.
		/// </summary>
		public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
		{
			return null;
		}

		public override long GetChildId(int groupPosition, int childPosition)
		{
			// Ids are plain positions, which matches HasStableIds returning false.
			return childPosition;
		}

		public override int GetChildrenCount(int groupPosition)
		{
			// A group whose SubInstances is null counts as having zero children.
			var subInstances = this.source[groupPosition].SubInstances;
			if (this.source[groupPosition].SubInstances != null)
			{
				return subInstances.Count;
			}
			return 0;
		}

		public override Java.Lang.Object GetGroup(int groupPosition)
		{
			return null;
		}

		public override int GroupCount
		{
			get
			{
				return this.source.Count;
			}
		}

		public override long GetGroupId(int groupPosition)
		{
			return groupPosition;
		}

		public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
		{
			var rowData = this.source[groupPosition];

			if (convertView == null)
			{
				convertView = inflater.Inflate(Resource.Layout.MenuDrawer_MainItem, null);
				// -1 is MATCH_PARENT, so the row spans the list's width at a fixed height of 80dp.
				convertView.LayoutParameters = new AbsListView.LayoutParams(-1, ValueConverterManager.DpToPx(80));
			}

			// The root of MenuDrawer_MainItem must be a MidaToMenuItem, or item is null.
			var item = convertView as MidaToMenuItem;
			XamSvg.SvgBitmapDrawable imageDrawable = null;
			if (!icons.TryGetValue(rowData.IconName, out imageDrawable))
			{
				imageDrawable = XamSvg.SvgFactory.GetDrawable(context, rowData.IconName);
				if (imageDrawable == null)
				{
					imageDrawable = XamSvg.SvgFactory.GetDrawable(context, "noicon");
				}
				if (!icons.ContainsKey(rowData.IconName))
				{
					icons.Add(rowData.IconName, imageDrawable);
				}
			}
			item.ImageView.ImageDrawable = imageDrawable;
			item.Title = rowData.Name;
			item.NotificationCount = rowData.NotificationCount;

			return convertView;
		}

		public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
		{
			MenuAdapterGroupItemHolder itemHolder = null;
			// Children are indexed by position inside their group's SubInstances, in the same
			// order that GetChildrenCount counts them.
			SubInstance rowData = this.source[groupPosition].SubInstances[childPosition];
			if (convertView == null)
			{
				convertView = inflater.Inflate(Resource.Layout.MenuDrawer_SubItem, null);
				// Child rows are a fixed 52dp high.
				convertView.LayoutParameters = new AbsListView.LayoutParams(-1, ValueConverterManager.DpToPx(52));
				itemHolder = new MenuAdapterGroupItemHolder();
				itemHolder.proBadgeContainerView = convertView.FindViewById<FrameLayout>(Resource.Id.proBadgeContainer);
				itemHolder.txtTitle = convertView.FindViewById<MidaToTextView>(Resource.Id.txtTitle);
				itemHolder.arrowImageView = convertView.FindViewById<XamSvg.SvgImageView>(Resource.Id.arrowImageView);

				// The tablet margin is set only when the view is inflated, because a recycled view
				// keeps its layout parameters.
				if (DeviceManager.IsTablet)
				{
					ViewGroup.MarginLayoutParams layoutParams = itemHolder.arrowImageView.LayoutParameters as ViewGroup.MarginLayoutParams;
					layoutParams.RightMargin = ValueConverterManager.DpToPx(21);
				}

				// The holder stored here is what the else branch reads back when the view is
				// reused.
				convertView.Tag = itemHolder;
			}
			else
			{
				itemHolder = (MenuAdapterGroupItemHolder)convertView.Tag;
			}
			// FeatureLevel is a flag set, so the Pro badge shows whenever the Pro flag is among
			// the flags, even if other flags are set too.
			itemHolder.proBadgeContainerView.Visibility = rowData.FeatureLevel.HasFlag(MenuLevel.Pro) ? ViewStates.Visible : ViewStates.Gone;
			itemHolder.txtTitle.Text = rowData.Name;
			itemHolder.arrowImageView.ImageDrawable = rightArrow;
			// Recycled views may have had either visibility, so visibility is set on every bind.
			itemHolder.arrowImageView.Visibility = showArrows ? ViewStates.Visible : ViewStates.Gone;
			return convertView;
		}

		private void SubscribeForCollectionChange()
		{
			var observable = this.source as ObservableCollection<Instance>;

			if (observable != null)
			{
				// Removing the handler before adding it keeps a single subscription even if this
				// method runs more than once.
				observable.CollectionChanged -= this.OnMenuCollectionChanged;
				observable.CollectionChanged += this.OnMenuCollectionChanged;
			}
		}

		private void OnMenuCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// The refresh is posted to the UI thread. If the context is not a
			// MidaToActivityBase, changes stay hidden until something else notifies.
			if (this.context is Pages.MidaToActivityBase)
			{
				((Pages.MidaToActivityBase)this.context).RunOnUiThread(new Action(() =>
				{
					this.NotifyDataSetChanged();
				}));
			}
		}

		public override bool HasStableIds
		{
			get { return false; }
		}

		public override bool IsChildSelectable(int groupPosition, int childPosition)
		{
			return true;
		}
	}

	/// <summary>
	/// Per-row view references for child rows, kept in convertView.Tag. It derives from
	/// Java.Lang.Object so it can be stored as a Tag.
	/// </summary>
	public class MenuAdapterGroupItemHolder : Java.Lang.Object
	{
		public FrameLayout proBadgeContainerView;
		public MidaToTextView txtTitle;
		public XamSvg.SvgImageView arrowImageView;
		public int position;
	}

	public class MenuAdapterItemHolder : Java.Lang.Object
	{
		public MidaToTextView txtTitle;
		public int position;
	}
}

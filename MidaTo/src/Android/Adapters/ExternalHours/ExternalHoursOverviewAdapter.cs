/*
 * Fills list rows for work-hour entries (WHItem), showing date, time span, hours, an optional
 * activity, an optional comment button and nested machine-hour rows. GetView stores a WHExtSignTag
 * on the row and on its comment frame, and registers the adapter itself as their click listener.
 * OnClick reads that tag back and raises ItemClicked or CommentClicked with the row position. The
 * elevated flag switches the header from an absence/work-hours label to the employee name.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.ExternalHours;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Adapters.ExternalHours
{
	/// <summary>
	/// Carries the row position and the intended action on a view's Tag, so one OnClick can tell
	/// which row and which action was tapped; it derives from Java.Lang.Object so it can be stored
	/// in View.Tag.
	/// </summary>
	public class WHExtSignTag : Java.Lang.Object
	{
		public int Position { get; set; }
		public WHExtSignAction Action { get; set; }
	}

	public class ExternalHoursOverviewAdapter : MonoAdapter<WHItem>, View.IOnClickListener
	{
		private readonly int item_resource_id;
		/// <summary>
		/// Overwritten for every machine while a row's machine list is built; it holds the last
		/// machine bound.
		/// </summary>
		private MachineCompact mSource;
		/// <summary>
		/// When true, the row header shows the employee name instead of the absence/work-hours
		/// label.
		/// </summary>
		private bool elevated;

		public event OnItemClicked ItemClicked;
		public event OnItemClicked CommentClicked;
		public ExternalHoursOverviewAdapter(Context context, IList<WHItem> source, bool elevated = false, int item_resource_id = Resource.Layout.adapter_item_external_swh)
			: base(context, source)
		{
			this.elevated = elevated;
			this.item_resource_id = item_resource_id;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			WHItem item = objects[position];
			View view = convertView;
			// Tracks whether convertView was recycled, so that only a reused row has its old
			// machine rows removed.
			var reusing = true;

			if (view == null)
			{
				view = inflater.Inflate(item_resource_id, null);
				reusing = false;
			}
			var background = view.FindViewById<LinearLayout>(Resource.Id.external_item_bg);
			// A selected row is highlighted with the main control colour and its checkbox is
			// checked; unselected rows are reset to transparent, because a recycled view may carry
			// the old state.
			background.SetBackgroundColor(item.IsSelected ? new Color(ContextCompat.GetColor(context, Resource.Color.main_control_color)) : Color.Transparent);

			view.FindViewById<MidaToCheckBox>(Resource.Id.external_item_cb_select).Checked = item.IsSelected;

			var day = DateTimeHelper.GetDayName(item.Date);			

			// Caps the abbreviation at three characters without running past a shorter name;
			// "Monday" becomes "Mon", and a two-letter name is kept whole.
			var len = Math.Min(3, day.Length);

			view.FindViewById<MidaToTextView>(Resource.Id.external_item_lbl_month).Text = $"{DateTimeHelper.GetDayName(item.Date).Substring(0, len)}, {TimeHelper.DisplayDateFormat(item.Date)}";

			view.FindViewById<MidaToTextView>(Resource.Id.external_item_lbl_time).Text = $"{TimeHelper.DisplayTimeFormat24(item.From)} - {TimeHelper.DisplayTimeFormat24(item.To)}";

			var nudth = view.FindViewById<MidaToTextView>(Resource.Id.external_item_lbl_header);

			if (!elevated)
			{
				nudth.Text = item.IsAbsence ? LocalizationManager.Translate("AbsenceHeader") : LocalizationManager.Translate("WorkhoursHeader");
			}
			else
			{
				nudth.Text = item.EmployeeName;
			}


			// Total hours are formatted to two decimals plus the translated short unit, so 7.5
			// hours gives "7.50" followed by that unit.
			view.FindViewById<MidaToTextView>(Resource.Id.external_item_lbl_hours).Text = $"{item.Hours.TotalHours:0.00}{LocalizationManager.Translate("H_Short")}";

			var llMachines = view.FindViewById<LinearLayout>(Resource.Id.ll_external_item_machines);

			var count = item.Machines?.Count ?? 0;
			

			// A recycled row still holds the machine rows of the item it showed before; clearing
			// them keeps them from piling up.
			if (reusing)
				llMachines.RemoveAllViews();

			// Handling Machine hours.
			if (item.Machines != null && count > 0 && Shared.RegistrationRules.Instance.MachineHours)
			{
				// The machine list is shown only when the item has at least one machine and the
				// MachineHours registration rule is on.
				llMachines.Visibility = ViewStates.Visible;
				for (int i = 0; i < count; i++)
				{
					mSource = item.Machines[i];
					var itemView = inflater.Inflate(Resource.Layout.adapter_item_machine_import, null);
					itemView.FindViewById<MidaToTextView>(Resource.Id.item_machine_import_lbl_name).Text = mSource.Name;
					itemView.FindViewById<MidaToTextView>(Resource.Id.item_machine_import_lbl_hours).Text = $"{mSource.MachineTime.TotalHours:0.00}{ViewModelBase.StringService.H}";
					llMachines.AddView(itemView);
				}
			}
			else
				llMachines.Visibility = ViewStates.Gone;

			// Handling Activity
			var lblActivity = view.FindViewById<MidaToTextView>(Resource.Id.external_item_lbl_activity);
			if (item.ActivityVisible)
			{
				lblActivity.Visibility = ViewStates.Visible;
				lblActivity.Text = item.Activity;
			}
			else
				lblActivity.Visibility = ViewStates.Gone;
			
			var comment = view.FindViewById<FrameLayout>(Resource.Id.external_comment_bg);
		

			// The tag is rebuilt on every bind because a recycled view may now stand for a
			// different position.
			view.Tag = new WHExtSignTag { Position = position, Action = WHExtSignAction.Select };
			view.SetOnClickListener(this);

			if (item.CommentVisible)
			{
				comment.Visibility = ViewStates.Visible;
				comment.Tag = new WHExtSignTag { Position = position, Action = WHExtSignAction.ViewComment };
				comment.SetOnClickListener(this);
			}
			else
				comment.Visibility = ViewStates.Gone;
			
			// Hides the attribute container when neither the activity nor the comment is shown.
			view.FindViewById<LinearLayout>(Resource.Id.ll_external_item_attribute).Visibility = item.ActivityVisible || item.CommentVisible ? ViewStates.Visible : ViewStates.Gone;

			return view;

		}

		public void OnClick(View v)
		{
			// Tags are set only in GetView; a view without one is ignored.
			var tag = (WHExtSignTag)v.Tag;

			if (tag == null)
				return;

			switch (tag.Action)
			{
				case WHExtSignAction.Select:
					ItemClicked?.Invoke(tag.Position);
					break;
				case WHExtSignAction.ViewComment:
					CommentClicked?.Invoke(tag.Position);
					break;
			}
		}
	}
}

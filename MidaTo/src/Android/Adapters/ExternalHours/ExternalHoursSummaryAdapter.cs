using System.Collections.Generic;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.Models.ExternalHours;

namespace MidaTo.Android.Adapters.ExternalHours
{
    /// <summary>
    /// Summary list with two row kinds: normal hour rows and generic title and description rows.
    /// </summary>
    public class ExternalHoursSummaryAdapter : MonoAdapter<WHSummaryItem>
	{
		WHSummaryItem source;
		public ExternalHoursSummaryAdapter(Context context, IList<WHSummaryItem> source, bool elevatedUser = false) : base(context, source)
		{
			this.elevatedUser = elevatedUser;
		}

		private bool elevatedUser = false;

		/// <summary>
		/// Two types are declared; convertView is reused for normal rows only when it has the normal row layout;
		/// generic rows are always inflated fresh.
		/// </summary>
		public override int ViewTypeCount => 2;

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View result = convertView;

			source = objects[position];

			// A normal row may receive a convertView first inflated for a generic row; such a
			// view lacks the normal row ids and is inflated anew.
			if (source.NormalItem)
			{
				if (result == null || result.FindViewById<MidaToTextView>(Resource.Id.txt_swh_sum_user_name) == null)
				{
					result = inflater.Inflate(Resource.Layout.adapter_item_external_sum, null);
				}

				var userName = result.FindViewById<MidaToTextView>(Resource.Id.txt_swh_sum_user_name);
				// Users with elevated rights see whose hours each row sums up; others see no name.
				if (elevatedUser)
				{
					userName.Visibility = ViewStates.Visible;
					userName.Text = objects[position].UserName;
				}
				else
					userName.Visibility = ViewStates.Gone;


				// Hours are shown with two decimals, e.g. 7.5 becomes "7.50 " and the short hours
				// unit.
				result.FindViewById<MidaToTextView>(Resource.Id.txt_swh_sum_hours).Text = $"{source.HoursWorked:0.00} {LocalizationManager.Translate("H_Short")}";

				var mchName = result.FindViewById<MidaToTextView>(Resource.Id.txt_swh_sum_machine_name);
				var mchTime = result.FindViewById<MidaToTextView>(Resource.Id.txt_swh_sum_machine_time);
				var mchBg = result.FindViewById<View>(Resource.Id.swh_sum_item_machine_import_bg);

				// The machine part is shown or hidden on each bind, so a recycled row follows the
				// current MachineHours rule.
				if (Shared.RegistrationRules.Instance.MachineHours)
				{
					mchBg.Visibility = ViewStates.Visible;
					mchName.Visibility = mchTime.Visibility = ViewStates.Visible;
					mchTime.Text = $"{source.MachineHoursUsed:0.00} {LocalizationManager.Translate("H_Short")}";
				}
				else {
					mchBg.Visibility = ViewStates.Gone;
					mchName.Visibility = mchTime.Visibility = ViewStates.Gone;
				}
	
			}
			else
			{
				// Generic rows are inflated on every call, so convertView is never reused for
				// them.
				result = inflater.Inflate(Resource.Layout.adapter_item_external_sum_generic, null);	
				result.FindViewById<MidaToTextView>(Resource.Id.txt_swh_sum_generic_title).Text = source.Title;
				result.FindViewById<MidaToTextView>(Resource.Id.txt_swh_sum_generic_description).Text = source.Description;
			}

			return result;
		}

	}
}

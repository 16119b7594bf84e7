/*
 * Lists smart card registrations, each row showing the project, an optional sub project, the local
 * registration date and time, and whether the registration was in or out. Rows use the
 * inflate-once pattern, with a holder of four text views kept in the view's Tag. Every field is
 * rewritten on each bind, including empty text when a project or sub project is missing, so a
 * recycled row shows nothing from its previous item.
 */
using System;
using System.Collections.Generic;

using global::Android.Content;
using global::Android.Widget;
using global::Android.Runtime;
using global::Android.Renderscripts;
using global::Android.Views;

using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.SmartCard;

using Java.Lang;

namespace MidaTo.Android.Adapters
{
    public class SmartCardRegistrationsAdapter : MonoAdapter<SmartCardRegistration>
    {
        public SmartCardRegistrationsAdapter(Context context, IList<SmartCardRegistration> source) : base(context, source)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            SmartCardRegistrationItemHolder holder = null;
            var item = objects[position];
            if (convertView == null)
            {
                // Create a view if it doesn't exist
                convertView = inflater.Inflate(Resource.Layout.listitem_smartcard, null);

                holder = new SmartCardRegistrationItemHolder();
                holder.projectNameTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.smartcard_project_name_textview);
                // The date view reuses the news date id, so the smart card layout must contain it.
                holder.dateTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.news_listitem_date_textview);
                holder.statusTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.smartcard_status_textview);
                holder.subprojectNameTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.smartcard_subproject_name_textview);

                convertView.Tag = holder;
            }
            else
            {
                holder = (SmartCardRegistrationItemHolder)convertView.Tag;
            }

            // A missing project gives empty text rather than leaving the previous value in a
            // recycled row.
            if (item.Project != null)
            {
                holder.projectNameTextView.Text = item.Project.Name;
            }
            else
            {
                holder.projectNameTextView.Text = string.Empty;
            }

            holder.subprojectNameTextView.Text = item.SubProject != null ? item.SubProject.Name : string.Empty;
            // Gone removes the sub project line's space entirely when there is none.
            holder.subprojectNameTextView.Visibility = item.SubProject != null ? ViewStates.Visible : ViewStates.Gone;

            // The stored date is converted to local time before formatting; a value already of
            // Local kind stays as it is, and an Unspecified one is treated as UTC.
            holder.dateTextView.Text = TimeHelper.DisplayDateFormatWithTime(item.Date.ToLocalTime());
            // The direction text is the translation of the "In" or "Out" key, chosen by
            // IsRegisteringIn.
            holder.statusTextView.Text = item.IsRegisteringIn ? LocalizationManager.Translate("In") : LocalizationManager.Translate("Out");

          
            return convertView;
        }
    }

    /// <summary>
    /// Holder for the four text views; it derives from Java.Lang.Object so it can sit in a View's
    /// Tag.
    /// </summary>
    public class SmartCardRegistrationItemHolder : Java.Lang.Object
    {
        public MidaToTextView projectNameTextView;
        public MidaToTextView subprojectNameTextView;
        public MidaToTextView dateTextView;
        public MidaToTextView statusTextView;
    }
}

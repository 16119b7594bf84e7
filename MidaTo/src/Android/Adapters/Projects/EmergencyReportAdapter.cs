/*
 * Shows an emergency report as one flat list built from two staff lists: people not yet accounted
 * for, then a header row, then those accounted for. GetItemViewType, ItemCount and GetStaffData
 * each encode where the header sits and must agree. Person rows show the name, company,
 * registration time and a selected or blank checkbox icon. Clicks on their holder become
 * PersonStateChanged and PersonItemClicked with the matching staff entry.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Views;
using MidaTo.Shared.Helpers;
using AndroidX.RecyclerView.Widget;

namespace MidaTo.Android.Adapters.Projects
{
    public class EmergencyReportAdapter : RecyclerView.Adapter
    {

		Context context;
		List<Shared.Models.EmergencyStaffList.Staff> notAccountedStaffList;
        List<Shared.Models.EmergencyStaffList.Staff> accountedStaffList;

		public EmergencyReportAdapter(Context context, List<Shared.Models.EmergencyStaffList.Staff> notAccountedStaff, List<Shared.Models.EmergencyStaffList.Staff> accountedStaff)
        {
			this.context = context;
            notAccountedStaffList = notAccountedStaff;
            accountedStaffList = accountedStaff;
        }

        /// <summary>
        /// View type 0 is a person row and 1 the header; a position that maps to no staff entry
        /// leaves the person row as it was.
        /// </summary>
        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            var type = GetItemViewType(position);
            switch (type)
            {
                case 0:
                    if (holder is PersonViewHolder personHolder)
                    {
                        var item = GetStaffData(position);
                        if (item != null)
                        {
                            // Builds "Last, First"; if only one part is present it is used alone,
                            // and with neither the name is empty. LastName "Doe" and Name "Ann"
                            // give "Doe, Ann".
                            string firstAndLastName = string.Empty;
                            if (!string.IsNullOrEmpty(item.LastName))
                            {
                                firstAndLastName += item.LastName;
                            }
                            if (!string.IsNullOrEmpty(item.Name))
                            {
                                if (!string.IsNullOrEmpty(item.LastName))
                                {
                                    firstAndLastName += ", " + item.Name;
                                }
                                else
                                {
                                    firstAndLastName = item.Name;
                                }
                            }
                            personHolder.NameTextView.Text = firstAndLastName;
                            personHolder.CompanyTextView.Text = item.CompanyName;
                            personHolder.TimeStampTextView.Text = TimeHelper.DisplayDateFormatWithTimeWithSeconds(item.RegistrationDate);

                            // Only a value of exactly true shows the marked icon; anything else
                            // shows the blank outline.
                            int checkImage = item.LogicAttributeIsSelected == true ? Resource.Drawable.ic_checkbox_marked_custom_project : Resource.Drawable.ic_checkbox_blank_outline_custom_projects;
                            personHolder.CheckImageView.SetSvg(context, checkImage);
                        }
                    }
                    break;

                case 1:
                    if (holder is HeaderViewHolder headerHolder)
                    {
                        headerHolder.TitleTextView.Text = LocalizationManager.Translate("AccountedFor");
                    }
                    break;
            }
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Any view type other than 0 inflates the header layout, but only types 0 and 1 get a
            // holder.
            var itemView = LayoutInflater.From(parent.Context).Inflate(viewType == 0
                ? Resource.Layout.emergency_report_person_item_view : Resource.Layout.emergency_report_header_item_view, parent, false);

            switch (viewType)
            {
                case 0:
                    PersonViewHolder viewHolder = new PersonViewHolder(itemView);
                    // Both handlers look the staff entry up again at click time instead of
                    // capturing it here, because the holder is reused for other positions.
                    viewHolder.IconClicked += (viewHolder, args) =>
                    {
                        // AdapterPosition is read at click time. A row without a position (-1)
                        // has no person, and the click is ignored.
                        var staff = GetStaffData(viewHolder.AdapterPosition);
                        if (staff == null)
                            return;
                        // Listeners receive the entry plus its current adapter position so they
                        // can refresh that row.
                        PersonStateChanged?.Invoke(staff, viewHolder.AdapterPosition);
                    };
                    viewHolder.ItemClicked += (viewHolder, args) =>
                    {
                        var staff = GetStaffData(viewHolder.AdapterPosition);
                        if (staff == null)
                            return;
                        PersonItemClicked?.Invoke(staff);
                    };
                    viewHolder.SelectedFrameLayout.Tag = viewHolder;
                    viewHolder.PersonLinearLayout.Tag = viewHolder;
                    return viewHolder;

                case 1:
                    return new HeaderViewHolder(itemView);

                default: return null;
            }
        }

        /// <summary>
        /// Only the index equal to the not-accounted count is the header. With 3 not-accounted
        /// people, position 3 is the header and 0–2 and 4 onward are people; with none, position 0
        /// is the header.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            return notAccountedStaffList.Count == position ? 1 : 0;
        }

        /// <summary>
        /// One header row is added only when the accounted list has entries. 3 and 2 give 6 rows
        /// with the header at 3; 3 and 0 give 3 rows and no header; 0 and 2 give 3 rows with the
        /// header first; 0 and 0 give none.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (notAccountedStaffList.Count == 0 && accountedStaffList.Count == 0)
                {
                    return 0;
                }
                if (notAccountedStaffList.Count > 0 && accountedStaffList.Count == 0)
                {
                    return notAccountedStaffList.Count + accountedStaffList.Count;
                }
                else
                {
                    return notAccountedStaffList.Count + accountedStaffList.Count + 1; // header
                }

            }

        }

        public event Action<Shared.Models.EmergencyStaffList.Staff, int> PersonStateChanged;
        public event Action<Shared.Models.EmergencyStaffList.Staff> PersonItemClicked;

        /// <summary>
        /// Replaces the list references only; nothing here tells the RecyclerView to rebind.
        /// </summary>
        public void UpdateAll(List<Shared.Models.EmergencyStaffList.Staff> notAccountedStaff, List<Shared.Models.EmergencyStaffList.Staff> accountedStaff)
        {
            notAccountedStaffList = notAccountedStaff;
            accountedStaffList = accountedStaff;
        }

        /// <summary>
        /// Maps an adapter position back to a staff entry. It returns null for a negative position,
        /// such as -1 from a detached holder, or for the header. Accounted rows are offset by the
        /// not-accounted count plus the header: with 3 not-accounted, position 4 maps to
        /// accountedStaffList[0].
        /// </summary>
        private Shared.Models.EmergencyStaffList.Staff GetStaffData(int position)
        {
            if (position < 0)
            {
                return null;
            }
            if(notAccountedStaffList.Count - 1 >= position) 
            {
                return notAccountedStaffList[position];
            }
            
            if(notAccountedStaffList.Count == position)
            {
                return null;
            }
            
            return accountedStaffList[position - 1 - notAccountedStaffList.Count];
        }
    }
}

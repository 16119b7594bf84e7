/*
 * Binds linked users to list rows. When a row is first created it picks a tablet or phone layout
 * and caches the row's two text views in a CompanyHolder on its Tag. Each bind shows the trimmed
 * company name as the title and "name (user name)" as the subtitle. Either text is left empty when
 * its name is null or empty.
 */
using System.Collections;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using Java.Lang;
using MidaTo.Android.Adapters;
using MidaTo.Shared.Models.UserObject;

namespace MidaTo.Android
{
    public class CompaniesAdapter : MonoAdapter<LinkedUser>
    {
        #region "Public properties"

        /// <summary>
        /// Row height in dp; GetView converts it to pixels for every new row.
        /// </summary>
        public const int ITEM_HEIGHT = 71;

        #endregion

        #region "Private properties"

        /// <summary>
        /// Only the space character is trimmed; tabs and line breaks stay in the names.
        /// </summary>
        private char[] trim = new char[] { ' ' };

        #endregion

        #region "Constructors"

        public CompaniesAdapter(Context context, IList<LinkedUser> source) : base(context, source)
        {

        }

        #endregion

        #region "Public methods"

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            CompanyHolder viewHolder = null;

            LinkedUser linkedUser = objects[position];
            if (convertView == null)
            {
                // The layout is chosen only for new rows; a recycled row keeps the layout it was
                // inflated with.
                if (DeviceManager.IsTablet)
                    convertView = inflater.Inflate(Resource.Layout.cell_linkeduser_tablet, null);
                else
                    convertView = inflater.Inflate(Resource.Layout.cell_linkeduser, null);

                convertView.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(ITEM_HEIGHT));

                viewHolder = new CompanyHolder();
                viewHolder.title = convertView.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
                viewHolder.subTitle = convertView.FindViewById<MidaToTextView>(Resource.Id.subTitleTextView);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (CompanyHolder)convertView.Tag;
            }

            viewHolder.position = position;

            var companyName = linkedUser.CompanyName;
            if (!string.IsNullOrEmpty(companyName))
                viewHolder.title.Text = companyName.TrimStart(trim).TrimEnd(trim);
            else
                viewHolder.title.Text = string.Empty;

            var personName = linkedUser.Name;
            // Example: a name of " name " with user name "user" gives "name (user)". The user name
            // itself is not trimmed, and an empty name blanks the whole subtitle even when a user
            // name exists.
            if (!string.IsNullOrEmpty(personName))
                viewHolder.subTitle.Text = string.Format("{0} ({1})", personName.TrimStart(trim).TrimEnd(trim), linkedUser.UserName);
            else
                viewHolder.subTitle.Text = string.Empty;

            return convertView;
        }

        #endregion
    }

    /// <summary>
    /// Derives from Java.Lang.Object because View.Tag only holds Java objects. GetView writes all
    /// three fields on each bind.
    /// </summary>
    public class CompanyHolder : Object
    {
        #region "Public properties"

        public int position;
        public MidaToTextView title;
        public MidaToTextView subTitle;

        #endregion
    }

}

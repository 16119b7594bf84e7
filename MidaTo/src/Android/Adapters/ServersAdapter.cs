/*
 * Lists API endpoints by name, using a row layout chosen by the caller through ItemResourceId.
 * Items are typed as INamed, but title formatting casts each one to APIEndPoint, so every item in
 * the source must be an APIEndPoint. Each row's root view is itself the text view, with a fixed
 * height of 40 dp.
 */
using System;
using System.Collections.Generic;
using global::Android.App;
using global::Android.Content;
using global::Android.Widget;
using global::Android.Views;
using Java.Lang;
using MidaTo.Android.Adapters.UniversalSelectPageAdapters;
using MidaTo.Shared.Models;

namespace MidaTo.Android.Adapters
{
    public class ServersAdapter : MonoAdapter<INamed>, IUpdateAll
    {
        #region Events
        public event OnItemClicked ItemClicked;
        #endregion

        /// <summary>
        /// GetView inflates this layout for each new row, so it has to be set before rows are
        /// drawn.
        /// </summary>
        public int ItemResourceId
        {
            get
            {
                return resourceId;
            }
            set
            {
                resourceId = value;
            }
        }

        public ServersAdapter(Context context, IList<INamed> source) : base(context, source)
        {
            this.context = context;

            // Sets the inflater from the layout inflater system service of the given context.
            inflater = (LayoutInflater)this.context.GetSystemService(Context.LayoutInflaterService);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            INamed item = GetItem(position);

            // No holder is used: the row itself is cast to MidaToTextView, so the layout's root
            // must be of that type.
            if (convertView == null) // otherwise create a new one
            {
                convertView = inflater.Inflate(resourceId, null);
                convertView.LayoutParameters = new AbsListView.LayoutParams(AbsListView.LayoutParams.MatchParent, ValueConverterManager.DpToPx(40));
            }

            ((MidaToTextView)convertView).Text = FormatItemTitle(item);
            return convertView;
        }

        /// <summary>
        /// Reads an int id from the tapped view's Tag and raises ItemClicked with it; a missing or
        /// non-numeric Tag is ignored.
        /// </summary>
        void ConvertView_Click(object sender, EventArgs e)
        {
            var idObject = (sender as View).Tag;
            if (idObject != null)
            {
                int id = -1;
                if (int.TryParse(idObject.ToString(), out id))
                {
                    if (ItemClicked != null)
                        ItemClicked(id);
                }
            }
        }

        /// <summary>
        /// Both formatters return only the endpoint's Name; an item that is not an APIEndPoint
        /// throws InvalidCastException.
        /// </summary>
        public string FormatTitle(object item)
        {
            var apiEndPoint = (APIEndPoint)item;
            return string.Format("{0}", apiEndPoint.Name);
        }

        public string FormatItemTitle(object item)
        {
            var apiEndPoint = (APIEndPoint)item;
            return string.Format("{0}", apiEndPoint.Name);
        }

        public void UpdateAll(IList<INamed> collection)
        {

        }
    }
}

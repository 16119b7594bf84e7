/*
 * Manages one shared PopupWindow for the whole app and remembers which anchor view last opened it.
 * Every Show and DropDown call first dismisses whatever is open, unless the same anchor is already
 * showing. That keeps at most one popup visible at a time. The popup's own dismiss notification is
 * forwarded through the static DismissEvent. The file also holds two dropdown adapters, for
 * languages and countries, that fill fixed-height text rows and format the closed dropdown's
 * title.
 */
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using System;
using global::Android.Runtime;
using System.Collections.Generic;
using global::Android.Graphics.Drawables;

namespace MidaTo.Android
{
    public static class MidaToPopup
    {
        /// <summary>
        /// There is a single instance for the whole process. It is created once in the static
        /// constructor, and callers only swap its content and size.
        /// </summary>
        private static PopupWindow popup;
        /// <summary>
        /// Tracks the view that opened the popup. A repeated request from the same anchor while the
        /// popup is open returns early, without rebuilding it.
        /// </summary>
        private static View previousAnchor;

        public static event EventHandler DismissEvent;

        static MidaToPopup()
        {
            popup = new PopupWindow();
            // Focusable lets the popup window receive key input while it is open.
            popup.Focusable = true;
            popup.SetBackgroundDrawable(new BitmapDrawable());
            popup.DismissEvent += Popup_DismissEvent;
        }

        public static bool IsShowing => popup.IsShowing;

        private static void Popup_DismissEvent(object sender, EventArgs e)
        {
            // Listeners receive the shared PopupWindow as sender, whichever Show or DropDown call
            // opened it.
            DismissEvent?.Invoke(popup, EventArgs.Empty);
        }

        public static PopupWindow DropDown(View anchor, View content, int height)
        {
            // A second request from the same anchor while the popup is open returns the current
            // popup unchanged. The new content and height are ignored in that case.
            if (previousAnchor == anchor && popup.IsShowing)
                return popup;

            Dismiss();

            popup.ContentView = content;
            popup.Width = anchor.Width;
            popup.Height = height;
            popup.ShowAsDropDown(anchor);

            previousAnchor = anchor;

            return popup;
        }

        public static PopupWindow DropDown(View anchor, View content, int width, int height)
        {
            if (previousAnchor == anchor && popup.IsShowing)
                return popup;

            Dismiss();

            popup.ContentView = content;
            popup.Width = width;
            popup.Height = height;
            popup.ShowAsDropDown(anchor);

            previousAnchor = anchor;

            return popup;
        }

        public static PopupWindow Show(View anchor, View content, GravityFlags flags = GravityFlags.Center)
        {
            if (previousAnchor == anchor && popup.IsShowing)
                return popup;

            Dismiss();

            popup.ContentView = content;
            // A value of -1 is the Android MATCH_PARENT constant. The popup fills the window and
            // the content is placed by the gravity flags.
            popup.Width = -1;
            popup.Height = -1;
            popup.ShowAtLocation(anchor, flags, 0, 0);

            previousAnchor = anchor;

            return popup;
        }

        /// <summary>
        /// A call with exactly four arguments binds to the overload above, because C# prefers a
        /// candidate that needs no optional parameters. This version is reached only when x or y is
        /// given, and it offsets the drop-down by those amounts.
        /// </summary>
        public static PopupWindow DropDown(View anchor, View content, int width, int height, int x = 0, int y = 0)
        {
            if (previousAnchor == anchor && popup.IsShowing)
                return popup;

            Dismiss();

            popup.ContentView = content;
            popup.Width = width;
            popup.Height = height;
            popup.ShowAsDropDown(anchor, x, y);

            previousAnchor = anchor;

            return popup;
        }

        public static void Dismiss()
        {
            // previousAnchor is cleared only when a popup was actually open. Calling this while
            // nothing is showing leaves the remembered anchor as it was.
            if(popup != null && popup.IsShowing)
            {
                popup.Dismiss();
                previousAnchor = null;
            }
        }

        /// <summary>
        /// Dismisses the popup, releases the native window, and clears both static fields.
        /// </summary>
        public static void Dispose()
        {
            Dismiss();

            if (popup != null)
                popup.Dispose();

            popup = null;
            previousAnchor = null;
        }
    }

    /// <summary>
    /// Rows show each language's Name. TitleFormat writes the same text into a separate view, for
    /// the closed dropdown's title.
    /// </summary>
    public class DropdownLanguageAdapter : MonoAdapter<MidaTo.Shared.Models.Profile.Language>, IDropdownTitleFormatableAdapter
    {
        public DropdownLanguageAdapter(Context context, IList<MidaTo.Shared.Models.Profile.Language> source)
            :base(context, source)
        {
            this.context = context;
            this.inflater = (LayoutInflater)this.context.GetSystemService(Context.LayoutInflaterService);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var objRow = GetItem(position);

            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.view_dropdown_item, null); 

                //will ensure that items are equal in height no matter the content
                convertView.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(55));
            }

            (convertView as MidaToTextView).Text = objRow.Name;

            return convertView;
        }

        /// <summary>
        /// The caller supplies the title view and the selected position. The text comes from the
        /// same list the rows use.
        /// </summary>
        public void TitleFormat(MidaToTextView view, int position)
        {
            view.Text = this.GetItem(position).Name;
        }
    }

    /// <summary>
    /// Same row pattern as the language adapter, but the text comes from each Country's ToString,
    /// both for rows and for the title.
    /// </summary>
    public class DropdownCountryAdapter : MonoAdapter<MidaTo.Shared.Models.Country>, IDropdownTitleFormatableAdapter
    {
        public DropdownCountryAdapter(Context context, IList<MidaTo.Shared.Models.Country> source)
             : base(context, source)
        {
            this.context = context;
            this.inflater = (LayoutInflater)this.context.GetSystemService(Context.LayoutInflaterService);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var objRow = GetItem(position);

            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.view_dropdown_item, null);

                //will ensure that items are equal in height no matter the content
                convertView.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(55));
            }

            (convertView as MidaToTextView).Text = objRow.ToString();

            return convertView;
        }

        public void TitleFormat(MidaToTextView view, int position)
        {
            view.Text = this.GetItem(position).ToString();
        }
    }
}

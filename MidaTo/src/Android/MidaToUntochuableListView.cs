/*
 * A display-only ListView, which the pie chart view uses for its legend: every constructor calls
 * one Initialize step that switches off focus, clicking and the enabled state.
 */
using System;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Widget;

namespace MidaTo.Android
{
    /// <summary>
    /// List view used only for display: it can't be focused, clicked or used, so touches pass
    /// through it.
    /// </summary>
    public class MidaToUntochuableListView : ListView
    {
        public MidaToUntochuableListView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToUntochuableListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        /// <summary>
        /// This overload is the one layout inflation uses, so the flags hold for XML-declared lists
        /// as well as code-built ones.
        /// </summary>
        public MidaToUntochuableListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToUntochuableListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // These run after the base constructor has applied any XML attributes, so they
            // override layout settings.
            Focusable = false;
            Clickable = false;
            Enabled = false;
        }
    }
}

/*
 * List view used as the container for work route rows; it holds the one row currently slid left,
 * which rows set in OnSlideStateChanged. Its initialization, attribute parsing and content click
 * hooks have empty bodies, so calling them has no effect here.
 */
using System;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Widget;
using Vector.Xamarin.Droid;
using MidaTo.Shared.Services;

namespace MidaTo.Android
{
    public class MidaToWorkroutesDashboard : ListView
    {
        /// <summary>
        /// Written by MidaToWorkrouteInstance when a row slides left; the previous value is slid
        /// back right before being replaced.
        /// </summary>
        public MidaToWorkrouteInstance SelectedElement { get; set; }

        public MidaToWorkroutesDashboard(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToWorkroutesDashboard(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToWorkroutesDashboard(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToWorkroutesDashboard(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected MidaToWorkroutesDashboard(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        protected void Initialize()
        {
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
        }

        public void PerfomContentClick(int position)
        {
        }
    }
}

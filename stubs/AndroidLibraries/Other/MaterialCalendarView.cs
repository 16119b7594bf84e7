// Stand-in for the Material Calendar View binding (com.prolificinteractive.materialcalendarview). The
// app names its namespace only; the view holds no calendar here.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Com.Prolificinteractive.Materialcalendarview
{
    /// <summary>
    /// A calendar view for picking dates.
    /// </summary>
    [Register("com/prolificinteractive/materialcalendarview/MaterialCalendarView", DoNotGenerateAcw = true)]
    public partial class MaterialCalendarView : ViewGroup
    {
        /// <summary>
        /// Creates the view from layout attributes.
        /// </summary>
        public MaterialCalendarView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Lays out the calendar; there is no layout pass here.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }
    }
}

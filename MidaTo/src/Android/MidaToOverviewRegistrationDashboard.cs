/*
 * A vertical LinearLayout that holds a day's registration views and gives each one a reference
 * back to itself. It relays their delete requests as the DeleteClick event, with the sending view
 * as sender and its position as the argument.
 */
using System;
using global::Android.Content;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToOverviewRegistrationDashboard : LinearLayout
    {
        public event EventHandler<int> DeleteClick;

        public MidaToOverviewRegistrationView ShortcutInDeleteMode { get; set; }

        public MidaToOverviewRegistrationDashboard(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToOverviewRegistrationDashboard(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToOverviewRegistrationDashboard(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToOverviewRegistrationDashboard(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        protected void Initialize()
        {
            Orientation = Orientation.Vertical;
        }

        public void PerformDeleteClick(MidaToOverviewRegistrationView registrationView, int position)
        {
            DeleteClick?.Invoke(registrationView, position);
        }

        /// <summary>
        /// Only views added through this single-argument overload get Dashboard set. The other
        /// AddView overloads skip this step.
        /// </summary>
        public override void AddView(View child)
        {
            if (child is MidaToOverviewRegistrationView)
            {
                ((MidaToOverviewRegistrationView)child).Dashboard = this;
            }
            base.AddView(child);
        }

        /// <summary>
        /// Detaches the children instead of removing them, which clears their parent so that the
        /// pool can hand them to another layout.
        /// </summary>
        public void RemoveChilds()
        {
            DetachAllViewsFromParent();
        }
    }
}

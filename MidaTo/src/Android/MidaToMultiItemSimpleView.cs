/*
 * A vertical LinearLayout that shows every adapter row at once, with no scrolling or view
 * recycling. Setting Adapter moves the data-set observer from the old adapter to the new one and
 * rebuilds the children. After that, the observer's ChangedEvent rebuilds them again whenever the
 * adapter reports a change.
 */
using global::Android.Content;
using global::Android.Database;
using global::Android.Util;
using global::Android.Widget;
using System;

namespace MidaTo.Android
{
    public class MidaToMultiItemSimpleView : LinearLayout
    {
        IAdapter adapter;
        AdapterObserverSimple adapterObserver;

        public IAdapter Adapter
        {
            get { return adapter; }
            set
            {
                // The old adapter is unregistered first so it no longer triggers rebuilds of this
                // view.
                if (adapter != null) { adapter.UnregisterDataSetObserver(adapterObserver); }
                adapter = value;
                if (adapter != null) { adapter.RegisterDataSetObserver(adapterObserver); }
                AdapterUpdate();
            }
        }

        public MidaToMultiItemSimpleView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToMultiItemSimpleView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToMultiItemSimpleView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToMultiItemSimpleView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            Orientation = Orientation.Vertical;
            // With splitting off, one touch sequence goes to a single child rather than several.
            MotionEventSplittingEnabled = false;
            adapterObserver = new AdapterObserverSimple();
            adapterObserver.ChangedEvent += AdapterObserver_ChangedEvent;
        }

        /// <summary>
        /// Reads no attributes; the attribute constructors behave like the others.
        /// </summary>
        protected void ParseAttributes(IAttributeSet attrs)
        {
        }

        protected void AdapterUpdate()
        {
            // Each update drops all children and calls GetView with a null convertView for every
            // position, so all rows are created again and the cost grows with Count.
            RemoveAllViews();

            if (adapter != null)
            {
                int count = adapter.Count;

                for (int x = 0; x < count; x++)
                {
                    var view = adapter.GetView(x, null, this);
                    AddView(view);
                }

                _ = adapter.ViewTypeCount;
            }
        }

        private void AdapterObserver_ChangedEvent(object sender, EventArgs e)
        {
            AdapterUpdate();
        }
    }
}

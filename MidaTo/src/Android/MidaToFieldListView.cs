using System;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Database;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android
{
    /// <summary>
    /// Vertical field made of a label, a select row and a content area that holds one view per
    /// adapter item. An observer makes every adapter change rebuild the whole content area. When
    /// the adapter has no items, the row acts as the clickable select target that raises
    /// RowClicked. When it has items, the row stops taking clicks. While disabled, the view takes
    /// every touch itself.
    /// </summary>
    public class MidaToFieldListView : LinearLayout, IValidationField
    {
        private IAdapter adapter;

        private ViewGroup content;

        private MidaToTextView labelTextView;

        private MidaToStackRowView stackRowView;

        private AdapterObserverSimple adapterObserver;

        public string LabelText
        {
            get
            {
                return labelTextView.Text;
            }
            set
            {
                labelTextView.Text = value;
            }
        }

        /// <summary>
        /// The shared observer moves from the old adapter to the new one, so only the current
        /// adapter can trigger rebuilds. The content is rebuilt at once, and a null adapter hides
        /// the content.
        /// </summary>
        public IAdapter Adapter
        {
            get
            {
                return adapter;
            }
            set
            {
                if (adapter != null)
                {
                    adapter.UnregisterDataSetObserver(adapterObserver);
                }
                adapter = value;
                if (adapter != null)
                {
                    adapter.RegisterDataSetObserver(adapterObserver);
                }
                AdapterUpdate();
            }
        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }

        public event EventHandler RowClicked;

        public event EventHandler EraseClicked;

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (Enabled)
            {
                return base.OnInterceptTouchEvent(ev);
            }
            // Returning true takes every touch away from the child views while the field is
            // disabled, so rows and buttons inside it cannot be used.
            return true;
        }

        public MidaToFieldListView(Context context)
            : base(context)
        {
            Initialize();
        }

        public MidaToFieldListView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToFieldListView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToFieldListView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            base.Orientation = global::Android.Widget.Orientation.Vertical;
            LayoutInflater.FromContext(base.Context).Inflate(Resource.Layout.include_field_list, this);
            labelTextView = FindViewById<MidaToTextView>(Resource.Id.include_field_list_label);
            content = FindViewById<LinearLayout>(Resource.Id.include_field_list_content);
            stackRowView = FindViewById<MidaToStackRowView>(Resource.Id.include_field_list_select_row);
            stackRowView.DisableAutoFindInput = true;
            // Clicks on the row and clicks on the whole field both end in RowClicked.
            stackRowView.Click += StackRowView_Click;
            base.Click += MidaToFieldListView_Click;
            // The observer is created here, before anything can set Adapter, because the setter
            // registers this same instance.
            adapterObserver = new AdapterObserverSimple();
            adapterObserver.ChangedEvent += AdapterObserver_ChangedEvent;
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (TypedArray typedArray = base.Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes))
            {
                // Index 1 of the styleable holds the label key. It is translated before display,
                // and an empty value leaves the label unchanged.
                string @string = typedArray.GetString(1);
                if (!string.IsNullOrEmpty(@string))
                {
                    LabelText = LocalizationManager.Translate(@string);
                }
                typedArray.Recycle();
            }
        }

        protected void OnRowClicked()
        {
            if (this.RowClicked != null)
            {
                this.RowClicked(this, EventArgs.Empty);
            }
        }

        protected void StackRowView_Click(object sender, EventArgs e)
        {
            OnRowClicked();
        }

        private void MidaToFieldListView_Click(object sender, EventArgs e)
        {
            OnRowClicked();
        }

        public void Alarm(bool show = true)
        {
            stackRowView.Alarm(show);
        }

        protected void AdapterUpdate()
        {
            // Every item view is recreated from scratch, with a null convertView, so nothing is
            // recycled. For example, an adapter with three items always produces exactly three new
            // child views.
            content.RemoveAllViews();
            if (adapter != null && adapter.Count > 0)
            {
                int count = adapter.Count;
                for (int i = 0; i < count; i++)
                {
                    global::Android.Views.View view = adapter.GetView(i, null, content);
                    content.AddView(view);
                }
                content.Visibility = ViewStates.Visible;
            }
            else
            {
                content.Visibility = ViewStates.Gone;
            }
            // The row's behaviour must follow the item count, so it is updated after every
            // rebuild.
            RowOnlySelectBehavior();
        }

        private void RowOnlySelectBehavior()
        {
            if (adapter != null && adapter.Count > 0)
            {
                // With items present, the row no longer raises RowClicked, although clicks on the
                // field itself still do.
                stackRowView.Click -= StackRowView_Click;
                stackRowView.IsSelectBehavior = false;
                stackRowView.Clickable = false;
            }
            else
            {
                // Removing the handler before adding it keeps a single subscription, however many
                // times this branch runs.
                stackRowView.Click -= StackRowView_Click;
                stackRowView.Click += StackRowView_Click;
                stackRowView.IsSelectBehavior = true;
                stackRowView.Clickable = true;
            }
        }

        private void AdapterObserver_ChangedEvent(object sender, EventArgs e)
        {
            AdapterUpdate();
        }
    }

    /// <summary>
    /// Observer that turns both change and invalidation notifications from an adapter into the same
    /// ChangedEvent.
    /// </summary>
    public class AdapterObserverSimple : DataSetObserver
    {
        public event EventHandler ChangedEvent;

        public override void OnChanged()
        {
            base.OnChanged();
            OnChangedEvent();
        }

        public override void OnInvalidated()
        {
            base.OnInvalidated();
            OnChangedEvent();
        }

        protected virtual void OnChangedEvent()
        {
            if (this.ChangedEvent != null)
            {
                this.ChangedEvent(this, EventArgs.Empty);
            }
        }
    }
}

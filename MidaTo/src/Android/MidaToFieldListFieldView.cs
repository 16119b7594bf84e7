/*
 * Shows a label above a list of rows built from an IAdapter, inside a row that raises RowClicked
 * when tapped. Setting Adapter rebuilds every row through AdapterUpdate. NotifyDataChanged instead
 * refreshes the existing child views and adds or trims children to match the adapter's count.
 * Initialize must run before either, because it finds the content container both of them fill.
 */
using System;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToFieldListFieldView : LinearLayout, IValidationField
    {
        public event EventHandler RowClicked;
        public event EventHandler EraseClicked;

        private IAdapter adapter;
        private ViewGroup content;
        private MidaToTextView labelTextView;

        public View SeparatorLine { get; private set; }

        public TextView LabelTextView
        {
            get { return labelTextView; }
        }

        public MidaToStackRowView StackRowView { get; private set; }

        public string LabelText
        {
            get { return labelTextView.Text; }
            set { labelTextView.Text = value; }
        }

        public IAdapter Adapter
        {
            get { return adapter; }
            set
            {
                adapter = value;
                AdapterUpdate();
            }
        }

        public override bool Enabled
        {
            get { return base.Enabled; }
            set {
                base.Enabled = value;
            }
        }

        public MidaToFieldListFieldView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToFieldListFieldView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToFieldListFieldView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToFieldListFieldView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            Orientation = Orientation.Vertical;
            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.field_list_field_view, this);

            labelTextView = FindViewById<MidaToTextView>(Resource.Id.labelTextView);
            content = FindViewById<LinearLayout>(Resource.Id.content);
            StackRowView = FindViewById<MidaToStackRowView>(Resource.Id.stackRowView);
            SeparatorLine = FindViewById<View>(Resource.Id.separatorLine);
            // The handler is on the inner stack row, so only taps on that row raise RowClicked.
            StackRowView.Click += StackRowView_Click;
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes))
            {
                var label = a.GetString(Resource.Styleable.MidaToStackFieldAttributes_label);
                if (!string.IsNullOrEmpty(label))
                {
                    LabelText = LocalizationManager.Translate(label);
                }
                a.Recycle();
            }
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // While disabled, returning true takes touches away from every child, including the
            // stack row, so RowClicked cannot fire.
            if (!Enabled)
                return true;

            return base.OnInterceptTouchEvent(ev);
        }

        protected void OnRowClicked()
        {
            RowClicked?.Invoke(this, EventArgs.Empty);
        }

        protected void StackRowView_Click(object sender, EventArgs e)
        {
            OnRowClicked();
        }

        public void Alarm(bool show = true)
        {
            StackRowView.Alarm(show);
        }

        protected void AdapterUpdate()
        {
            content.RemoveAllViews();
            // A null or empty adapter leaves the cleared container hidden.
            if (adapter == null || adapter.Count == 0)
            {
                content.Visibility = ViewStates.Gone;
                return;
            }

            var count = adapter.Count;
            for (int i = 0; i < count; i++)
            {
                // No view is passed in for reuse, so the adapter builds a new view for every item
                // on each rebuild.
                var view = adapter.GetView(i, null, content);
                content.AddView(view);
            }
            content.Visibility = ViewStates.Visible;
        }

        public void NotifyDataChanged()
        {
            // The empty case clears the children but leaves the container's visibility as it was.
            if (adapter == null || adapter.Count == 0)
            {
                content.RemoveAllViews();
                return;
            }

            var count = adapter.Count;
            var childCount = content.ChildCount;
            for (int i = 0; i < count; i++)
            {
                View view = null;
                // An existing child is passed to the adapter for refreshing, and the returned view
                // is discarded, so the child keeps its place. For example, with 2 children and 4
                // items, children 0 and 1 are refreshed and rows 2 and 3 are added.
                if (childCount > 0 && i < childCount)
                {
                    view = content.GetChildAt(i);
                    adapter.GetView(i, view, content);
                }
                else
                {
                    content.AddView(adapter.GetView(i, null, content));
                }
            }
            // For example, with 5 children and 3 items this removes 2 views starting at index 3;
            // the container is then made visible even if AdapterUpdate had hidden it.
            if (childCount > count)
                content.RemoveViews(count, childCount - count);
            content.Visibility = ViewStates.Visible;
        }

    }
}

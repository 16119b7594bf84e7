/*
 * A tappable field shows a title text and, when clicked, opens a ListView of adapter items in a
 * popup through the static MidaToPopup. Picking a row sets SelectedIndex. If the adapter
 * implements IDropdownTitleFormatableAdapter, it then rewrites the title, after which
 * SelectedItemChanged is raised. The view is marked Selected while the popup is open and unmarked
 * on an item click or on dismissal. Layout attributes set the hint, the popup height limit, the
 * item template id and the divider look.
 */
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using System;

namespace MidaTo.Android
{
    /// <summary>
    /// Represents a MidaToDropDown control.
    /// </summary>
    public class MidaToDropDown : RelativeLayout
    {
        /// <summary>
        /// The value -1 means nothing is chosen yet; the setter does not check values against the
        /// adapter's count.
        /// </summary>
        private int selectedIndex = -1;

        /// <summary>
        /// Title textview.
        /// </summary>
        private MidaToTextView title;

        /// <summary>
        /// The list is built in code and is not added to this layout here; instead it is handed to
        /// MidaToPopup each time the field is clicked.
        /// </summary>
        private ListView listView;

        /// <summary>
        /// The height of the list
        /// </summary>
        private int dropDownHeight = 200;

        /// <summary>
        /// Define the default item template
        /// </summary>
        private int itemTemplateId;

        /// <summary>
        /// On selected item changed
        /// </summary>
        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Get or sets the adapter.
        /// </summary>
        /// <value>The adapter.</value>
        public IListAdapter Adapter
        {
            get { return listView.Adapter; }
            set { listView.Adapter = value; }
        }

        /// <summary>
        /// Gets or sets the selected index
        /// </summary>
        /// <value>The index.</value>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                // Assigning the current index does nothing, so choosing the already selected row
                // again raises no SelectedItemChanged.
                if (selectedIndex != value)
                {
                    selectedIndex = value;

                    if (Adapter is IDropdownTitleFormatableAdapter)
                    {
                        ((IDropdownTitleFormatableAdapter)Adapter).TitleFormat(title, selectedIndex);
                    }

                    OnSelectedItemChanged();
                }
            }
        }

        /// <summary>
        /// Hint
        /// </summary>
        /// <value>The hint.</value>
        public string Hint
        {
            get { return title.Hint; }
            set { title.Hint = value; }
        }

        /// <summary>
        /// The handle constructor skips Initialize. listView and title stay
        /// null, so Adapter, Hint and clicks would throw.
        /// </summary>
        public MidaToDropDown(Context context) : base(context)
        {
            Initialize(null);
            ParseAttributes(null);
        }

        public MidaToDropDown(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs);
            ParseAttributes(attrs);
        }

        public MidaToDropDown(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(attrs);
            ParseAttributes(attrs);
        }

        public MidaToDropDown(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }


        protected void Initialize(IAttributeSet attrs)
        {
            Focusable = false;
            // The dropdown's own attribute set is passed to the ListView as well, so standard
            // ListView attributes on the same XML element apply to the list.
            listView = new ListView(Context, attrs);
            listView.SetSelector(Resource.Drawable.MidaToTransparent);
            listView.ItemClick += ListViewItemSelected;
            int paddingDip = ValueConverterManager.DpToPx(1);
            listView.SetPadding(paddingDip, paddingDip, paddingDip, paddingDip);

            // Inflating with this view as root attaches the template to the dropdown, which is why
            // the title view can be found inside it.
            var view = (Context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater).Inflate(Resource.Layout.DropDownTemplate_Simple, this);

            title = view.FindViewById<MidaToTextView>(Resource.Id.simpleTextView);
            Click += DropDownClick;

            SetBackgroundResource(Resource.Drawable.MidaToDropDownSelector);
        }

        protected void MidaToPopup_DismissEvent(object sender, EventArgs e)
        {
            // The handler removes itself from the static event, so repeated openings do not stack
            // subscriptions.
            MidaToPopup.DismissEvent -= MidaToPopup_DismissEvent;

            Selected = false;
        }

        protected void ListViewItemSelected(object sender, global::Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            // The position goes through the SelectedIndex setter, so title formatting and the
            // change event run before the popup is dismissed.
            SelectedIndex = e.Position;
            Selected = false;
            MidaToPopup.Dismiss();
        }

        protected void DropDownClick(object sender, EventArgs e)
        {
            InputMethodManager im = (InputMethodManager)Application.Context.GetSystemService(Context.InputMethodService);
            im.HideSoftInputFromWindow(WindowToken, HideSoftInputFlags.None);

            // An empty list opens no popup, although the keyboard has already been hidden.
            if (listView.Count == 0)
            {
                return;
            }

            Selected = true;
            listView.SetSelection(0);

            // Worked example, assuming DpToPx(55) gives 110 px and dropDownHeight is 400 px: 400 /
            // 110 = 3.64, which rounds to 4 rows, giving 440 px. With only 3 items, the total of
            // 330 px is used instead. Rounding goes to the nearest whole row, so the popup can be
            // slightly taller than dropDownHeight.
            int itemHeight = ValueConverterManager.DpToPx(55);
            int calculatedHeight = (int)Math.Round(dropDownHeight / (float)itemHeight, 0) * itemHeight;
            int totalHeight = listView.Count * itemHeight;
            calculatedHeight = calculatedHeight > totalHeight ? totalHeight : calculatedHeight;

            MidaToPopup.DismissEvent += MidaToPopup_DismissEvent;
            MidaToPopup.DropDown(this, listView, calculatedHeight);
        }

        /// <summary>
        /// Parse Attributes
        /// </summary>
        /// <param name="attrs">Atts.</param>
        protected void ParseAttributes(IAttributeSet attrs)
        {
            // With a null attribute set, as from the single-argument constructor, every read below
            // returns its given default.
            using (var ta = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToDropDownAttributes))
            {
                title.Hint = ta.GetString(Resource.Styleable.MidaToDropDownAttributes_MidaToDropDown_Hint);

                listView.SetBackgroundResource(Resource.Drawable.MidaToDropDownList);

                dropDownHeight = (int)ta.GetDimension(Resource.Styleable.MidaToDropDownAttributes_MidaToDropDown_DropDownHeight, ValueConverterManager.DpToPx(dropDownHeight));
                itemTemplateId = ta.GetResourceId(Resource.Styleable.MidaToDropDownAttributes_MidaToDropDown_ItemTemplate, 0);

                // The divider shows unless the attribute turns it off. Its height defaults to 1 dp
                // and its color to white; the color is applied as an Overlay color filter on the
                // list's existing divider drawable.
                bool showDevider = ta.GetBoolean(Resource.Styleable.MidaToDropDownAttributes_MidaToDropDown_ShowDivider, true);

                if (!showDevider)
                {
                    listView.Divider = null;
                }
                else
                {
                    listView.DividerHeight = (int)ta.GetDimension(Resource.Styleable.MidaToDropDownAttributes_MidaToDropDown_DividerHeight, ValueConverterManager.DpToPx(1));
                    Color color = ta.GetColor(Resource.Styleable.MidaToDropDownAttributes_MidaToDropDown_DividerColor, Color.White);
                    listView.Divider.SetColorFilter(color, PorterDuff.Mode.Overlay);
                }


                ta.Recycle();
            }
        }

        /// <summary>
        /// This is raised only from the SelectedIndex setter, after the title has been formatted.
        /// </summary>
        protected void OnSelectedItemChanged()
        {
            SelectedItemChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

/*
 * Builds Android views for editing table form data: a row editor that stacks one labeled edit cell
 * per column, and the pieces of a grid built on RecyclerView. EditTableRowControlView.SetSource
 * takes a row model and creates a TableEditCell per cell, each bound to a live row cell and a temp
 * copy; typing writes to the temp copy at once, while Save writes to the live cell. RVAdapter
 * binds a flat list of TableCellControl items into a RecyclerView, picks a header or a cell layout
 * by position, and reports edits by position through ItemChangedEvent. RowHeaderItem,
 * ResizeAnimation, TableItemDecoration, ScrollListener and TargetedSwipeRefreshLayout handle
 * header cells, animated width changes, item spacing, scroll callbacks and pull-to-refresh gating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::Android.Content;
using global::Android.Text;
using global::Android.Graphics;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Forms.ControlsV2;
using global::Android.OS;
using AndroidX.DrawerLayout.Widget;
using AndroidX.RecyclerView.Widget;
using global::Android.Util;
using Color = global::Android.Graphics.Color;
using global::Android.Views.Animations;
using Animation = global::Android.Views.Animations.Animation;
using MidaTo.Android;
using AndroidX.AppCompat.Content.Res;
using MidaTo.Android.Controls.Filters;
using Debug = System.Diagnostics.Debug;
using EditText = MidaTo.Android.MidaToEditText;
using AndroidX.ViewPager.Widget;

namespace MidaTo.Android.Controls.Fields.Dynamic.V2.SDTable2ViewElements
{
    /// <summary>
    /// Form control that shows one table row as a vertical list of labeled edit cells, with the
    /// row's name shown in a header above them.
    /// </summary>
    public class EditTableRowControlView : FormControlBaseView
    {
        /// <summary>
        /// Only this constructor calls Initialize, so SetSource needs a view built through it; the
        /// other constructors leave the inflated child views unset.
        /// </summary>
        public EditTableRowControlView(Context context) : base(context)
        {
            Initialize(context);
        }

        public EditTableRowControlView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public EditTableRowControlView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public EditTableRowControlView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        private LayoutInflater inflator;
        private MidaToFrameLayout mainFrameLayout;
        public EditTableRowPage.EditRowModel Model;
        private LinearLayout stackTableView;
        private LinearLayout rowHeaderLayout;
        private MidaToTextView rowHeader;
        public List<TableEditCell> Cells;

        /// <summary>
        /// Inflates the row layout into this view and keeps the stack holder and the row header
        /// that SetSource fills. It also restyles the inherited title area to a white, 70dp-high
        /// block with 14dp top padding and a single ellipsized heading line.
        /// </summary>
        protected void Initialize(Context context)
        {
            inflator = LayoutInflater.FromContext(context);
            inflator.Inflate(Resource.Layout.edittablerowcontrol_view, this);

            mainFrameLayout = FindViewById<MidaToFrameLayout>(Resource.Id.main);
            stackTableView = mainFrameLayout.FindViewById<LinearLayout>(Resource.Id.lStackTableHolder);
            rowHeaderLayout = mainFrameLayout.FindViewById<LinearLayout>(Resource.Id.row_header_layout);
            rowHeader = mainFrameLayout.FindViewById<MidaToTextView>(Resource.Id.row_header);

            var titleLayout = FindViewById<MidaToFrameLayout>(Resource.Id.title_layout);
            titleLayout.SetBackgroundColor(Color.White);
            titleLayout.LayoutParameters.Height = ValueConverterManager.DpToPx(70);
            titleLayout.SetPadding(left: 0, ValueConverterManager.DpToPx(14), right: 0, bottom: 0);
            titleTextView.SetTextAppearance(Context, Resource.Style.formFieldHeading);
            titleTextView.SetMaxLines(1);
            titleTextView.Ellipsize = TextUtils.TruncateAt.End;
        }

        /// <summary>
        /// Rebuilds all cells from the model. Row.Cells, TempData.Cells and Captions.Cells are read
        /// with the same index, so the temp and caption rows must have at least as many cells as
        /// the row. With a fixed first column the first value becomes the header and gets no edit
        /// cell. For cells ["A","B","C"] the header reads "A" and Cells holds two views for B and
        /// C, so Cells[k] maps to row cell k+1. If the first value is empty, the header falls back
        /// to the translated "Row" plus its RowIndex, for example "Row 3".
        /// </summary>
        public void SetSource(EditTableRowPage.EditRowModel source)
        {
            this.Model = source;

            SetModel(source.FormControl);

            // Clearing the old views and starting a new list lets SetSource be called again
            // without appending duplicate cells.
            stackTableView.RemoveAllViews();
            Cells = new List<TableEditCell>();

            for (int i = 0; i < Model.Row.Cells.Count; i++)
            {
                if (i == 0)
                {
                    if (Model.FormControl.IsFirstColumnFixed)
                    {
                        rowHeader.Text = (!string.IsNullOrEmpty(Model.Row.Cells[i].Value)) ? Model.Row.Cells[i].Value : $"{LocalizationManager.Translate("Row")} {Model.Row.Cells[i].RowIndex}";
                        continue;
                    }
                    else
                    {
                        // Without a fixed first column the header only shows the row number, and
                        // the first cell still falls through to get its own edit cell.
                        this.rowHeader.Text = $"{LocalizationManager.Translate("Row")} {Model.Row.Cells[i].RowIndex}";
                    }
                }

                // The live row cell is what Save writes to, and the temp cell receives every
                // keystroke through SaveToBackUp. Setting Value below fires that handler too, so
                // the temp value is written back on creation.
                var cellView = new TableEditCell(Context, Model.Row.Cells[i], Model.TempData.Cells[i], Model.FormControl.InputType);
                cellView.LabelText = Model.Captions.Cells[i].Value;
                cellView.Value = Model.TempData.Cells[i].Value;
                // A cell is editable only when its temp copy is enabled and the parent form has
                // not been submitted.
                cellView.Editable = Model.TempData.Cells[i].IsEnabled && !Model.FormControl.IsParentSubmitted;
                cellView.CharacterLimitation = Model.TempData.Cells[i].CharacterLimitation;
                // The "Enter" hint appears only for required, unsubmitted forms when the live row
                // cell is enabled; every other case gets an empty hint.
                cellView.Placeholder = Model.FormControl.Required && !Model.FormControl.IsParentSubmitted && Model.Row.Cells[i].IsEnabled ? LocalizationManager.Translate("Enter") : string.Empty;
                Cells.Add(cellView);
                stackTableView.AddView(cellView);
            }
        }
    }

    /// <summary>
    /// One labeled, multi-line edit field for a single table cell. It keeps a live cell and a
    /// backup cell that receive its text at different times.
    /// </summary>
    public class TableEditCell : RelativeLayout
    {
        /// <summary>
        /// The fields are assigned before Initialize because Initialize reads keyboardType to
        /// configure the input, and its text handler writes to backupCellControl.
        /// </summary>
        public TableEditCell(Context context, TableCellControl cellControl, TableCellControl backupControl, FormsInputType keyboardType) : base(context)
        {
            this.cellControl = cellControl;
            this.backupCellControl = backupControl;
            this.keyboardType = keyboardType;
            Initialize();
        }

        private MidaToTextView labelTextView;

        public string LabelText
        {
            get => labelTextView.Text;
            set => labelTextView.Text = value;
        }

        private MidaToEditText valueTextView;

        public string Value
        {
            get => valueTextView.Text;
            set => valueTextView.Text = value;
        }

        private readonly TableCellControl cellControl;
        private readonly TableCellControl backupCellControl;
        private FormsInputType keyboardType;

        public bool Editable
        {
            get => valueTextView.Enabled;
            set => valueTextView.Enabled = value;
        }

        public string Placeholder
        {
            get => valueTextView.Hint;
            set => valueTextView.Hint = value;
        }

        /// <summary>
        /// The limit is stored as an InputFilterLengthFilter on the edit field. It is not a
        /// separate field, so it survives other filter changes.
        /// </summary>
        public int CharacterLimitation
        {
            get
            {
                if (valueTextView != null)
                {
                    // The exact type comparison ignores subclasses of the length filter. With no
                    // such filter, or before the field exists, the getter reports 100.
                    var filter = valueTextView.GetFilters().FirstOrDefault(x => x.GetType() == typeof(InputFilterLengthFilter));
                    if (filter != null)
                    {
                        return (filter as InputFilterLengthFilter).Max;
                    }
                }
                return 100;
            }
            set
            {
                if (valueTextView != null)
                {
                    // The setter swaps only the length filter and keeps the others, such as the
                    // decimal filter added for numeric input. Filters [Decimal, Length(50)] set to
                    // 20 become [Decimal, Length(20)].
                    var list = valueTextView.GetFilters().ToList();
                    var filter = list.FirstOrDefault(x => x.GetType() == typeof(InputFilterLengthFilter));
                    if (filter != null)
                    {
                        list.Remove(filter);
                    }
                    list.Add(new InputFilterLengthFilter(value));
                    valueTextView.SetFilters(list.ToArray());
                }
            }
        }

        /// <summary>
        /// Inflates the cell layout and sets up the value field's keyboard. Any later text change,
        /// typed or assigned in code, is copied to the backup cell at once.
        /// </summary>
        protected void Initialize()
        {
            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.tablecell_control_edit, this);

            labelTextView = FindViewById<MidaToTextView>(Resource.Id.lLabelTextView);
            valueTextView = FindViewById<MidaToEditText>(Resource.Id.lValueEditText);

            valueTextView.SetSingleLine(false);

            SetKeyboardType(keyboardType);

            // A click on the whole cell is raised to listeners as RowClicked.
            this.Click += StackRowView_Click;

            valueTextView.TextChanged += (sender, args) => SaveToBackUp();
            valueTextView.SetSingleLine(false);
        }
        /// <summary>
        /// Reads two styleable entries: index 1 is a label key passed through translation, and
        /// index 0 is a max line count. A positive count caps the lines, 0 makes the field
        /// multi-line, and the default -1 leaves the field unchanged.
        /// </summary>
        protected void ParseAttributes(IAttributeSet attrs)
        {
            using var attributes = Context.ObtainStyledAttributes(attrs, Resource.Styleable.InfoRowViewSD);
            var labelText = attributes.GetString(1);
            if (!string.IsNullOrEmpty(labelText))
            {
                LabelText = LocalizationManager.Translate(labelText);
            }

            var maxLines = attributes.GetInteger(0, -1);
            if (maxLines > 0)
            {
                valueTextView.SetMaxLines(maxLines);
            }
            else if (maxLines == 0)
            {
                valueTextView.SetSingleLine(false);
            }

            attributes.Recycle();
        }

        /// <summary>
        /// While the cell is disabled it claims every touch, so the edit field and other children
        /// receive none.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
            => Enabled ? base.OnInterceptTouchEvent(ev) : true;

        /// <summary>
        /// Writes the field's text to the live cell. IsChanged compares against this value, so it
        /// stays true after typing until Save runs.
        /// </summary>
        public void Save()
        {
            cellControl.Value = valueTextView.Text;
        }
        public void SaveToBackUp()
        {
            backupCellControl.Value = valueTextView.Text;
        }

        /// <summary>
        /// Only the live cell is compared, so backup writes from typing never make this false.
        /// </summary>
        public bool IsChanged() => cellControl.Value != valueTextView.Text;

        protected void OnRowClicked()
        {
            RowClicked?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler RowClicked;

        protected void StackRowView_Click(object sender, EventArgs e)
        {
            OnRowClicked();
        }

        /// <summary>
        /// Text and any unlisted type get the same setup: text class, a sentence-capitalizing key
        /// listener with auto-text on, and no transformation, so input is shown as typed. Numeric
        /// adds the decimal filter and a number-with-decimal input type.
        /// </summary>
        private void SetKeyboardType(FormsInputType inputType)
        {
            switch (inputType)
            {
                case FormsInputType.Text:
                    {
                        this.valueTextView.InputType = InputTypes.ClassText;
                        this.valueTextView.KeyListener = global::Android.Text.Method.TextKeyListener.GetInstance(true, global::Android.Text.Method.TextKeyListener.Capitalize.Sentences);
                        this.valueTextView.TransformationMethod = null;
                        break;
                    }
                case FormsInputType.Numeric:
                    {
                        this.valueTextView.AddInputFilter(new DecimalDigitsInputFilter(9, 2, true));
                        this.valueTextView.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
                        break;
                    }
                default:
                    {
                        this.valueTextView.InputType = InputTypes.ClassText;
                        this.valueTextView.KeyListener = global::Android.Text.Method.TextKeyListener.GetInstance(true, global::Android.Text.Method.TextKeyListener.Capitalize.Sentences);
                        this.valueTextView.TransformationMethod = null;
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Animates a view's layout width from startWidth to targetWidth. It requests a new layout on
    /// each frame instead of scaling the drawing.
    /// </summary>
    public class ResizeAnimation : Animation
    {
        readonly int startWidth;
        readonly int targetWidth;
        readonly View view;

        public ResizeAnimation(View view, int startWidth, int targetWidth)
        {
            this.view = view;
            this.startWidth = startWidth;
            this.targetWidth = targetWidth;
        }

        protected override void ApplyTransformation(float interpolatedTime, Transformation t)
        {
            // The width moves linearly with interpolated time and truncates to int. For 100 to 300
            // at 0.25 this gives 100 + 200 × 0.25 = 150. A shrink from 300 to 100 at 0.5 gives
            // 200.
            int newWidth = (int)(startWidth + (targetWidth - startWidth) * interpolatedTime);
            view.LayoutParameters.Width = newWidth;
            view.RequestLayout();
        }

        public override void Initialize(int width, int height, int parentWidth, int parentHeight)
            => base.Initialize(width, height, parentWidth, parentHeight);

        /// <summary>
        /// Returning true tells the animation framework that this animation changes the view's
        /// bounds.
        /// </summary>
        public override bool WillChangeBounds() => true;
    }

    /// <summary>
    /// Header cell for a table row with an edit button and a name field. It hides the button and
    /// trims the lines when there is little width.
    /// </summary>
    public class RowHeaderItem : LinearLayout
    {
        FrameLayout btnEdit;
        XamSvg.SvgImageView pencilImg;
        MidaToTextView viewText;

        /// <summary>
        /// Thresholds in pixels, set in Init from 150dp and 100dp, compared with the laid-out width
        /// in OnLayout.
        /// </summary>
        int hideButtonWidth;
        int hideLinesWidth;
        readonly int index;

        MidaToEditText txtName;
        TableCellControl data;
        bool isSubmitted, isFirstColimnFixed;

        public event Action<int> EditButtonEvent;

        protected RowHeaderItem(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Init runs before index is set, but the click handler reads index only when it fires, so
        /// it sees the assigned value. Constructors without an index leave it at 0.
        /// </summary>
        public RowHeaderItem(Context context, int index) : base(context)
        {
            Init(context);
            this.index = index;
        }
        public RowHeaderItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }
        public RowHeaderItem(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context);
        }
        public RowHeaderItem(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init(context);
        }

        /// <summary>
        /// Inflates the header item, finds the button parts and the name field, and wires the
        /// button click to EditButtonEvent with this item's index.
        /// </summary>
        void Init(Context context)
        {
            LayoutInflater.FromContext(context).Inflate(Resource.Layout.tablemview_header_item, this);
            btnEdit = FindViewById<FrameLayout>(Resource.Id.btnEdit);
            pencilImg = btnEdit.FindViewById<XamSvg.SvgImageView>(Resource.Id.pencilImg);
            viewText = btnEdit.FindViewById<MidaToTextView>(Resource.Id.viewText);
            txtName = FindViewById<MidaToEditText>(Resource.Id.txtName);

            hideButtonWidth = TableFormControlView.dpToPx(context, 150);
            hideLinesWidth = TableFormControlView.dpToPx(context, 100);

            SetGravity(GravityFlags.Center);

            btnEdit.Click += (sender, args) =>
            {
                EditButtonEvent?.Invoke(index);
            };

            txtName.TextChanged += OnTextChanged;
        }

        /// <summary>
        /// Writes edits back into the bound cell, so Data must be assigned before the field's text
        /// changes. The Data setter assigns data first, so its own text assignment writes the same
        /// value back.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            data.Value = txtName.Text;
        }

        /// <summary>
        /// Runs only with a fixed first column and adapts the item to its width r - l. Below 150dp
        /// the edit button is hidden with an 8dp margin, otherwise it shows with 16dp. Below 100dp
        /// the name field gets 2 lines, otherwise 3. For a width of 120dp the button is hidden and
        /// 3 lines are used. For 90dp it is hidden with 2 lines.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            if (isFirstColimnFixed)
            {
                var llParams = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
                llParams.Gravity = GravityFlags.CenterVertical | GravityFlags.FillHorizontal;

                if (r - l < hideButtonWidth)
                {
                    btnEdit.Visibility = global::Android.Views.ViewStates.Gone;
                    llParams.LeftMargin = TableFormControlView.dpToPx(Context, 8);
                }
                else
                {
                    btnEdit.Visibility = global::Android.Views.ViewStates.Visible;
                    llParams.LeftMargin = TableFormControlView.dpToPx(Context, 16);
                }
                txtName.LayoutParameters = llParams;
                if (r - l < hideLinesWidth)
                {
                    // The line count is changed only when it differs, because SetMaxLines requests
                    // another layout and this code runs during layout.
                    if (txtName.MaxLines != 2)
                    {
                        txtName.SetMaxLines(2);
                    }
                }
                else if (txtName.MaxLines != 3)
                {
                    txtName.SetMaxLines(3);
                }
            }
            base.OnLayout(changed, l, t, r, b);
        }

        /// <summary>
        /// Binding copies the cell's value and enabled state into the name field.
        /// </summary>
        public TableCellControl Data
        {
            get => data;
            set
            {
                data = value;
                txtName.Text = data.Value;
                txtName.Enabled = data.IsEnabled;
            }
        }

        /// <summary>
        /// True switches to view mode: the pencil is hidden, the view text is shown, and the name
        /// field is disabled with its background removed. False only swaps the two icons back and
        /// leaves the field's enabled state and background as they are.
        /// </summary>
        public bool IsSubmitted
        {
            get => isSubmitted;
            set
            {
                isSubmitted = value;
                if (value == true)
                {
                    pencilImg.Visibility = global::Android.Views.ViewStates.Gone;
                    viewText.Visibility = global::Android.Views.ViewStates.Visible;
                    txtName.Enabled = false;
                    txtName.Background = null;
                    this.RequestLayout();
                }
                else
                {
                    pencilImg.Visibility = global::Android.Views.ViewStates.Visible;
                    viewText.Visibility = global::Android.Views.ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// True uses the fixed-border background. False uses plain borders and hides the name
        /// field.
        /// </summary>
        public bool IsFirstColumnFixed
        {
            get => isFirstColimnFixed;
            set
            {
                isFirstColimnFixed = value;
                if (value)
                {
                    this.SetBackgroundResource(Resource.Drawable.table_cell_fixed_borders);
                }
                else
                {
                    this.SetBackgroundResource(Resource.Drawable.table_cell_borders);
                    this.txtName.Visibility = global::Android.Views.ViewStates.Gone;
                    this.RequestLayout();
                }
                // For the first item with an unfixed column, this step runs after the branch
                // above, so its fixed-border background replaces the plain one, and the edit
                // button is hidden too.
                if (value == false && index == 0)
                {
                    btnEdit.Visibility = global::Android.Views.ViewStates.Gone;
                    this.SetBackgroundResource(Resource.Drawable.table_cell_fixed_borders);
                }
            }
        }
    }

    /// <summary>
    /// Adapter over a flat list of table cells. Position picks the layout and size, and edits and
    /// focus are tracked by adapter position.
    /// </summary>
    public class RVAdapter : RecyclerView.Adapter, View.IOnClickListener
    {
        public event Action<int, string> ItemChangedEvent;

        List<TableCellControl> data;
        int maxRowHeaderWidth;
        int dataItemWidth;
        /// <summary>
        /// width holds the column count and height holds the row count, not pixel sizes;
        /// GetItemViewType uses height.
        /// </summary>
        int dataItemHeight, width, height;
        readonly int columnHeaderHeight;
        readonly Context context;
        public int? FocusedPosition;

        /// <summary>
        /// The constructor always overwrites these defaults.
        /// </summary>
        bool isSubmitted = true, isRequired = true;

        readonly FormsInputType inputType;

        public RVAdapter(Context context, List<TableCellControl> adapterDataSet, int maxRowHeaderWidth, int dataItemWidth, int dataItemHeight, int columnHeaderHeight,
            int columnCount, int rowCount, bool isSubmitted, bool isRequired, FormsInputType inputType )
        {
            data = adapterDataSet;
            this.maxRowHeaderWidth = maxRowHeaderWidth;
            this.dataItemWidth = dataItemWidth;
            this.dataItemHeight = dataItemHeight;
            this.columnHeaderHeight = columnHeaderHeight;
            this.height = rowCount;
            this.width = columnCount;
            this.isSubmitted = isSubmitted;
            this.isRequired = isRequired;
            this.context = context;
            this.inputType = inputType;
        }

        public override int ItemCount
        {
            get { return data.Count; }
        }

        /// <summary>
        /// Positions that are multiples of the row count use the header layout (type 0). With
        /// rowCount 4, positions 0, 4 and 8 are headers and 1 to 3 are cells. A row count of 0
        /// makes the modulo throw DivideByZeroException.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if ((position) % (height) == 0)
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Binds the enabled state, length limit, text and hint from the item at this position.
        /// Setting Text fires the holder's TextChanged, so ItemChangedEvent is also raised with the
        /// bound value.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder itemHolder, int position)
        {
            ViewHolder holder = itemHolder as ViewHolder;

            // Once the table is submitted, no field is enabled, whatever the cell says.
            var isEnabled = data[position].IsEnabled && !isSubmitted;


            holder.txtEdit.Enabled = isEnabled;
            // Holders are recycled, so the length limit is replaced on every bind, before the text
            // is set. The decimal filter added at creation is kept.
            if (holder.txtEdit is EditText)
            {

                var limit = data[position].CharacterLimitation;
                var filters = (holder.txtEdit as EditText).GetFilters().ToList();
                var filter = filters.FirstOrDefault(x => x.GetType() == typeof(InputFilterLengthFilter));
                if (filter != null)
                {
                    filters.Remove(filter);
                }
                filters.Add(new InputFilterLengthFilter(limit));
                (holder.txtEdit as EditText).SetFilters(filters.ToArray());
            }
            holder.txtEdit.Text = data[position].Value;
            // The hint shows only for required, unsubmitted tables on enabled cells.
            holder.txtEdit.Hint = isRequired && !isSubmitted && data[position].IsEnabled ? LocalizationManager.Translate("Enter") : string.Empty;

            // When the rebound position is the one that last had focus, focus is restored. It is
            // posted to the main synchronization context so it runs after binding, and it puts the
            // cursor at the end of the text. For example, focusing item 7, scrolling away and back
            // rebinds 7 and refocuses it.
            if (FocusedPosition.HasValue && FocusedPosition.Value == position)
            {
                global::Android.App.Application.SynchronizationContext.Post((result) =>
                {
                    if (holder.txtEdit is global::Android.Widget.EditText editText)
                    {
                        editText.RequestFocus();
                        editText.SetSelection(editText.Text.Length);
                    }
                }, null);
            }
        }

        public void OnClick(View view)
        {

        }

        /// <summary>
        /// Every item gets dataItemWidth. Headers get columnHeaderHeight and cells get
        /// dataItemHeight, which keeps the grid aligned.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView;
            if (viewType == 0)
                itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.tablecell_control_viewhor, parent, false);
            else
                itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.tablecell_control_view, parent, false);

            var layoutParams = itemView.LayoutParameters;
            layoutParams.Width = dataItemWidth;
            layoutParams.Height = viewType == 0 ? this.columnHeaderHeight : this.dataItemHeight;
            itemView.LayoutParameters = layoutParams;

            var holder = new ViewHolder(itemView);
            // Input setup is done once per holder at creation, because it depends only on the
            // table's input type. Per-item limits are applied later in OnBindViewHolder.
            if (holder.txtEdit is EditText editText)
            {
                if (inputType == FormsInputType.Numeric)
                {
                    editText.AddInputFilter(new DecimalDigitsInputFilter(9, 2, true));
                }
                else
                {
                    editText.KeyListener = global::Android.Text.Method.TextKeyListener.GetInstance(true, global::Android.Text.Method.TextKeyListener.Capitalize.Sentences);
                    editText.TransformationMethod = null;
                }
            }

            holder.ItemView.SetOnClickListener(this);
            holder.ItemView.Tag = holder;
            // holder.Position is read when the event fires, so a reused holder reports its current
            // position, not the one it was created for.
            holder.TextChanged += (viewHolder, args) =>
            {
                ItemChangedEvent?.Invoke(holder.Position, holder.txtEdit.Text);
            };
            // Gaining focus records the position and losing it clears FocusedPosition, so only the
            // last focused item is restored on rebind.
            holder.FocusChanged += (viewHolder, args) =>
            {
                FocusedPosition = args.HasFocus ? holder.Position : new Nullable<int>();
            };

            return holder;
        }
    }

    /// <summary>
    /// Holds the txtName view of a grid item and forwards its text and focus events, tagged with
    /// this holder.
    /// </summary>
    public class ViewHolder : RecyclerView.ViewHolder
    {
        public TextView txtEdit;

        public event Action<ViewHolder, TextChangedEventArgs> TextChanged;
        public event Action<ViewHolder, View.FocusChangeEventArgs> FocusChanged;

        public ViewHolder(View itemView) : base(itemView)
        {
            txtEdit = itemView.FindViewById<TextView>(Resource.Id.txtName);
            // Events are wired only when the view is an EditText. A plain TextView holder never
            // raises TextChanged or FocusChanged.
            if (txtEdit is global::Android.Widget.EditText)
            {
                (txtEdit as global::Android.Widget.EditText).TextChanged += (sender, args) =>
                {
                    TextChanged?.Invoke(this, args);
                };
                (txtEdit as global::Android.Widget.EditText).FocusChange += (sender, args) =>
                {
                    FocusChanged?.Invoke(this, args);
                };
            }
        }
    }

    /// <summary>
    /// Scroll callbacks set by the owning view. Only ScrollX is invoked from OnScrolled, on every
    /// scroll step whatever the direction or distance.
    /// </summary>
    public class ScrollListener : RecyclerView.OnScrollListener
    {
        public Action Show { get; set; }
        public Action Hide { get; set; }
        public Action ScrollX { get; set; }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            var scrollDy = TableFormControlView.dpToPx(recyclerView.Context, 40);
            ScrollX?.Invoke();
        }
    }

    /// <summary>
    /// Adds a left offset to the first items of the grid.
    /// </summary>
    public class TableItemDecoration : RecyclerView.ItemDecoration
    {
        private readonly int columnCount;
        private readonly int firstColumPadding;

        public TableItemDecoration(int firstColumPadding, int columnCount)
        {
            this.firstColumPadding = firstColumPadding;
            this.columnCount = columnCount;
        }

        public override void GetItemOffsets(global::Android.Graphics.Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            int pos = parent.GetChildAdapterPosition(view);
            // Items are grouped by position / columnCount, and only group 0 gets the left padding.
            // With columnCount 5, positions 0 to 4 are padded and 7 is not.
            var vert = pos / this.columnCount;
            var hor = pos % this.columnCount;

            if (vert == 0)
            {
                outRect.Set(firstColumPadding, 0, 0, 0);
            }
            else
            {
                outRect.Set(0, 0, 0, 0);
            }
        }
    }

    /// <summary>
    /// Swipe-to-refresh layout whose refresh gesture is gated on a chosen scrollable view instead
    /// of its direct child.
    /// </summary>
    public class TargetedSwipeRefreshLayout : AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout
    {
        View myScrollableView;

        public TargetedSwipeRefreshLayout(Context context) : base(context) { }
        public TargetedSwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public void setTargetScrollableView(View view)
        {
            myScrollableView = view;
        }
        /// <summary>
        /// A refresh may start only when this returns false. With no target set it always returns
        /// false, so a pull is never blocked.
        /// </summary>
        public override bool CanChildScrollUp()
        {
            if (myScrollableView == null)
                return false;

            // Workaround for API < 14
            if ((int)Build.VERSION.SdkInt < 14)
            {
                if (myScrollableView is AbsListView)
                {
                    var listView = (AbsListView)myScrollableView;
                    // A list counts as scrolled when it is past its first item, or when the first
                    // child's top sits above the top padding.
                    return listView.ChildCount > 0
                            && (listView.FirstVisiblePosition > 0 || listView.GetChildAt(0).Top < listView.PaddingTop);
                }
                else
                {
                    return myScrollableView.ScrollY > 0;
                }
            }
            else
            {
                // Direction -1 asks whether the view can still scroll upward.
                return AndroidX.Core.View.ViewCompat.CanScrollVertically(myScrollableView, -1);
            }
        }
    }
}

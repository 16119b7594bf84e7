/*
 * Renders a TableFormControl as a grid: a column of row headers pinned on the left, beside a
 * horizontally scrolling RecyclerView that holds the other cells. The constructor runs Init, which
 * inflates the layout and converts the dp sizes to pixels. It then runs SetSource, which flattens
 * the cells column by column for the adapter, builds the header column and fits the column widths
 * to the screen. Cell edits flow from RVAdapter into the shared TableCellControl objects and out
 * through ItemChangedEvent. Edit buttons open EditTableRowPage with a copy of the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using MidaTo.Android.Controls.Fields.Dynamic.V2.SDTable2ViewElements;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models.Forms.ControlsV2;
using Exception = Java.Lang.Exception;

namespace MidaTo.Android.Controls.Fields.Dynamic.V2
{
    public class TableFormControlView : FormControlBaseView
    {
        ScrollDirection lastScrollDirection;
        private TargetedSwipeRefreshLayout swiper;
        private RecyclerView tableContent;
        private LinearLayout fixedColumn;
        private RVAdapter adapter;
        /// <summary>
        /// columnCount is the number of cells in row 0 and rowCount the number of rows. rowCount is
        /// also the grid's span count.
        /// </summary>
        private int columnCount;
        private int rowCount;
        private ScrollListener scrollListener;
        TableFormControl data;
        /// <summary>
        /// Holds the cells in column-major order. They are the same objects as in data.Rows, so
        /// writing a Value here updates the model. Adapter indexes point into this list.
        /// </summary>
        List<TableCellControl> adapterDataSet;
        LayoutInflater inflator;
        FrameLayout mainFrameLayout;
        /// <summary>
        /// HandleScrollX sets this to the header column's current width, and each SetAdapter resets
        /// it to 0. ResizeColumns narrows the column only while it is between 0 and
        /// maxRowHeaderWidth.
        /// </summary>
        private int headerScrollOffset;
        /// <summary>
        /// These sizes start in dp and are replaced with pixel values in Init; every later use is
        /// in pixels. ResizeColumns can widen the header widths further.
        /// </summary>
        private int maxRowHeaderWidth = 250;
        private int minRowHeaderWidth = 90;
        private int columnHeaderHeight = 80;
        private int dataItemHeight = 80;
        private int dataItemDefaultWidth = 150;
        /// <summary>
        /// The header column width: maxRowHeaderWidth with a fixed first column, otherwise
        /// minRowHeaderWidth, plus any leftover pixels ResizeColumns adds.
        /// </summary>
        private int rowHeaderWidth;
        /// <summary>
        /// The column width the current adapter was built with. OnConfigurationChanged compares
        /// against it to decide whether to rebuild.
        /// </summary>
        private int dataItemActualWidth;
        private int totalPadding;
        private TableItemDecoration itemDecoration;
        private IWindowManager windowManager;
        /// <summary>
        /// Raised with the adapter-list index and the stored value after comma replacement.
        /// </summary>
        public event Action<int, string> ItemChangedEvent;
        /// <summary>
        /// Raised with the row index after EditTableRowPage has been requested.
        /// </summary>
        public event Action<int> EditButtonEvent;

        protected TableFormControlView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Init must come first, because SetSource uses the inflater, the found views and the pixel
        /// sizes Init sets.
        /// </summary>
        public TableFormControlView(Context context, TableFormControl source) : base(context)
        {
            Init(context);
            SetSource(source);
        }

        private void Init(Context context)
        {
            inflator = LayoutInflater.FromContext(context);
            inflator.Inflate(Resource.Layout.Fields_Dynamic_V2_TableFormControlView, this);

            fixedColumn = FindViewById<LinearLayout>(Resource.Id.fixedColumn);
            tableContent = FindViewById<RecyclerView>(Resource.Id.tableContent);
            tableContent.SetTag(Resource.Id.defaultTagRecyclerview, true);
            mainFrameLayout = FindViewById<FrameLayout>(Resource.Id.mainFrame);

            scrollListener = new ScrollListener();
            // Each dp field is overwritten in place. For example, 80 dp at density 2.0 becomes 160
            // px.
            maxRowHeaderWidth = dpToPx(context, maxRowHeaderWidth);
            minRowHeaderWidth = dpToPx(context, minRowHeaderWidth);
            columnHeaderHeight = dpToPx(context, columnHeaderHeight);
            dataItemHeight = dpToPx(context, dataItemHeight);
            dataItemDefaultWidth = dpToPx(context, dataItemDefaultWidth);

            // totalPadding stays 0 unless the frame's layout params are LinearLayout params.
            // ResizeColumns subtracts it from the screen width.
            if (mainFrameLayout.LayoutParameters is LinearLayout.LayoutParams @params)
            {
                totalPadding =
                    @params.LeftMargin + @params.RightMargin + mainFrameLayout.PaddingLeft + mainFrameLayout.PaddingLeft;
            }
        }

        public void SetSource(TableFormControl data)
        {
            SetModel(data);
            this.data = data;
            // Row 0 must exist. Its cell count sets the column count for every row, so each row
            // needs at least that many cells.
            columnCount = data.Rows[0].Cells.Count;
            rowCount = data.Rows.Count;
            adapterDataSet = new List<TableCellControl>();

            // Flattens column by column, skipping column 0 when it appears in the fixed column;
            // row 0 of each column is included. For example, 3 rows of 4 cells with a fixed first
            // column give 9 entries, and column c, row r sits at (c - 1) * 3 + r.
            for (var i = data.IsFirstColumnFixed ? 1 : 0; i < columnCount; i++)
            {
                for (var j = 0; j < rowCount; j++)
                {
                    adapterDataSet.Add(data.Rows[j].Cells[i]);
                }
            }

            // Adds one header view per row to the fixed column. Row 0 gets a caption label when
            // the first column is fixed; every other row gets a RowHeaderItem with an edit button.
            for (var i = 0; i < data.Rows.Count; i++)
            {
                View child;
                var itemParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, dataItemHeight);
                if (data.IsFirstColumnFixed && i == 0)
                {
                    // The caption row uses columnHeaderHeight, the same value passed to RVAdapter,
                    // instead of dataItemHeight.
                    itemParams.Height = columnHeaderHeight;
                    child = inflator.Inflate(Resource.Layout.CaptionItem, null);
                    var text = (TextView)child.FindViewById(Resource.Id.captionLabel);
                    text.Text = data.Rows[i].Cells[0].Value;
                    text.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;
                    var p = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
                    {
                        LeftMargin = dpToPx(Context, 3),
                        Gravity = GravityFlags.FillHorizontal | GravityFlags.CenterVertical
                    };

                    text.LayoutParameters = p;
                }
                else
                {

                    child = new RowHeaderItem(Context, i);
                    ((RowHeaderItem)child).EditButtonEvent += (index) => {

                        // The copied cells are new objects, so changes to TempData leave
                        // data.Rows[index] untouched. Row is the live row and Captions is row 0.
                        var tempData = new TableRowControl();
                        foreach (TableCellControl tableCellControl in data.Rows[index].Cells)
                        {
                            TableCellControl cellControl = new TableCellControl()
                            {
                                IsEnabled = tableCellControl.IsEnabled,
                                Value = tableCellControl.Value,
                                RowIndex = tableCellControl.RowIndex,
                                ColumnIndex = tableCellControl.ColumnIndex,
                                CharacterLimitation = tableCellControl.CharacterLimitation
                            };
                            tempData.Cells.Add(cellControl);
                        }

                        NavigationManager.Forward(typeof(SDTable2ViewElements.EditTableRowPage), false, new SDTable2ViewElements.EditTableRowPage.EditRowModel()
                        {
                            TableName = data.Label,
                            RowNum = index,
                            Captions = data.Rows[0],
                            Row = data.Rows[index],
                            FormControl = data,
                            TempData = tempData
                        });

                        EditButtonEvent?.Invoke(index);

                    };
                    var header = child as RowHeaderItem;
                    // Without a fixed first column the header gets no cell data. With one, it
                    // shows that row's column 0 value.
                    header.IsFirstColumnFixed = data.IsFirstColumnFixed;
                    if (data.IsFirstColumnFixed)
                    {
                        header.Data = data.Rows[i].Cells[0];
                    }

                    header.IsSubmitted = data.IsParentSubmitted;
                }

                child.LayoutParameters = itemParams;
                child.RequestLayout();
                fixedColumn.AddView(child);
            }

            // A span count of rowCount with horizontal orientation fills each grid column top to
            // bottom with rowCount items. This matches the column-major order of adapterDataSet.
            var layoutManager = new GridLayoutManager(Context, rowCount, GridLayoutManager.Horizontal, false);
            tableContent.SetLayoutManager(layoutManager);

            // The header width is chosen before ResizeColumns runs, because ResizeColumns reads it
            // and may add leftover pixels to it.
            rowHeaderWidth = data.IsFirstColumnFixed ? maxRowHeaderWidth : minRowHeaderWidth;
            fixedColumn.LayoutParameters.Width = rowHeaderWidth;
            fixedColumn.RequestLayout();

            // Only a fixed first column shrinks while scrolling. Otherwise the listener is added
            // without assigning these callbacks.
            if (data.IsFirstColumnFixed)
            {
                scrollListener.Show = ShowQRBar;
                scrollListener.Hide = HideQRBar;
                scrollListener.ScrollX = HandleScrollX;
            }

            tableContent.AddOnScrollListener(scrollListener);

            // The decoration is created before ResizeColumns, which may replace it with one that
            // uses a wider header.
            itemDecoration = new TableItemDecoration(rowHeaderWidth, rowCount);
            tableContent.AddItemDecoration(itemDecoration);

            // Returns dataItemDefaultWidth, or a wider width when all columns fit on screen.
            var colWidth = ResizeColumns(data);
            dataItemActualWidth = colWidth;

            SetAdapter(colWidth);
        }


        private void HandleScrollX()
        {
            // The header column shrinks by the horizontal scroll offset but never below the
            // minimum. For example, with max 700 and min 250, an offset of 300 gives 400 and an
            // offset of 500 gives 250.
            var offset = tableContent.ComputeHorizontalScrollOffset();
            var width = System.Math.Max(maxRowHeaderWidth - offset, minRowHeaderWidth);
            // Layout is requested only when the width changes, so repeated scroll events at the
            // clamp do nothing.
            if (width != fixedColumn.Width)
            {
                fixedColumn.LayoutParameters.Width = width;
                fixedColumn.RequestLayout();
                this.headerScrollOffset = width;
            }
        }

        /// <summary>
        /// Convert dp to pixels
        /// </summary>
        public static int dpToPx(Context c, int dp)
        {
            DisplayMetrics displayMetrics = c.Resources.DisplayMetrics;
            // Adding 0.5 before truncating rounds to the nearest pixel. For example, 3 dp at
            // density 2.625 is 7.875, plus 0.5 gives 8.375, so the result is 8 px.
            return (int)(dp * displayMetrics.Density + 0.5f);
        }

        public static int pxToDp(Context c, int px)
        {
            DisplayMetrics displayMetrics = c.Resources.DisplayMetrics;
            // Uses the same rounding the other way: 250 px at density 2.0 gives 125.5, which
            // truncates to 125 dp.
            return (int)(px / displayMetrics.Density + 0.5f);
        }

        private void HideQRBar()
        {

        }

        private void ShowQRBar()
        {

        }

        protected override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            // Recomputes the width from the new configuration. ResizeColumns returns either the
            // default width or, when the columns fit, a width at least that large, so these
            // branches cover every result. The adapter is rebuilt when the width is wider than the
            // default, or when it drops back to the default from a wider width.
            var colWidth = ResizeColumns(data, newConfig);
            if (colWidth > dataItemDefaultWidth)
            {
                dataItemActualWidth = colWidth;
                SetAdapter(colWidth);
            }
            else if (colWidth == dataItemDefaultWidth)
            {
                if (dataItemActualWidth > colWidth)
                {
                    dataItemActualWidth = colWidth;
                    SetAdapter(colWidth);
                }
            }
        }

        private void SetAdapter(int columnWidth)
        {
            // A new adapter is built each time with the given width. The focused position of the
            // adapter being replaced is carried over.
            adapter = new RVAdapter(Context, adapterDataSet, rowHeaderWidth, columnWidth, dataItemHeight, columnHeaderHeight, columnCount - 1, rowCount, data.IsParentSubmitted, data.Required, data.InputType);
            if (tableContent.GetAdapter() is RVAdapter adp)
            {
                if (adp.FocusedPosition.HasValue)
                {
                    adapter.FocusedPosition = adp.FocusedPosition;
                }
            }
            tableContent.SetAdapter(adapter);
            if (adapter.FocusedPosition.HasValue)
            {
                // The scroll is posted to the application's synchronization context, so it runs
                // after this call returns and the new adapter is in place.
                global::Android.App.Application.SynchronizationContext.Post(result =>
                {
                    tableContent.SmoothScrollToPosition(adapter.FocusedPosition.Value);
                }, null);
            }
            // For numeric tables, commas in enabled cells become dots; for example, 3,5 becomes
            // 3.5. Disabled cells and other input types keep the text as typed.
            adapter.ItemChangedEvent += (i, s) =>
            {
                var newValue = s;
                if (adapterDataSet[i].IsEnabled && data.InputType == Shared.Models.Forms.FormsInputType.Numeric)
                {
                    newValue = s.Replace(',', '.');
                }
                adapterDataSet[i].Value = newValue;
                ItemChangedEvent?.Invoke(i, newValue);
            };
            // Scroll state restarts with the new adapter, so ResizeColumns won't narrow the header
            // until HandleScrollX sets this again.
            headerScrollOffset = 0;
        }

        private int ResizeColumns(TableFormControl data, Configuration config = null)
        {
            var newColWidth = dataItemDefaultWidth;
            var totalWidth = data.ColumnCount * dataItemDefaultWidth + rowHeaderWidth;
            var screenContainer = default(int);
            if (config == null)
            {
                // Without a configuration the live display width in pixels is used. With one, its
                // ScreenWidthDp is converted to pixels.
                screenContainer = GetScreenWidth() - totalPadding;
            }
            else
            {
                screenContainer = ValueConverterManager.DpToPx(config.ScreenWidthDp) - totalPadding;
            }
            var widthDiff = totalWidth - screenContainer;
            // For example, with a screen of 1000, a header of 248 and three default columns of
            // 200, the total is 848, under 1000. Each column becomes (1000 - 248) / 3 = 250, and
            // the remainder of 2 goes to the header, filling exactly 1000.
            if (totalWidth < screenContainer && data.ColumnCount != 0)
            {
                newColWidth = (screenContainer - rowHeaderWidth) / data.ColumnCount;
                var extraWidth = (screenContainer - rowHeaderWidth) % data.ColumnCount;
                if (extraWidth > 0)
                {
                    // All three header widths grow by the remainder, so the header absorbs the
                    // pixels that integer division leaves over. The item decoration is rebuilt
                    // because it holds the header width.
                    maxRowHeaderWidth = maxRowHeaderWidth + extraWidth;
                    minRowHeaderWidth = minRowHeaderWidth + extraWidth;
                    rowHeaderWidth = rowHeaderWidth + extraWidth;
                    tableContent.RemoveItemDecoration(itemDecoration);
                    var newItemDecoration = new TableItemDecoration(rowHeaderWidth, rowCount);
                    tableContent.AddItemDecoration(newItemDecoration);
                    itemDecoration = newItemDecoration;
                }
                fixedColumn.LayoutParameters.Width = rowHeaderWidth;
                fixedColumn.RequestLayout();
            }
            else if (data.IsFirstColumnFixed &&
                     rowHeaderWidth > widthDiff &&
                     (maxRowHeaderWidth - widthDiff) > minRowHeaderWidth &&
                     headerScrollOffset > 0 &&
                     headerScrollOffset < maxRowHeaderWidth)
            {
                // When the columns don't fit and a fixed header column has been scrolled, the
                // column is narrowed by the overflow. This needs maxRowHeaderWidth minus the
                // overflow to stay above minRowHeaderWidth; rowHeaderWidth itself is not changed.
                fixedColumn.LayoutParameters.Width = rowHeaderWidth - widthDiff;
                fixedColumn.RequestLayout();
            }
            return newColWidth;
        }

        private int GetScreenWidth()
        {
            var displayMetrics = new DisplayMetrics();
            // The window manager is looked up once and then cached.
            if (windowManager == null) windowManager = Context.GetSystemService("window").JavaCast<IWindowManager>();
            windowManager.DefaultDisplay.GetMetrics(displayMetrics);
            return displayMetrics.WidthPixels;
        }
    }
}

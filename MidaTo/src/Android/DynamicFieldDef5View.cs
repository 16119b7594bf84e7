/*
 * Builds an editable table section for a dynamic form from an SDTable. For each row it stacks a
 * label and an edit box per cell into the inherited container, with dividers between rows. Each
 * edit box records its position in its Tag. Its TextChanged handler uses that position to write
 * typed text straight back into the matching cell of the same SDTable, so the source object always
 * holds the current values without a separate save step.
 */
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models.Forms.Controls;
using System;
using System.Linq;

namespace MidaTo.Android
{
    public class DynamicFieldDef5View : Controls.Fields.Dynamic.V2.FormControlBaseView
    {
        /// <summary>
        /// Only this constructor fills the view. The other three, used for Java interop and layout
        /// inflation, cannot reach the private SetSource, so they leave the table unbuilt.
        /// </summary>
        public DynamicFieldDef5View(Context context, SDTable source) : base(context)
        {
            SetSource(source);
        }

        public DynamicFieldDef5View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public DynamicFieldDef5View(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public DynamicFieldDef5View(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected override void InitializeContainer(int id)
        {
            // The id argument is ignored; the base container is always initialized with 0.
            base.InitializeContainer(0);
            
            // Appends a 250-character limit to the title view's existing filters, so any filters
            // it already had stay in effect.
            var inputs = titleTextView.GetFilters().ToList();
            if (inputs == null)
            {
                inputs = new System.Collections.Generic.List<IInputFilter>();
            }
            inputs.Add(new InputFilterLengthFilter(250));
            titleTextView.SetFilters(inputs.ToArray());
        }
        
        private void SetSource(SDTable source)
        {
            // Copies the header data from the table first, then rebuilds the body. RemoveAllViews
            // clears earlier content, so building again does not duplicate rows.
            FieldId = source.Id;
            Title = source.Label;
            Pictures = source.Images;
            InfoMessage = source.Information;
            
            var inflater = LayoutInflater.FromContext(Context);
            // The same 16 dp value serves as both the side margins and the vertical gap between
            // views.
            var horizontalMargin = ValueConverterManager.DpToPx(16);
            containerSection.RemoveAllViews();
            for (int i = 0; i < source.Rows.Count; i++)
            {
                var row = source.Rows[i];
                for (int j = 0; j < row.Cells.Count; j++)
                {
                    var cell = row.Cells[j];
                    var rowLabel = (MidaToTextView)inflater.Inflate(Resource.Layout.dynamicfield_table_label, null);
                    rowLabel.Text = cell.Label;
                    var rowLabelParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
                                                                          LinearLayout.LayoutParams.WrapContent);
                    rowLabelParams.LeftMargin = horizontalMargin;
                    rowLabelParams.RightMargin = horizontalMargin;
                    // Only the very first label sits flush at the top; every later label gets a 16
                    // dp gap above it.
                    if (i == 0 && j == 0)
                    {
                        rowLabelParams.TopMargin = 0;
                    }
                    else
                    {
                        rowLabelParams.TopMargin = horizontalMargin;
                    }
                    containerSection.AddView(rowLabel, rowLabelParams);

                    var rowEdit = (MidaToEditText)inflater.Inflate(Resource.Layout.dynamicfield_table_row, null);
                    // The outer index i goes into ColumnIndex and the cell index j into RowIndex.
                    // The TextChanged handler reads them back in the same pairing, so
                    // Rows[i].Cells[j] is the cell that gets updated.
                    rowEdit.Tag = new ColumnRowInfo { RowIndex = j, ColumnIndex = i };
                    rowEdit.Text = cell.Value;
                    var rowEditParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
                                                                      ValueConverterManager.DpToPx(44));
                    rowEditParams.LeftMargin = horizontalMargin;
                    rowEditParams.RightMargin = horizontalMargin;
                    rowEditParams.TopMargin = horizontalMargin;
                    // Only the final edit box of the final row gets a 24 dp bottom margin, which
                    // closes off the table.
                    if (i == source.Rows.Count - 1 && j == row.Cells.Count - 1)
                    {
                        rowEditParams.BottomMargin = ValueConverterManager.DpToPx(24);
                    }
                    // The handler captures source, so edits change the SDTable passed in. For
                    // example, a box tagged ColumnIndex=1 and RowIndex=0 updates
                    // Rows[1].Cells[0].Value on every keystroke.
                    rowEdit.TextChanged += (sender, e) =>
                    {
                        var coordinates = (ColumnRowInfo)((global::Android.Views.View)sender).Tag;
                        source.Rows[coordinates.ColumnIndex].Cells[coordinates.RowIndex].Value = ((MidaToEditText)sender).Text;
                    };
                    containerSection.AddView(rowEdit, rowEditParams);
                }
                // Dividers go between rows only, never after the last one, so 3 rows give 2
                // dividers, each 1 dp tall with 24 dp above it.
                if (i != source.Rows.Count - 1)
                {
                    // Add a divider between table rows
                    var rowDivider = new global::Android.Views.View(Context);
                    rowDivider.SetBackgroundResource(Resource.Drawable.table_row_divider);
                    var rowDividerParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
                                                                         ValueConverterManager.DpToPx(1));
                    rowDividerParams.TopMargin = ValueConverterManager.DpToPx(24);
                    containerSection.AddView(rowDivider, rowDividerParams);
                }                
            }
        }        
    }

    /// <summary>
    /// Derives from Java.Lang.Object because View.Tag holds a Java object, so a plain C# class
    /// could not be stored there.
    /// </summary>
    public class ColumnRowInfo : Java.Lang.Object
    {
        public int ColumnIndex { get; set; }
        public int RowIndex { get; set; }
    }
}

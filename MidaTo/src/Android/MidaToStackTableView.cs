/*
 * Lines up the label columns of its rows: each MidaToStackRowView registers on attach and
 * unregisters on detach, and OnMeasure sets every registered row's label column to one shared
 * width. That width is the widest measured label, capped by an absolute maximum and by a
 * percentage of the table's measured width, both read from layout attributes, where -1 means no
 * cap. Resized rows are measured again at their earlier size, and then the table measures itself a
 * second time.
 */
using System;
using System.Collections.Generic;

using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Util;
using global::Android.Widget;
using global::Android.Views;

namespace MidaTo.Android
{
    public class MidaToStackTableView : LinearLayout
    {
        /// <summary>
        /// Rows in attach order; the list only holds rows that registered through AddStackRowView.
        /// </summary>
        private List<MidaToStackRowView> rows;
        private int labelColumnViewMaxWidth = -1;
        private int labelColumnViewMaxWidthPercents = -1;

        #region initialization

        public MidaToStackTableView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToStackTableView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToStackTableView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToStackTableView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            rows = new List<MidaToStackRowView>();
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (TypedArray attributes = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackTableViewAttributes))
            {
                // GetDimension returns pixels, which are rounded here; the -1 default survives
                // rounding as the no-cap marker.
                labelColumnViewMaxWidth = (int) Math.Round(attributes.GetDimension(0, -1f));
                labelColumnViewMaxWidthPercents = attributes.GetInteger(1, -1);
                attributes.Recycle();
            }
        }

        #endregion

        #region measurement
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            // Alignment is skipped when the first pass gives no width, in which case a percentage
            // cap would be 0.
            if (MeasuredWidth > 0)
            {
                // auto-layout adjustment stuff
                int labelColumnMaxWidth = 0;
                var rowCount = rows.Count;
                for (var i = 0; i < rowCount; ++i)
                {
                    var row = rows[i];
                    var labelColumnView = row.LabelColumnView;
                    if (labelColumnView != null)
                    {
                        var labelColumnWidth = labelColumnView.MeasuredWidth;
                        if (labelColumnWidth >= labelColumnMaxWidth)
                        {
                            labelColumnMaxWidth = labelColumnWidth;
                        }
                    }
                }
                
                // For example, labels of 80, 120 and 100 px give 120; a 100 px cap lowers that to
                // 100, and 30 percent of a 300 px table lowers it to 90.
                if (labelColumnViewMaxWidth > -1 && labelColumnMaxWidth > labelColumnViewMaxWidth)
                {
                    labelColumnMaxWidth = labelColumnViewMaxWidth;
                }

                if (labelColumnViewMaxWidthPercents > -1)
                {
                    int labelColumnViewMaxWidthPercentsPx = (int) Math.Round(MeasuredWidth*0.01*labelColumnViewMaxWidthPercents);
                    if (labelColumnMaxWidth > labelColumnViewMaxWidthPercentsPx)
                    {
                        labelColumnMaxWidth = labelColumnViewMaxWidthPercentsPx;
                    }
                }

                for (var i = 0; i < rowCount; ++i)
                {
                    var row = rows[i];
                    var labelColumnView = row.LabelColumnView;
                    if (labelColumnView != null)
                    {
                        var labelColumnWidth = labelColumnView.MeasuredWidth;
                        // Holds whenever the label width differs from the shared width; the new
                        // LayoutParameters width also carries into later layouts, and the row is
                        // measured again at its previous size.
                        if (labelColumnWidth != labelColumnMaxWidth && labelColumnWidth < labelColumnMaxWidth || labelColumnWidth > labelColumnMaxWidth)
                        {
                            labelColumnView.LayoutParameters.Width = labelColumnMaxWidth;
                            row.Measure(MeasureSpec.MakeMeasureSpec(row.MeasuredWidth, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(row.MeasuredHeight, MeasureSpecMode.Exactly));
                        }
                    }
                }

                // measuring one more time
                base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            }
        }
        #endregion

        #region StackRowView Handling
        /// <summary>
        /// Adds without a duplicate check; each detach removes the first matching entry.
        /// </summary>
        public void AddStackRowView(MidaToStackRowView view)
        {
            rows.Add(view);
        }

        public void RemoveStackRowView(MidaToStackRowView view)
        {
            rows.Remove(view);
        }
        #endregion
    }
}

/*
 * A vertical panel builds one MidaToWeekdayWorkhourItem per source item and can re-run the
 * builder's per-item setup on rows already built. The same builder object serves as the IBuilder
 * for setup and, through a cast, as the IWeekdayTimeListener that each row reports to.
 */
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using Java.Util;
using MidaTo.Shared.Models;
using System;
using System.Collections.Generic;

namespace MidaTo.Android
{
    public class MidaToWorkhourDaysPanel : LinearLayout
    {

        /// <summary>
        /// This is read only when SetSource builds rows; changing it later does not reach existing
        /// rows, and Update does not reapply it.
        /// </summary>
        public bool IsNoBreak { get; set; }

        public MidaToWorkhourDaysPanel(Context context, string value, string day) : base(context)
        {
            Initialize();
        }

        public MidaToWorkhourDaysPanel(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToWorkhourDaysPanel(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToWorkhourDaysPanel(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }


        protected void Initialize()
        {
            Orientation = Orientation.Vertical;
        }

        public void SetSource<T>(IBuilder<T> builder, IList<T> source)
        {
            // A null source keeps the current rows. A non-null source replaces them all, and with
            // a null builder the panel ends up empty.
            if (source != null)
            {
                RemoveAllViews();
                foreach (T item in source)
                {
                    if (builder != null)
                    {
                        // The builder must also implement IWeekdayTimeListener<T>, or this cast
                        // throws InvalidCastException.
                        MidaToWeekdayWorkhourItem<T> view = new MidaToWeekdayWorkhourItem<T>(Context, (IWeekdayTimeListener<T>)builder, item);
                        view.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
                        view.IsNoBreak = IsNoBreak;
                        // ItemInitialize runs after IsNoBreak is set and before the row is
                        // attached to the panel.
                        builder.ItemInitialize(view, item);
                        AddView(view);
                    }
                }
            }
        }

        public void Update<T>(IBuilder<T> builder)
        {
            int itemCount = ChildCount;

            for (int i = 0; i < itemCount; i++)
            {
                // Only rows built for the same T are refreshed; other children are skipped.
                if (GetChildAt(i) is MidaToWeekdayWorkhourItem<T> child)
                {
                    Console.WriteLine((child.Source as WorkhourDay).DisplayWorkhour);
                    builder.ItemInitialize(child, child.Source);
                }
            }
        }
    }
}

/*
 * Provides a placeholder tablet widget that carries no data of its own. Each of the four
 * constructors calls Initialize, which inflates the TabletEmptyWidget layout directly into this
 * view. Title is a plain stored property.
 */
using System;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Widgets.Interfaces;

namespace MidaTo.Android.Widgets
{
    public class EmptyWidget : MidaToWidgetBase, ITabletEmptyWidget
    {
        public EmptyWidget(Context context) : base(context)
        {
            Initialize();
        }

        public EmptyWidget(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public EmptyWidget(Context context, global::Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public EmptyWidget(Context context, global::Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Runs from every constructor, so the layout is present however the view is created.
        /// Passing this as the root attaches the inflated views as children of this widget.
        /// </summary>
        protected void Initialize()
        {
            var inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.TabletEmptyWidget, this);
        }

        public string Title { get; set; }
    }
}

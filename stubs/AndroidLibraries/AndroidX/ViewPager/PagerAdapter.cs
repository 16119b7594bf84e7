// Stand-in for AndroidX ViewPager (Xamarin.AndroidX.ViewPager binding): androidx.viewpager.widget.PagerAdapter.
// The adapter makes the pages; the ViewPager that uses it asks for the pages around its current item
// and rebuilds them when NotifyDataSetChanged is called.
using System;
using Android.Runtime;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
    /// <summary>
    /// Supplies the pages of a ViewPager.
    /// </summary>
    [Register("androidx/viewpager/widget/PagerAdapter", DoNotGenerateAcw = true)]
    public abstract partial class PagerAdapter : Java.Lang.Object
    {
        /// <summary>
        /// GetItemPosition answer: the item is no longer in the adapter.
        /// </summary>
        public const int PositionNone = -2;

        /// <summary>
        /// GetItemPosition answer: the item keeps its position.
        /// </summary>
        public const int PositionUnchanged = -1;

        /// <summary>
        /// The pager shown with this adapter, told of data changes.
        /// </summary>
        internal ViewPager Pager;

        /// <summary>
        /// Creates the adapter.
        /// </summary>
        protected PagerAdapter()
        {
        }

        /// <summary>
        /// Creates the adapter for a Java reference.
        /// </summary>
        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The number of pages.
        /// </summary>
        public abstract int Count { get; }

        /// <summary>
        /// Makes the page at <paramref name="position"/> inside <paramref name="container"/>.
        /// </summary>
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            return InstantiateItem((View)container, position);
        }

        /// <summary>
        /// Older form of InstantiateItem; an adapter overrides one of the two.
        /// </summary>
        public virtual Java.Lang.Object InstantiateItem(View container, int position)
        {
            throw new Java.Lang.UnsupportedOperationException("Required method instantiateItem was not overridden");
        }

        /// <summary>
        /// Takes away the page at <paramref name="position"/>.
        /// </summary>
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            DestroyItem((View)container, position, @object);
        }

        /// <summary>
        /// Older form of DestroyItem; an adapter overrides one of the two.
        /// </summary>
        public virtual void DestroyItem(View container, int position, Java.Lang.Object @object)
        {
            throw new Java.Lang.UnsupportedOperationException("Required method destroyItem was not overridden");
        }

        /// <summary>
        /// Whether <paramref name="view"/> is the view of the page <paramref name="object"/>.
        /// </summary>
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);

        /// <summary>
        /// The new position of a page after a data change, or PositionNone.
        /// </summary>
        public virtual int GetItemPosition(Java.Lang.Object @object)
        {
            return PositionUnchanged;
        }

        /// <summary>
        /// Tells the pager that the data changed, so that it rebuilds its pages.
        /// </summary>
        public virtual void NotifyDataSetChanged()
        {
            if (Pager != null)
            {
                Pager.DataSetChanged();
            }
        }
    }
}

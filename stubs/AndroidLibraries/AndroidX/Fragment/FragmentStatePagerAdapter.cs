// Stand-in for AndroidX Fragment (Xamarin.AndroidX.Fragment binding): androidx.fragment.app.FragmentStatePagerAdapter.
// Each page is a fragment from GetItem, made anew each time the page is shown; it is added to the
// manager with the pager as its container, so its view (from OnCreateView) becomes the page. A page
// that leaves is taken out of the manager and destroyed.
using System;
using Android.Runtime;
using Android.Views;
using AndroidX.ViewPager.Widget;

namespace AndroidX.Fragment.App
{
    /// <summary>
    /// A pager adapter whose pages are fragments, destroyed when they leave.
    /// </summary>
    [Register("androidx/fragment/app/FragmentStatePagerAdapter", DoNotGenerateAcw = true)]
    public abstract partial class FragmentStatePagerAdapter : PagerAdapter
    {
        private readonly FragmentManager fragmentManager;

        /// <summary>
        /// Creates the adapter on <paramref name="fm"/>.
        /// </summary>
        protected FragmentStatePagerAdapter(FragmentManager fm)
        {
            fragmentManager = fm;
        }

        /// <summary>
        /// Creates the adapter on <paramref name="fm"/> with a lifecycle behavior.
        /// </summary>
        protected FragmentStatePagerAdapter(FragmentManager fm, int behavior)
        {
            fragmentManager = fm;
        }

        /// <summary>
        /// Creates the adapter for a Java reference.
        /// </summary>
        protected FragmentStatePagerAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The fragment of the page at <paramref name="position"/>.
        /// </summary>
        public abstract Fragment GetItem(int position);

        /// <summary>
        /// Adds the fragment of <paramref name="position"/> with the pager as its container.
        /// </summary>
        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var fragment = GetItem(position);
            fragmentManager.AddFragment(fragment, container.Id, container, null, 0);
            return fragment;
        }

        /// <summary>
        /// Takes the page's fragment out of the manager.
        /// </summary>
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            fragmentManager.RemoveFragment((Fragment)@object, 0);
        }

        /// <summary>
        /// Whether <paramref name="view"/> is the view of the fragment <paramref name="object"/>.
        /// </summary>
        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            return ((Fragment)@object).View == view;
        }
    }
}

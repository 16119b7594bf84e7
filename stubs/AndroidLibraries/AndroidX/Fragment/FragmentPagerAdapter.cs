// Stand-in for AndroidX Fragment (Xamarin.AndroidX.Fragment binding): androidx.fragment.app.FragmentPagerAdapter.
// Each page is a fragment from GetItem; it is added to the manager with the pager as its container, so
// its view (from OnCreateView) becomes the page. A page that leaves is detached (its view goes) and is
// attached again, with a new view, when it comes back.
using System;
using Android.Runtime;
using Android.Views;
using AndroidX.ViewPager.Widget;

namespace AndroidX.Fragment.App
{
    /// <summary>
    /// A pager adapter whose pages are fragments kept by the adapter's manager.
    /// </summary>
    [Register("androidx/fragment/app/FragmentPagerAdapter", DoNotGenerateAcw = true)]
    public abstract partial class FragmentPagerAdapter : PagerAdapter
    {
        private readonly FragmentManager fragmentManager;

        /// <summary>
        /// Creates the adapter on <paramref name="fm"/>.
        /// </summary>
        protected FragmentPagerAdapter(FragmentManager fm)
        {
            fragmentManager = fm;
        }

        /// <summary>
        /// Creates the adapter on <paramref name="fm"/> with a lifecycle behavior.
        /// </summary>
        protected FragmentPagerAdapter(FragmentManager fm, int behavior)
        {
            fragmentManager = fm;
        }

        /// <summary>
        /// Creates the adapter for a Java reference.
        /// </summary>
        protected FragmentPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer)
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
            var tag = "android:switcher:" + container.Id + ":" + position;
            var fragment = fragmentManager.FindAdded(tag);
            if (fragment != null)
            {
                fragmentManager.AttachFragment(fragment, container);
            }
            else
            {
                fragment = GetItem(position);
                fragmentManager.AddFragment(fragment, container.Id, container, tag, 0);
            }

            return fragment;
        }

        /// <summary>
        /// Detaches the page's fragment: its view goes, the fragment stays for the page's return.
        /// </summary>
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            fragmentManager.DetachFragment((Fragment)@object);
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

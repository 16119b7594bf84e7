// Stand-in for the Android platform (Xamarin.Android binding): android.view.ViewGroup, the layout
// transition that animates changes of the children (kept, not run).
using System;
using Android.Animation;

namespace Android.Views
{
    public abstract partial class ViewGroup
    {
        /// <summary>
        /// The transition that animates changes of the children; nothing runs here.
        /// </summary>
        public virtual LayoutTransition LayoutTransition { get; set; }
    }
}

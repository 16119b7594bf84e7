// Stand-in for AndroidX Fragment (Xamarin.AndroidX.Fragment binding): Fragment.LayoutInflater.
using Android.Views;

namespace AndroidX.Fragment.App
{
    public partial class Fragment
    {
        /// <summary>
        /// The inflater of the fragment's context, for views built outside OnCreateView.
        /// </summary>
        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);
    }
}

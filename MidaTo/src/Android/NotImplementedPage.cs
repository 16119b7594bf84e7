/*
 * Placeholder page that inflates a fixed layout without a parent and has no events to attach or
 * detach.
 */
using global::Android.Views;

namespace MidaTo.Android
{
    public class NotImplementedPage : BasePage
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.NotImplementedLayout, null);
        }

        protected override void AssignEvents()
        {
        }

        protected override void UnassignEvents()
        {
        }
    }
}

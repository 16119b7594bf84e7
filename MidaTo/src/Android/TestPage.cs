/*
 * Inflates the test layout. Its initialize and event hooks are empty, so the page attaches no
 * handlers and keeps no state.
 */
using global::Android.OS;
using global::Android.Views;

namespace MidaTo.Android
{
    public class TestPage : BasePage
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.page_test, null);

            Initialize();

            return view;
        }

        protected void Initialize()
        {
        }

        protected override void AssignEvents()
        {
        }

        protected override void UnassignEvents()
        {
        }
    }
}

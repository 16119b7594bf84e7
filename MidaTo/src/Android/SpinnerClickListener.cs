/*
 * Adapts Android's item-selected callback into an ItemSelected event that carries only the
 * position, with a switch to drop notifications.
 */
using global::Android.Runtime;
using global::Android.Views;
using AView = global::Android.Widget.AdapterView;

namespace MidaTo.Android
{
	public class SpinnerClickListener : Java.Lang.Object, AView.IOnItemSelectedListener
    {
        /// <summary>
        /// While false, selections are dropped rather than queued; turning it back on replays
        /// nothing.
        /// </summary>
        bool selectionEventEnabled = true;

        public bool Enabled
        {
            get
            {
                return selectionEventEnabled;
            }
            set
            {
                selectionEventEnabled = value;
            }
        }

        public event OnSpinnerItemSelected ItemSelected;

        public void OnItemSelected(AView parent, View view, int position, long id)
        {
            if (selectionEventEnabled)
            {
                ItemSelected?.Invoke(position);
            }
        }

        public void OnNothingSelected(AView parent)
        {
            
        }
    }
}

/*
 * Binds each named item to a row inflated from one layout, and reuses the recycled view when one
 * is passed in. Subtasks and participants show an indication border whose background comes from
 * SJAResourceHelper, chosen by severity for subtasks and by signature status for participants;
 * other items hide the border. The text colour follows the ItemsEnabled flag, and setting that
 * flag asks the list to redraw so every row picks up the new colour.
 */
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Widget;
using global::Android.Views;
using MidaTo.Shared.Models.SafeJobAnalysis;
using MidaTo.Shared.Models;

namespace MidaTo.Android.Adapters.SafeJobAnalysis
{
    /// <summary>
    /// Shows named items; subtasks and participants also get a coloured border for severity or
    /// signature status.
    /// </summary>
    public class SJAMultiItemViewUniversalAdapter : MonoAdapter<INamed>
    {
        public bool ItemsEnabled
        {
            get { return itemsEnabled; }
            set
            {
                itemsEnabled = value;
                // Changing the enabled flag redraws every row so the text colours follow it.
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Starts true, so rows are drawn in the dark enabled colour until ItemsEnabled is set to
        /// false.
        /// </summary>
        bool itemsEnabled = true;
        Color enableColor = Color.Rgb(30, 30, 30);
        Color disabledColor = Color.Rgb(102, 102, 102);

        public SJAMultiItemViewUniversalAdapter(Context context, IList<INamed> objects) : base(context, objects)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            if (view == null)
                view = inflater.Inflate(Resource.Layout.listitem_multi_item_full, null);

            // Both views are looked up on every bind because this adapter keeps no holder in the
            // view's tag.
            var indicationBorder = view.FindViewById<View>(Resource.Id.indicationBorder);
            var textView = view.FindViewById<MidaToTextView>(Resource.Id.textTextView);

            var item = objects[position];
            // Other item types hide the border with Gone, so the row gives up the border's space.
            if (item is Subtask || item is SJAParticipant)
            {
                // Visibility is set back to Visible each time because a recycled row may still be
                // Gone from the item it showed before.
                indicationBorder.Visibility = ViewStates.Visible;
                var subtask = item as Subtask;
                // A subtask is checked first, so the participant branch is only reached for items
                // that are not subtasks.
                if (subtask != null)
                {
                    indicationBorder.SetBackgroundResource(SJAResourceHelper.GetSubtaskSeverityResource(ref subtask));
                }
                else
                {
                    var participant = item as SJAParticipant;
                    if (participant != null)
                    {
                        indicationBorder.SetBackgroundResource(SJAResourceHelper.GetParticipantSignatureStatusResource(ref participant));
                    }
                }
            }
            else
            {
                indicationBorder.Visibility = ViewStates.Gone;
            }

            textView.Text = item.Name;
            textView.SetTextColor(itemsEnabled ? enableColor : disabledColor);

            return view;
        }
    }
}

/*
 * Binds each participant to a row whose checkbox and bold name both follow the
 * LogicAttributeIsSelected flag. Participants who are the current user or have assignments get the
 * disabled text colour. Every text, colour, typeface and check state is set on each bind, so a
 * recycled row keeps nothing from the item it showed before.
 */
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.SafeJobAnalysis;

namespace MidaTo.Android.Adapters.SafeJobAnalysis
{
    /// <summary>
    /// Lists participants with a checkbox; the current user and participants with assignments are
    /// shown greyed.
    /// </summary>
    public class SelectParticipantsAdapter : MonoAdapter<INamed>
    {
        /// <summary>
        /// All three colours are set once in the constructor and read on every bind.
        /// </summary>
        Color greyColor;
        Color normalTextColor;
        Color disabledTextColor;

        public SelectParticipantsAdapter(Context context, IList<INamed> list) : base(context, list)
        {
            greyColor = Color.Rgb(244, 244, 244);
            normalTextColor = Color.Rgb(30, 30, 30);
            disabledTextColor = Color.Rgb(102, 102, 102);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Each item must be an SJAParticipant, or the cast throws.
            var item = (SJAParticipant)objects[position];

            var view = convertView;
            if (view == null)
                view = inflater.Inflate(Resource.Layout.listitem_participant_select, null);

            var textView = view.FindViewById<MidaToTextView>(Resource.Id.textTextView);
            var checkbox = view.FindViewById<CheckBox>(Resource.Id.checkBox);

            textView.Text = item.Name;
            textView.SetTypeface(null, item.LogicAttributeIsSelected ? TypefaceStyle.Bold : TypefaceStyle.Normal);
            textView.SetTextColor(item.IsMe || item.HasAssignments ? disabledTextColor : normalTextColor);
            // The checkbox is only set from the flag here, and this adapter attaches no change
            // listener, so ticking it does not update the item.
            checkbox.Checked = item.LogicAttributeIsSelected;
            // The grey background only marks selected participants that can still be changed.
            view.SetBackgroundColor((item.LogicAttributeIsSelected && !item.IsMe && !item.HasAssignments) ? greyColor : Color.White);

            return view;
        }

        /// <summary>
        /// Ids are list positions, so they change whenever the order of the list changes.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Count reads the same list that GetView indexes, so every position asked for exists in
        /// it.
        /// </summary>
        public override int Count
        {
            get
            {
                return objects.Count;
            }
        }
    }
}

/*
 * Lists SJA participants with their signature state and a sign button. GetView recycles rows
 * through an SJASignaturesListItemHolder kept in Tag. It then sets the name, signed date, status
 * circle, and the button's text and visibility from the participant's signature and the adapter's
 * RestrictedMode and SignOnlyMode flags. Taps on the row host or on the button both raise
 * SignButtonClicked with the row's position.
 */
using System;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models;
using System.Collections.Generic;
using MidaTo.Shared.Models.SafeJobAnalysis;
using XamSvg;
using MidaTo.Shared.Helpers;

namespace MidaTo.Android.Adapters.SafeJobAnalysis
{
    public class SJASignaturesAdapter : MonoAdapter<INamed>
    {
        bool restrictedMode;

        public event EventHandler<int> SignButtonClicked;

        public SJASignaturesAdapter(global::Android.Content.Context context)
            : base(context)
        {
        }

        public SJASignaturesAdapter(global::Android.Content.Context context, IList<INamed> objects)
            : base(context, objects)
        {
        }

        public SJASignaturesAdapter(global::Android.Content.Context context, int resourceId, IList<INamed> objects)
            : base(context, resourceId, objects)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            SJASignaturesListItemHolder holder;
            var participant = objects[position] as SJAParticipant;

            // Click handlers are attached only when the row is inflated; later binds just update
            // holder.Position, which the handlers read.
            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.sja_signees_list_item, null);
                holder = new SJASignaturesListItemHolder()
                {
                    Host = convertView.FindViewById<LinearLayout>(Resource.Id.sja_signees_list_host),
                    CircleView = convertView.FindViewById<SvgImageView>(Resource.Id.view_widget_circle_view),
                    NameTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.textName),
                    SignedDateTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.textSignedDate),
                    SignButton = convertView.FindViewById<MidaToButton>(Resource.Id.button_sign),
                    SignedImage = convertView.FindViewById<SvgImageView>(Resource.Id.imageViewHasSigned),
                    Position = position,
                };
                holder.SignButton.Tag = holder;
                holder.Host.Tag = holder;

                holder.SignButton.Click += SignButtonOnClick;
                holder.Host.Click += Host_Click;

                convertView.Tag = holder;
            }
            else
            {
                holder = (SJASignaturesListItemHolder)convertView.Tag;
            }

            // Items that are not an SJAParticipant leave the row as it was, whether as inflated or
            // as last bound.
            if (participant == null)
            {
                return convertView;
            }

            // Signed means a signature exists and reports IsReady. A signature that is not ready
            // still counts in the checks below: it shows 'Edit', the check circle and its date,
            // while the sign button stays visible.
            var isSigned = participant.Signature != null && participant.Signature.IsReady;
            holder.Position = position;
            holder.NameTextView.Text = participant.Name;
            holder.SignButton.Visibility = isSigned ? global::Android.Views.ViewStates.Gone : global::Android.Views.ViewStates.Visible;
            holder.SignedImage.Visibility = isSigned ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
            if (!restrictedMode)
            {
                // Outside restricted mode the label is 'SignVerb' with no signature and 'Edit'
                // once one exists; restricted mode always shows 'View'.
                holder.SignButton.Text = LocalizationManager.Translate(participant.Signature == null ? "SignVerb" : "Edit");
            }
            else
            {
                holder.SignButton.Text = LocalizationManager.Translate("View");
            }

            // Runs after the visibility set above, so in sign-only mode the rows of other
            // participants lose the button even when unsigned.
            if (SignOnlyMode && !participant.IsMe)
            {
                holder.SignButton.Visibility = global::Android.Views.ViewStates.Gone;
            }

            // DateTime.MinValue counts as no date, so a signature without a set date shows
            // 'Unsigned'.
            if (participant.Signature != null && participant.Signature.SignatureDate != DateTime.MinValue)
            {
                holder.SignedDateTextView.Text = TimeHelper.DisplayDateFormatWithTime(participant.Signature.SignatureDate);
            }
            else
            {
                holder.SignedDateTextView.Text = LocalizationManager.Translate("Unsigned");
            }

            holder.CircleView.SetSvg(context, participant.Signature != null ? Resource.Raw.safety_check : Resource.Raw.safety_dot_grey, null, null, true);

            return convertView;
        }

        void Host_Click(object sender, EventArgs e)
        {
            var holder = (sender as LinearLayout)?.Tag as SJASignaturesListItemHolder;
            if (holder == null)
                return;

            // The sender is passed as null and both click paths raise the same event, so
            // subscribers get only the position.
            SignButtonClicked?.Invoke(null, holder.Position);
        }

        void SignButtonOnClick(object sender, EventArgs e)
        {
            var holder = (sender as MidaToButton)?.Tag as SJASignaturesListItemHolder;
            if (holder == null)
                return;

            SignButtonClicked?.Invoke(null, holder.Position);
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override int Count
        {
            get { return objects.Count; }
        }

        /// <summary>
        /// Read on each GetView; the setter refreshes nothing, so a change shows only once rows are
        /// rebound.
        /// </summary>
        public bool RestrictedMode
        {
            get { return restrictedMode; }
            set { restrictedMode = value; }
        }

        /// <summary>
        /// Also read on each GetView and applied from the next bind.
        /// </summary>
        public bool SignOnlyMode { get; set; }

        /// <summary>
        /// Every row reports disabled, so the list's own item click and selection skip them; taps
        /// reach the app only through the Host and button Click handlers above.
        /// </summary>
        public override bool IsEnabled(int position)
        {
            return false;
        }
    }

    public class SJASignaturesListItemHolder : Java.Lang.Object
    {
        public SvgImageView CircleView;
        public MidaToTextView NameTextView;
        public MidaToTextView SignedDateTextView;
        public MidaToButton SignButton;
        public SvgImageView SignedImage;
        public int Position;
        public LinearLayout Host;
    }
}

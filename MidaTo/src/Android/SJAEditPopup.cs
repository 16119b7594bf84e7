/*
 * Shows a full-screen confirmation popup with an edit-pen icon, a bold centred title, a fixed
 * warning message and yes/no buttons. The title comes from the localization key in TitleHtmlKey.
 * It is rendered when Initialize builds the content, or later when the property is set after the
 * caption view exists. Show stores the callbacks for the two buttons and displays the popup over
 * the activity's decor view. Each button runs its callback at most once and then dismisses the
 * popup.
 */
using System;

using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;

using Java.Lang;

namespace MidaTo.Android
{
    public class SJAEditPopup : MobileBasePopupWithIconMessage
    {
        private string titleHtmlKey;
        public string TitleHtmlKey
        {
            get
            {
                return titleHtmlKey;
            }
            set
            {
                titleHtmlKey = value;

                // Setting the key after the caption view exists re-renders the title at once. A
                // null or empty key leaves the current caption unchanged.
                if (!string.IsNullOrEmpty(titleHtmlKey))
                {
                    var spannedSequence = Html.FromHtml(string.Format("<p style=\"text-align:center\"><b style=\"text-align:center\">{0}</b></p>", LocalizationManager.Translate(TitleHtmlKey)));
                    var seq = RemoveRedundantNewlines(spannedSequence);

                    if (captionMessageTxt != null)
                    {
                        captionMessageTxt.Visibility = ViewStates.Visible;
                        captionMessageTxt.SetText(seq, TextView.BufferType.Spannable);
                    }
                }
            }
        }

        private Action yesAction;
        private Action noAction;

        public event EventHandler YesButtonClick;
        public event EventHandler NoButtonClick;

        public SJAEditPopup(Context context)
            : base(context)
        {
        }

        protected override void Initialize()
        {
            iconPopup.SetSvg(ContentView.Context, Resource.Raw.EditPen, null, null, true);
            separatorView.Visibility = ViewStates.Gone;

            // The same layout params object is applied to both caption and message, so both wrap
            // their content and sit centred.
            LinearLayout.LayoutParams captionLayoutParams = captionMessageTxt.LayoutParameters as LinearLayout.LayoutParams;
            if (captionLayoutParams != null)
            {
                captionLayoutParams.Width = LinearLayout.LayoutParams.WrapContent;
                captionLayoutParams.Height = LinearLayout.LayoutParams.WrapContent;
                captionLayoutParams.Gravity = GravityFlags.Center;
                captionMessageTxt.LayoutParameters = captionLayoutParams;
                messageTxt.LayoutParameters = captionLayoutParams;
            }
            captionMessageTxt.Gravity = GravityFlags.Center;
            messageTxt.Gravity = GravityFlags.Center;

            // The yes/no row is inflated and appended below the existing content, then wired to
            // the handlers below.
            View buttonRowLayout = inflater.Inflate(Resource.Layout.ll_yes_and_no_button, null);
            content.AddView(buttonRowLayout);

            buttonRowLayout.FindViewById<MidaToButton>(Resource.Id.yesButton).Click += YesButtonOnClick;
            buttonRowLayout.FindViewById<MidaToButton>(Resource.Id.noButton).Click += NoButtonOnClick;

            captionMessageTxt.SetFont(FontsManager.arialName);
            messageTxt.SetFont(FontsManager.arialName);

            var spannedSequence = Html.FromHtml(string.Format("<p style=\"text-align:center\"><b style=\"text-align:center\">{0}</b></p>", LocalizationManager.Translate(TitleHtmlKey)));
            var seq = RemoveRedundantNewlines(spannedSequence);
            captionMessageTxt.Visibility = ViewStates.Visible;
            captionMessageTxt.SetText(seq, TextView.BufferType.Spannable);

            // The message is a translated warning followed by a bold translated question, both
            // centred.
            MessageHtml = string.Format("<div style=\"text-align:center\">{0}</div><p style=\"text-align:center\"><strong>{1}</strong></p>",
                LocalizationManager.Translate("AllExistingSignaturesWillBeRemovedMessage"),
                LocalizationManager.Translate("AreYouSureYouWantToEdit"));
        }

        public void Show(bool outsideTouchable = false, Action yesAction = null, Action noAction = null)
        {
            this.yesAction = yesAction;
            this.noAction = noAction;

            OutsideTouchable = outsideTouchable;

            // The context must be an Activity, because its window's decor view anchors the popup.
            // Fill gravity at offset 0,0 covers the screen.
            ShowAtLocation(((Activity)context).Window.DecorView, GravityFlags.Fill, 0, 0);
        }

        private void YesButtonOnClick(object sender, EventArgs e)
        {
            if (yesAction != null)
            {
                // The action is cleared after running, so a second tap before dismissal does not
                // repeat it. Dismiss runs whether or not an action was given.
                yesAction();
                yesAction = null;
            }

            Dismiss();
        }

        private void NoButtonOnClick(object sender, EventArgs e)
        {
            if (noAction != null)
            {
                noAction();
                noAction = null;
            }

            Dismiss();
        }

        /// <summary>
        /// Strips trailing newline characters one at a time, so "Title" followed by two newlines
        /// becomes "Title". An empty sequence is returned unchanged.
        /// </summary>
        private ICharSequence RemoveRedundantNewlines(ICharSequence text)
        {
            while (text.Length() > 0 && text.CharAt(text.Length() - 1) == '\n')
            {
                text = text.SubSequenceFormatted(0, text.Length() - 1);
            }
            return text;
        }
    }
}

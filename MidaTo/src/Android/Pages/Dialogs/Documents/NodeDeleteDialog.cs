/*
 * Confirmation dialog for deleting a GQLNode. Initialize inflates the dialog layout into the base
 * class's content view and labels the buttons. ShowDialog attaches the click handlers after the
 * base has shown the dialog, and Close detaches them before the base closes it, so each showing
 * has exactly one handler per button. Message reads and writes messageTextView, so it works only
 * after Initialize has assigned that view.
 */
using System;
using System.Threading.Tasks;
using global::Android.Content;
using global::Android.Text;
using global::Android.Views;
using MidaTo.Shared.Models.GraphQL;

namespace MidaTo.Android.Pages.Dialogs.Documents
{
    /// <summary>
    /// Asks to confirm the deletion of a file or folder. OK passes the node's id to OkCallback and
    /// closes; cancel and back close without it.
    /// </summary>
    public class NodeDeleteDialog : DialogBase
    {
        /// <summary>
        /// Only its Id is used, when OK is pressed.
        /// </summary>
        private GQLNode node;

        private MidaToTextView messageTextView;
        private MidaToButton okButton;
        private MidaToButton cancelButton;

        /// <summary>
        /// Called with the node's id when the user confirms.
        /// </summary>
        public Func<string, Task> OkCallback { get; set; }

        /// <summary>
        /// The question shown to the user.
        /// </summary>
        public ISpanned Message
        {
            // Returns null when the text view holds text that is not spanned, because the cast
            // uses "as".
            get { return messageTextView.TextFormatted as ISpanned; }
            set { messageTextView.TextFormatted = value; }
        }

        public NodeDeleteDialog(Context context, GQLNode node) : base(context)
        {
            this.node = node;
        }

        protected override void Initialize()
        {
            base.Initialize();

            var dialogView = inflater.Inflate(Resource.Layout.NodeDeleteDialog, null);

            this.messageTextView = dialogView.FindViewById<MidaToTextView>(Resource.Id.messageTextView);
            this.okButton = dialogView.FindViewById<MidaToButton>(Resource.Id.okButton);
            this.cancelButton = dialogView.FindViewById<MidaToButton>(Resource.Id.cancelButton);
            this.okButton.Text = LocalizationManager.Translate("Ok");
            this.cancelButton.Text = LocalizationManager.Translate("Cancel");

            this.content.AddView(dialogView);
        }

        public override void ShowDialog(View parent = null, int resourceId = -1)
        {
            base.ShowDialog(parent, resourceId);

            this.okButton.Click += OkButton_Click;
            this.cancelButton.Click += CancelButton_Click;
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close(DialogResult.Cancel);
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // The returned task is not awaited, so the dialog closes at once while the callback's
            // work goes on. With no callback set, the dialog still closes with OK.
            OkCallback?.Invoke(node.Id);
            Close(DialogResult.OK);
        }

        protected override void Close(DialogResult result)
        {
            this.okButton.Click -= OkButton_Click;
            this.cancelButton.Click -= CancelButton_Click;

            base.Close(result);
        }
    }
}

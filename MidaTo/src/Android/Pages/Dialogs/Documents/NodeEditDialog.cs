/*
 * Full-screen popup with a text field for naming a node under a parent id, prefilled with the old
 * name when one is given. OK with non-blank text passes the parent id and the entered text to
 * OkCallback, then closes. Cancel and back press call CloseCallback and close. Initialize reads
 * dlgRoot from template, which this class's Inflate sets from the Template layout. Close and
 * Dismiss both unhook the handlers and call CloseCallback.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using System.Threading.Tasks;

namespace MidaTo.Android.Pages.Dialogs.Documents
{
    public class NodeEditDialog : DialogBase
    {
        /// <summary>
        /// oldName only prefills the field; parentId is passed back to OkCallback unchanged.
        /// </summary>
        private string oldName;
        private string parentId;

        private MidaToButton okButton;
        private MidaToButton cancelButton;
        private MidaToEditText editView;

        private LinearLayout dlgRoot;

        public OnCloseCallback CloseCallback { get; set; }
        /// <summary>
        /// Receives the parent id first and the entered name second.
        /// </summary>
        public Func<string, string, Task> OkCallback { get; set; }

        public NodeEditDialog(Context context) : base(context)
        {
        }

        public NodeEditDialog(Context context, string parentId, string oldName = null) : this(context)
        {
            this.oldName = oldName;
            this.parentId = parentId;
        }

        protected override void Inflate()
        {
            template = inflater.Inflate(Resource.Layout.Template, null);
        }

        protected override void Initialize()
        {
            base.Initialize();

            var dialogView = inflater.Inflate(Resource.Layout.NodeEditDialog, null);

            this.editView = dialogView.FindViewById<MidaToEditText>(Resource.Id.editView);
            this.okButton = dialogView.FindViewById<MidaToButton>(Resource.Id.okButton);
            this.cancelButton = dialogView.FindViewById<MidaToButton>(Resource.Id.cancelButton);

            this.dlgRoot = this.template.FindViewById<LinearLayout>(Resource.Id.dlgRoot);

            this.content.AddView(dialogView);
        }

        public override void ShowDialog(View parent = null, int resourceId = -1)
        {
            dlg = new PopupDialog(context);
            dlg.BackPressed += Dlg_BackPressed;
            dlg.RequestWindowFeature((int)WindowFeatures.NoTitle);
            dlg.SetContentView(ContentView);
            dlg.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            dlg.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            // A null, empty or whitespace oldName leaves the field as laid out.
            if (!string.IsNullOrWhiteSpace(oldName))
            {
                this.editView.Text = oldName;
            }

            AssignEvents();

            dlg.Show();
        }

        private void Dlg_BackPressed()
        {
            if (CloseCallback != null)
                CloseCallback();
            Close(DialogResult.Cancel);
        }

        private void AssignEvents()
        {
            this.okButton.Click += OkButton_Click;
            this.cancelButton.Click += CancelButton_Click;
            // content and dlgRoot get empty click handlers; attaching a click listener makes an
            // Android view clickable, so taps on them are consumed there.
            this.content.Click += Content_Click;
            this.dlgRoot.Click += DlgRoot_Click;
        }

        private void DlgRoot_Click(object sender, EventArgs e)
        {
        }

        private void Content_Click(object sender, EventArgs e)
        {
        }

        private void UnAssignEvents()
        {
            this.okButton.Click -= OkButton_Click;
            this.cancelButton.Click -= CancelButton_Click;
            this.content.Click -= Content_Click;
            this.dlgRoot.Click -= DlgRoot_Click;
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            if (CloseCallback != null)
                CloseCallback();
            Close(DialogResult.Cancel);
            
        }

        /// <summary>
        /// Whitespace-only text keeps the dialog open with no callback. For example, "  " is
        /// ignored, while " a " is passed with its spaces kept.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(this.editView.Text))
                return;

            // The Task returned by OkCallback is not awaited, so Close runs while the callback may
            // still be working.
            if(OkCallback != null)
                OkCallback(parentId, this.editView.Text);

            Close(DialogResult.OK);
        }

        protected override void Close(DialogResult result)
        {
            CloseInternal();

            base.Close(result);
        }

        /// <summary>
        /// Unhooks the handlers and calls CloseCallback without calling base.Close.
        /// </summary>
        public void Dismiss()
        {
            CloseInternal();
        }

        private void CloseInternal()
        {
            UnAssignEvents();

            if (CloseCallback != null)
                CloseCallback();
        }

        public delegate void OnOkCallback(string parentId, string name);
    }
}

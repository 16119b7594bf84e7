/*
 * Slide-up inspector showing a GQLNode's name, icon and type, plus the created date and size for a
 * file that has a revision. The three-argument constructor stores the node after the base
 * constructor has run. Initialize only finds the views, and ShowDialog fills them. The permissions
 * button hands the node to OnPermissionsClick and closes with OK; back press closes with Cancel.
 * Both paths unhook the back-press and button handlers before the base close.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Views;
using MidaTo.Android.Helpers;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.GraphQL;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Pages.Dialogs.Documents
{
    public class NodeDetailsInspectorView : InspectorBaseDialog
    {
        private GQLNode node;
        private IDCCapable dcCapable;

        private MidaToTextView typeTextView;
        private MidaToTextView ownerTextView;
        private MidaToTextView dateTextView;
        private MidaToTextView sizeTextView;

        private MidaToButton permissionsButton;

        /// <summary>
        /// Receives the shown node when the permissions button is tapped; while unset, the tap only
        /// closes the dialog.
        /// </summary>
        public Action<GQLNode> OnPermissionsClick { get; set; }

        public NodeDetailsInspectorView(Context context, GQLNode node, IDCCapable dcCapable)
            : this(context)
        {
            this.node = node;
            this.dcCapable = dcCapable;
        }

        public NodeDetailsInspectorView(Context context) 
            : base(context)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            var dialogView = inflater.Inflate(Resource.Layout.NodeDetailsInspectorView, null);

            this.typeTextView = dialogView.FindViewById<MidaToTextView>(Resource.Id.fileTypeTextView);
            this.ownerTextView = dialogView.FindViewById<MidaToTextView>(Resource.Id.ownerTextView);
            this.dateTextView = dialogView.FindViewById<MidaToTextView>(Resource.Id.dateTextView);
            this.sizeTextView = dialogView.FindViewById<MidaToTextView>(Resource.Id.sizeTextView);
            this.permissionsButton = dialogView.FindViewById<MidaToButton>(Resource.Id.permissionsButton);

            this.content.AddView(dialogView);

        }

        /// <summary>
        /// widthFracture scales both the width and the height of the visible frame: for example,
        /// 0.9 on a 1080×1920 frame gives 972×1728.
        /// </summary>
        public override void ShowDialog(float widthFracture = 1f)
        {

            dlg = new PopupDialog(context);

            dlg.RequestWindowFeature((int)WindowFeatures.NoTitle);
            dlg.Window.Attributes.WindowAnimations = Resource.Style.DialogSlideUp;

            var displayRectangle = new Rect();
            dlg.Window.DecorView.GetWindowVisibleDisplayFrame(displayRectangle);
            var displaySmallDimension = (int)(displayRectangle.Width() * widthFracture);
            var displayBigDimension = (int)(displayRectangle.Height() * widthFracture);

            dlg.Window.SetLayout(displaySmallDimension, displayBigDimension);
            // This MatchParent call comes after the scaled one, so the window's final size is
            // MatchParent in both directions.
            dlg.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            dlg.Window.SetBackgroundDrawable(new global::Android.Graphics.Drawables.ColorDrawable(global::Android.Graphics.Color.Transparent));

            dlg.SetContentView(ContentView);

            // Handlers are hooked here before the fields are filled and the dialog is shown, which
            // gives UnAssignEvents in Close matching subscriptions to remove.
            AssignEvents();

            // With a null node, the title, icon and detail views keep their layout defaults.
            if (node != null)
            {
                this.titleTextView.Text = node.Name;
                this.iconView.SetBackgroundResource(DCIconHelper.GetDCDrawableResourceForNode(node));

                if (node.Type == GQLNodeType.Folder)
                {
                    this.typeTextView.Text = LocalizationManager.Translate("Folder");
                }
                else
                {
                    // Every node that is not a folder is read as a GQLFile; its type text is the
                    // extension taken from the file name.
                    var file = node as GQLFile;
                    this.typeTextView.Text = DCIconHelper.GetExtension(file.Name);

                    // Without a revision, the date and size views stay as laid out.
                    if (file.Revision != null)
                    {
                        this.dateTextView.Text = TimeHelper.DisplayDateFormat(file.Revision.Created);
                        this.sizeTextView.Text = file.Revision.HumanReadableSize;
                    }
                }


            }

            dlg.Show();
        }

        private void AssignEvents()
        {
            this.dlg.BackPressed += Dlg_BackPressed;
            this.permissionsButton.Click += PermissionsButton_Click;
        }

        private void UnAssignEvents()
        {
            this.dlg.BackPressed -= Dlg_BackPressed;
            this.permissionsButton.Click -= PermissionsButton_Click;
        }

        /// <summary>
        /// The callback runs before Close, so it receives the node while this dialog is still open.
        /// </summary>
        private void PermissionsButton_Click(object sender, System.EventArgs e)
        {
            if(OnPermissionsClick != null)
                OnPermissionsClick(node);

            Close(DialogResult.OK);
        }

        private void Dlg_BackPressed()
        {
            Close(DialogResult.Cancel);
        }
        /// <summary>
        /// Handlers are removed before base.Close on both the back-press path and the permissions
        /// path.
        /// </summary>
        protected override void Close(DialogResult dlgRes)
        {
            CloseInternal();

            base.Close(dlgRes);
        }

        private void CloseInternal()
        {
            UnAssignEvents();
        }
    }
}

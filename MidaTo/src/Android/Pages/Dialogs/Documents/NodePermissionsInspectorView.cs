/*
 * Slide-up inspector showing a caller-given icon and title above a list view and a search field,
 * which Initialize finds in its layout. The five-argument constructor stores its arguments after
 * the base constructor has run. ShowDialog then sizes the window, hooks back press, applies the
 * title and icon, and shows the dialog. Back press unhooks its handler and closes with Cancel.
 */
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Views;
using MidaTo.Shared.Models.GraphQL;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Pages.Dialogs.Documents
{
    public class NodePermissionsInspectorView : InspectorBaseDialog
    {
        private int iconResource;
        private string titleText;
        private IDCCapable dcCapable;
        private GQLNode node;

        private global::Android.Widget.ListView listView;
        private MidaToEditText searchEditText;

        /// <summary>
        /// iconResource is a drawable resource id, set as the background of the icon view;
        /// titleText fills the title view. Both are applied only in ShowDialog.
        /// </summary>
        public NodePermissionsInspectorView(Context context, int iconResource, string titleText, GQLNode node, IDCCapable dCCapable) 
            : this(context)
        {
            this.iconResource = iconResource;
            this.titleText = titleText;
            this.dcCapable = dCCapable;
            this.node = node;
        }



        public NodePermissionsInspectorView(Context context) 
            : base(context)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            var dialogView = inflater.Inflate(Resource.Layout.NodePermissionsInspectorView, null);

            this.listView = dialogView.FindViewById<global::Android.Widget.ListView>(Resource.Id.listView);
            this.searchEditText = dialogView.FindViewById<MidaToEditText>(Resource.Id.searchEditText);

            this.content.AddView(dialogView);

        }

        /// <summary>
        /// The window is first given the frame size scaled by widthFracture (for example, 0.5 of a
        /// 1000×2000 frame gives 500×1000), then set to MatchParent in both directions, which is
        /// the size it keeps.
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
            dlg.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            dlg.Window.SetBackgroundDrawable(new global::Android.Graphics.Drawables.ColorDrawable(global::Android.Graphics.Color.Transparent));

            dlg.SetContentView(ContentView);

            AssignEvents();

            // Title and icon are applied after the content view is set, so the inherited
            // titleTextView and iconView are the ones in the shown dialog.
            this.titleTextView.Text = this.titleText;
            this.iconView.SetBackgroundResource(this.iconResource);

            dlg.Show();
        }

        private void AssignEvents()
        {
            this.dlg.BackPressed += Dlg_BackPressed;
        }

        private void UnAssignEvents()
        {
            this.dlg.BackPressed -= Dlg_BackPressed;
        }

        private void Dlg_BackPressed()
        {
            Close(DialogResult.Cancel);
        }
        /// <summary>
        /// The back-press handler is removed before base.Close runs, so a later back press on this
        /// dialog no longer reaches Close.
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

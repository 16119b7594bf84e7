/*
 * Full-screen popup that lists DCNode items so the user can move through folder levels to pick a
 * target. Tapping a row passes that node to NavigationCallback, then replaces both the list and
 * the adapter contents with the nodes it returns, so each tap moves one level. The constructor
 * runs Initialize, which finds the ListView. ShowDialog then builds the adapter from the current
 * items and hooks the click handler. Back press, Close and Dismiss all unhook that handler and
 * await CloseCallback.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Provider;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters.Documents;
using MidaTo.Shared.Models.Documents;

namespace MidaTo.Android.Pages.Dialogs.Documents
{
    public class NodeActionTargetDialog : DialogBase
    {
        private ListView currentLevelListView;
        private Button moveButton;
        private Button closeButton;
        private FrameLayout backButton;

        /// <summary>
        /// Given the tapped node, returns the nodes for the next level; while unset, taps on rows
        /// do nothing.
        /// </summary>
        public OnNavigationCallback NavigationCallback { get; set; }
        public OnOkCallback OkCallback { get; set; }
        public OnCloseCallback CloseCallback { get; set; }
        public OnNavigationCallback BackNavCallback { get; internal set; }

        private IList<DCNode> items;
        private string title;

        public NodeActionTargetDialog(Context context)
            : base(context)
        {
            // Initialize runs in this constructor, before items and title are set; the title
            // constructor shows its title itself.
            Initialize();
        }

        public NodeActionTargetDialog(Context context, IList<DCNode> items) : this(context)
        {
            this.items = items;
        }

        public NodeActionTargetDialog(Context context, IList<DCNode> items, string title) : this(context, items)
        {
            this.title = title;

            if (!string.IsNullOrWhiteSpace(title))
            {
                this.Title = title;
            }
        }

        private ListView listView;

        private FolderSelectionAdapter adapter;

        protected override void Initialize()
        {
            base.Initialize();

            var dialogView = inflater.Inflate(Resource.Layout.NodeActionTargetDialog, null);
            this.listView = dialogView.FindViewById<ListView>(Resource.Id.listView);

            content.AddView(dialogView);

            if (!string.IsNullOrWhiteSpace(title))
            {
                this.Title = title;
            }
        }

        public override void ShowDialog(View parent = null, int resourceId = -1)
        {
            dlg = new PopupDialog(context);
            dlg.BackPressed += Dlg_BackPressed;
            dlg.RequestWindowFeature((int)WindowFeatures.NoTitle);
            dlg.SetContentView(ContentView);
            dlg.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            dlg.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            // The adapter is built from items at show time, so the items must be set, through the
            // constructor, before ShowDialog is called.
            this.adapter = new FolderSelectionAdapter(context, this.items);

            this.listView.Adapter = this.adapter;

            AssignEvents();

            dlg.Show();
        }

        /// <summary>
        /// e.Position indexes the list currently shown; because items is replaced with the
        /// callback's result, later taps index into the new level.
        /// </summary>
        private async void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (NavigationCallback != null)
            {
                var node = items[e.Position];
                
                items = await NavigationCallback(node);
                this.adapter.UpdateAll(items);
            }
        }

        private void Dlg_BackPressed()
        {
            Close(DialogResult.Cancel);
        }

        /// <summary>
        /// An async void override: base.Close runs only after CloseInternal, including the awaited
        /// CloseCallback, has finished.
        /// </summary>
        protected override async void Close(DialogResult result)
        {
            await CloseInternal();

            base.Close(result);
        }

        /// <summary>
        /// Unhooks the click handler and awaits CloseCallback without calling base.Close.
        /// </summary>
        public async Task Dismiss()
        {
            await CloseInternal();
        }

        private async Task CloseInternal()
        {
            UnassingEvents();

            if (CloseCallback != null)
                await CloseCallback();
        }

        private void AssignEvents()
        {
            this.listView.ItemClick += ListView_ItemClick;
        }

        private void UnassingEvents()
        {
            this.listView.ItemClick -= ListView_ItemClick;
        }

        public delegate Task<IList<DCNode>> OnNavigationCallback(DCNode targetNode);
    }
}

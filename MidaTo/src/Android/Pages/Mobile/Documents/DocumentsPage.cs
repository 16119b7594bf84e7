/*
 * Shows a document tree as a three-column grid of nodes with a horizontal breadcrumb trail above
 * it, both backed by the shared IDCCapable object whose Nodes and Breadcrumbs lists the two
 * adapters render. Tapping a folder or a crumb loads that folder through GetFolderAsync and then
 * refills both lists; tapping a file that has a revision link queues a download. The per-item and
 * header option buttons first fetch the user's permission level and store it, with a menu context,
 * on the IDCCapable. They then open a bottom-sheet menu whose choice comes back through
 * HandleMenuItemClick to rename, create, upload, inspect or delete. DCCapable must be set before
 * OnCreateView, because the adapters are built from its lists there.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using global::Android.App;
using global::Android.Content;
using global::Android.Database;
using global::Android.Net;
using global::Android.OS;
using global::Android.Provider;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters.Documents;
using MidaTo.Android.Helpers;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages.Dialogs.Documents;
using MidaTo.Shared.Models.Documents;
using MidaTo.Shared.Models.GraphQL;
using MidaTo.Shared.ViewModels;
using Debug = System.Diagnostics.Debug;

namespace MidaTo.Android.Pages.Mobile.Documents
{
    public class DocumentsPage : BasePage, IBackward, IDCNavigatable
    {
        /// <summary>
        /// Request code for the document-picker activity, so that OnActivityResult can tell its
        /// result apart from other activity results.
        /// </summary>
        private const int READ_REQUEST_CODE = 42;

        /// <summary>
        /// Shared document state and service calls. It is set through DCCapable before the view is
        /// created, and every handler here reads it.
        /// </summary>
        private IDCCapable dCCapable;

        private global::Android.Widget.Button optionsMenuButton;
        private AndroidX.RecyclerView.Widget.RecyclerView structureRecyclerView;
        private AndroidX.RecyclerView.Widget.RecyclerView pathRecyclerView;
        private CrumbsAdapter pathAdapter;
        private StructureAdapter structureAdapter;

        public string Title { get; set; }

        /// <summary>
        /// An adapter can be supplied from outside. InitializeStructure only builds one when this
        /// is still null, so a supplied adapter keeps its own node list.
        /// </summary>
        public StructureAdapter Adapter { get => structureAdapter; set => structureAdapter = value; }

        public IDCCapable DCCapable { get => dCCapable; set => dCCapable = value; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.page_mobile_midato_document, null);
            structureRecyclerView = view.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.structureDataRecyclerView);
            pathRecyclerView = view.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.pathRecyclerView);
            optionsMenuButton = view.FindViewById<global::Android.Widget.Button>(Resource.Id.btnPathOption);
            // Runs after the views are looked up, because both setup methods attach adapters to
            // these RecyclerViews.
            Initialize();
            return view;
        }

        private void Initialize()
        {
            InitializeCrumbs();
            InitializeStructure();
        }

        private void InitializeStructure()
        {
            // On view recreation the existing adapter instance is reused; only the layout manager
            // and the binding to the new RecyclerView are redone.
            if (structureAdapter == null)
                structureAdapter = new StructureAdapter(dCCapable.Nodes, structureRecyclerView);

            // Three columns per row.
            var layoutManager = new AndroidX.RecyclerView.Widget.GridLayoutManager(Activity, 3);
            structureRecyclerView.SetLayoutManager(layoutManager);
            structureRecyclerView.SetAdapter(structureAdapter);
        }

        private void InitializeCrumbs()
        {
            // Reused across view recreation in the same way as the structure adapter.
            if (pathAdapter == null)
                pathAdapter = new CrumbsAdapter(dCCapable.Breadcrumbs, pathRecyclerView);

            var layoutManager = new AndroidX.RecyclerView.Widget.LinearLayoutManager(Activity, AndroidX.RecyclerView.Widget.LinearLayoutManager.Horizontal, false);
            // Draws the path-arrow drawable between crumbs.
            var customHorizontaDivider = new CustomHorizontaDivider(AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.pathArrow));
            pathRecyclerView.AddItemDecoration(customHorizontaDivider);
            // 40 dp is converted to pixels, so the offset scales with screen density.
            var endPaddingDivider = new EndOffsetItemDecoration(ValueConverterManager.DpToPx(40));
            pathRecyclerView.AddItemDecoration(endPaddingDivider);
            pathRecyclerView.SetLayoutManager(layoutManager);
            pathRecyclerView.SetAdapter(pathAdapter);
        }

        /// <summary>
        /// Opens the option menu for the grid item at the given position. The progress indicator
        /// covers the permission request. The permission level and menu context are written to the
        /// shared IDCCapable before the menu is built, because the menu reads its rows from
        /// dcCapable.MenuItems.
        /// </summary>
        private async void StructureAdapter_OptionsClick(object sender, int position)
        {
            GQLNode item = dCCapable.Nodes[position];
            DCMenuContext menuContext = item.MenuContext;
            ProgressManager.Message(string.Empty);
            var permissionLevel = await dCCapable.GetNodePermissions(item.Id);
            ProgressManager.End();
            // A folder other than the open one is switched to the File context; files and the open
            // folder keep their own MenuContext.
            if (item.Type == GQLNodeType.Folder && dCCapable.CurrentFolder.Id != item.Id)
                menuContext = DCMenuContext.File;

            dCCapable.UserPermissionLevel = permissionLevel;
            dCCapable.MenuContext = menuContext;

            var optionsMenu = new DocumentsPageOptionsMenu(dCCapable, item, HandleMenuItemClick);
            optionsMenu.Show(Activity.SupportFragmentManager, "optionsMenu");
        }

        /// <summary>
        /// Opens a folder, or starts a file download, for the tapped grid item, with the progress
        /// indicator shown for the whole await.
        /// </summary>
        private async void StructureAdapter_ItemClick(object sender, int position)
        {
            ProgressManager.Message(string.Empty);
            var item = dCCapable.Nodes[position];
            await NavigateAsync(item);
            ProgressManager.End();
        }

        /// <summary>
        /// The header options button always targets the open folder with the Folder context.
        /// Because that node is the current folder, the menu leaves out MoveToRecycleBin.
        /// </summary>
        private async void OptionsMenuBtn_Click(object sender, EventArgs e)
        {
            DCMenuContext menuContext = DCMenuContext.Folder;
            ProgressManager.Message(string.Empty);
            var permissionLevel = await dCCapable.GetNodePermissions(dCCapable.CurrentFolder.Id);
            ProgressManager.End();

            dCCapable.UserPermissionLevel = permissionLevel;
            dCCapable.MenuContext = menuContext;

            var optionsMenu = new DocumentsPageOptionsMenu(dCCapable, dCCapable.CurrentFolder, HandleMenuItemClick);
            optionsMenu.Show(Activity.SupportFragmentManager, "optionsMenu");
        }

        /// <summary>
        /// Routes the bottom-sheet choice. NewFolder and NewFile always act on the open folder,
        /// whichever node the menu was shown for; the other actions use that node.
        /// </summary>
        private void HandleMenuItemClick(GQLNode node, DCMenuItemType itemType)
        {
            switch (itemType)
            {
                case DCMenuItemType.EditName:
                    RenameNode(node);
                    break;
                case DCMenuItemType.NewFolder:
                    CreateFolder(dCCapable.CurrentFolder);
                    break;
                case DCMenuItemType.NewFile:
                    PickFile(dCCapable.CurrentFolder);
                    break;
                case DCMenuItemType.ViewDetails:
                    ShowDetails(node);
                    break;
                case DCMenuItemType.SetPermission:
                    OpenPermissions(node);
                    break;
                case DCMenuItemType.MoveToRecycleBin:
                    // Folders go through the asynchronous delete-status check first, while files
                    // go straight to the confirmation dialog. The async lambda is not awaited, so
                    // this method returns before the folder check finishes.
                    Action deleteAction = default;
                    if (node.Type == GQLNodeType.Folder)
                        deleteAction = async () => await DeleteFolderAsync(node);
                    else
                        deleteAction = () => DeleteFile(node);

                    deleteAction();
                    break;
                default:
                    break;
            }
        }

        private void PickFile(GQLFolder folder)
        {
            // Asks the system document picker for any openable file of any type; the choice
            // arrives in OnActivityResult under READ_REQUEST_CODE.
            Intent intent = new Intent(Intent.ActionOpenDocument)
                .AddCategory(Intent.CategoryOpenable)
                .SetType("*/*");

            this.StartActivityForResult(intent, READ_REQUEST_CODE);
        }

        /// <summary>
        /// Handles the picker result. It registers a file with the chosen display name in the open
        /// folder, then streams the picked content to the returned upload URL through UploadDialog.
        /// Canceled results and other request codes are ignored.
        /// </summary>
        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (requestCode == READ_REQUEST_CODE && resultCode == (int)Result.Ok)
            {
                global::Android.Net.Uri uri = null;
                if (data != null)
                {
                    uri = data.Data;
                    var resolver = Activity.ContentResolver;
                    // This stream is handed to UploadDialog and closed inside the completion
                    // callback, after CompleteUpload.
                    var inStream = resolver.OpenInputStream(uri);
                    string DisplayName = GetFilename(resolver, uri);
                    Java.IO.File file = new Java.IO.File(ExternalStorageManager.AvailableStoragePath);
                    Java.IO.File newFile = new Java.IO.File(file, DisplayName ?? string.Empty);

                    // The server-side file record is created before anything is uploaded; its
                    // UploadUrl, Id and FileId drive the upload and its completion.
                    var createFileResult = await dCCapable.CreateFile(dCCapable.CurrentFolder.Id, DisplayName);
                    if (createFileResult.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        ToasterManager.Show(ToasterType.Alarm, LocalizationManager.Translate("FailedToCreateFile"));
                        return;
                    }

                    string uploadUrl = createFileResult.CreateFile.UploadUrl;

                    var uploadManager = new UploadManager();

                    var uploadDialog = new UploadDialog(Context, ref inStream, uploadManager, uploadUrl);
                    uploadDialog.OutsideClickable = false;
                    // Runs after the upload finishes. It reports completion to the service, then
                    // moves the stream close and the list refresh onto the UI thread, because
                    // Android views may only be changed there.
                    Func<Task> completeAction = async () =>
                    {
                        var completeResult = await dCCapable.CompleteUpload(createFileResult.CreateFile.Id, createFileResult.CreateFile.FileId);

                        Action action = () =>
                        {
                            inStream.Close();
                            structureAdapter.UpdateAll(dCCapable.Nodes);
                            UpdateBreadcrumbs();
                        };
                        Activity.RunOnUiThread(action);
                    };

                    uploadDialog.CompleteUploadAction = completeAction;
                    uploadDialog.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Reads the display-name column for a content URI. It returns null when the query yields
        /// no cursor or no rows. The finally block closes the cursor even if reading throws.
        /// </summary>
        public string GetFilename(ContentResolver resolver, global::Android.Net.Uri uri)
        {
            string[] projection = { MediaStore.MediaColumns.DisplayName };
            string fileName = null;
            ICursor cursor = resolver.Query(uri, projection, null, null, null);
            if (cursor != null)
            {
                try
                {
                    if (cursor.MoveToFirst())
                    {
                        fileName = cursor.GetString(0);
                    }
                }
                finally
                {
                    cursor.Close();
                }
            }
            return fileName;
        }

        /// <summary>
        /// Breadcrumbs are folders too, so crumb taps and Backward take the first branch. After
        /// GetFolderAsync, both adapters are refilled from dCCapable's lists. A file without a
        /// revision link does nothing.
        /// </summary>
        private async Task NavigateAsync(GQLNode item)
        {
            if (item.Type == GQLNodeType.Folder)
            {
                var getFolderResult = await dCCapable.GetFolderAsync(item.Id, dCCapable.RootId);
                structureAdapter.UpdateAll(dCCapable.Nodes);
                UpdateBreadcrumbs();
            }
            else if (item is GQLFile file)
                if (file.Revision?.Link != null)
                {
                    // Queues the revision link under the file's name and confirms with a toast.
                    DownloadHelper.Enqueue(Context, file.Revision.Link, file.Name);
                    ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("DownloadStartedDescr"));
                }
        }

        /// <summary>
        /// Refills the crumb list and scrolls to its last entry; for example, 4 crumbs scroll to
        /// index 3. An empty list scrolls to 0 rather than -1.
        /// </summary>
        private void UpdateBreadcrumbs()
        {
            pathAdapter.UpdateAll(dCCapable.Breadcrumbs);
            var index = dCCapable.Breadcrumbs.Count > 0 ? dCCapable.Breadcrumbs.Count - 1 : 0;
            pathRecyclerView.SmoothScrollToPosition(index);
        }

        /// <summary>
        /// Navigates to the folder of the tapped crumb.
        /// </summary>
        private async void PathAdapter_ItemClick(object sender, int position)
        {
            ProgressManager.Message(string.Empty);
            await NavigateAsync(dCCapable.Breadcrumbs[position]);
            ProgressManager.End();
        }

        /// <summary>
        /// Must mirror UnassignEvents, so that repeated assign and unassign cycles never leave a
        /// handler attached twice.
        /// </summary>
        protected override void AssignEvents()
        {
            pathAdapter.ItemClick += PathAdapter_ItemClick;
            structureAdapter.ItemClick += StructureAdapter_ItemClick;
            structureAdapter.OptionsClick += StructureAdapter_OptionsClick;
            optionsMenuButton.Click += OptionsMenuBtn_Click;
        }

        protected override void UnassignEvents()
        {
            pathAdapter.ItemClick -= PathAdapter_ItemClick;
            structureAdapter.ItemClick -= StructureAdapter_ItemClick;
            structureAdapter.OptionsClick -= StructureAdapter_OptionsClick;
            optionsMenuButton.Click -= OptionsMenuBtn_Click;
        }

        /// <summary>
        /// Asks for a new name and, on OK, calls the folder or file rename according to the node
        /// type. On failure the server error is shown and the lists are left as they are. On
        /// success the grid is refreshed, and so are the crumbs if the renamed node is the open
        /// folder, because its name appears there; the ids are compared case-insensitively.
        /// </summary>
        private void RenameNode(GQLNode node)
        {
            var inputDialog = new NodeEditDialog(Context, node.Id, node.Name);
            inputDialog.Title = LocalizationManager.Translate("Rename");
            inputDialog.OkCallback += async (nodeId, name) =>
            {
                ProgressManager.Message(string.Empty);
                var renameResult = node.Type == GQLNodeType.Folder ?
                await dCCapable.RenameFolderAsync(nodeId, name) :
                await dCCapable.RenameFileAsync(nodeId, name);
                ProgressManager.End();

                if (renameResult.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    ToasterManager.Show(ToasterType.Alarm, renameResult.Error);
                    return;
                }

                ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("Success"));
                structureAdapter.UpdateAll(dCCapable.Nodes);
                if (string.Equals(dCCapable.CurrentFolder.Id, node.Id, StringComparison.OrdinalIgnoreCase))
                    UpdateBreadcrumbs();
            };
            inputDialog.ShowDialog();
        }

        /// <summary>
        /// Opens a dialog with an empty name, keyed to the parent id. OK creates the folder under
        /// that parent and refreshes only the grid, since the open folder stays the same.
        /// </summary>
        private void CreateFolder(GQLNode node)
        {
            var inputDialog = new NodeEditDialog(Context, node.Id, default(string));
            inputDialog.Title = LocalizationManager.Translate("AddFolder");
            inputDialog.OkCallback += async (parentId, name) =>
            {
                ProgressManager.Message(string.Empty);
                var createFolderResult = await dCCapable.CreateFolderAsync(parentId, name);
                ProgressManager.End();

                if (createFolderResult.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    ToasterManager.Show(ToasterType.Alarm, createFolderResult.Error);
                    return;
                }

                ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("Success"));
                structureAdapter.UpdateAll(dCCapable.Nodes);
            };
            inputDialog.ShowDialog();
        }

        /// <summary>
        /// Asks for confirmation, with the file name inserted into a translated format string and
        /// rendered as HTML, then deletes by id. Only a successful delete refreshes the grid.
        /// </summary>
        private void DeleteFile(GQLNode node)
        {
            var dialog = new NodeDeleteDialog(Context, node);
            dialog.Title = LocalizationManager.Translate("DeleteFile");
            dialog.Message = global::Android.Text.Html.FromHtml($"<p>{string.Format(LocalizationManager.Translate("FileToBeDeletedFormat"), node.Name)}</p>");
            dialog.OkCallback += async (nodeId) =>
            {
                ProgressManager.Message(string.Empty);
                var deleteFileResult = await dCCapable.DeleteFileAsync(nodeId);
                ProgressManager.End();

                if (deleteFileResult.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    ToasterManager.Show(ToasterType.Alarm, LocalizationManager.Translate("FileDeleteFail"));
                    return;
                }

                ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("FileDeleteSuccess"));
                structureAdapter.UpdateAll(dCCapable.Nodes);
            };
            dialog.ShowDialog();
        }

        /// <summary>
        /// Checks with the service before asking for confirmation. A failed request, or
        /// AccessToDelete being false, stops with a toast and no dialog. The confirmation shows
        /// FilesToDelete from that check; for example, a count of 5 is inserted into the translated
        /// message.
        /// </summary>
        private async Task DeleteFolderAsync(GQLNode node)
        {
            ProgressManager.Message(string.Empty);
            var deleteStatusResult = await dCCapable.DeleteStatus(node.Id);
            ProgressManager.End();

            if (deleteStatusResult.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ToasterManager.Show(ToasterType.Alarm, deleteStatusResult.Error);
                return;
            }

            if (!deleteStatusResult.DeleteStatus.AccessToDelete)
            {
                ToasterManager.Show(ToasterType.Alarm, LocalizationManager.Translate("DeleteFolderPermissionMissing"));
                return;
            }

            var dialog = new NodeDeleteDialog(Context, node);
            dialog.Title = LocalizationManager.Translate("DeleteFolder");
            dialog.Message = global::Android.Text.Html.FromHtml($"<p>{string.Format(LocalizationManager.Translate("FilesToBeDeletedFormat"), deleteStatusResult.DeleteStatus.FilesToDelete)}</p>");
            dialog.OkCallback += async (nodeId) =>
            {
                ProgressManager.Message(string.Empty);
                var deleteFolderResult = await dCCapable.DeleteFolderAsync(nodeId);
                ProgressManager.End();

                if (deleteFolderResult.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    ToasterManager.Show(ToasterType.Alarm, LocalizationManager.Translate("FolderDeleteFail"));
                    return;
                }

                ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("FolderDeleteSuccess"));
                structureAdapter.UpdateAll(dCCapable.Nodes);
            };
            dialog.ShowDialog();
        }

        /// <summary>
        /// The permissions button in the details view reuses OpenPermissions for the same node.
        /// </summary>
        private void ShowDetails(GQLNode node)
        {
            var inspectorView = new NodeDetailsInspectorView(Context, node, dCCapable);
            inspectorView.OnPermissionsClick = (a) => OpenPermissions(node);
            inspectorView.ShowDialog();
        }

        private void OpenPermissions(GQLNode node)
        {
            var iconResId = DCIconHelper.GetMenuItemIconResource(DCMenuItemType.SetPermission);
            // The title is the translation keyed by the enum member name, the same key the menu
            // row label uses.
            var title = LocalizationManager.Translate(Enum.GetName(typeof(DCMenuItemType), DCMenuItemType.SetPermission));
            var inspectorView = new NodePermissionsInspectorView(Context, iconResId, title, node, dCCapable);
            inspectorView.ShowDialog();
        }

        /// <summary>
        /// Moves one level up. With more than one crumb it opens the second-to-last one; for
        /// example, 3 crumbs open index 1. The count is taken before navigating, so the method
        /// returns true only when exactly one crumb was present. It returns false after moving up,
        /// and also when there are no crumbs.
        /// </summary>
        public override async Task<bool> Backward(bool showCancelDialog = false)
        {
            var count = dCCapable.Breadcrumbs.Count;

            if (count > 1)
            {
                ProgressManager.Message(string.Empty);
                await NavigateAsync(dCCapable.Breadcrumbs[count - 2]);
                ProgressManager.End();
            }

            return count == 1;
        }
    }
}

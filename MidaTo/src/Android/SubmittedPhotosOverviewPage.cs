/*
 * Lists the submitted photo buckets held by the SubmittedPhotosViewModel singleton in a load-more
 * recycler view. When the view model carries a load message, the page shows that message instead
 * of the list. Swipe refresh reloads the photos and rebuilds the adapter. Tapping an entry loads
 * it and opens a details view, and tapping a photo opens the gallery viewer. The plus button
 * creates a new bucket through ProjectsViewModel and navigates to the photo submit page with a
 * callback that reloads the photos.
 */
using global::Android.Runtime;
using global::Android.Views;
using Bumptech.Glide;
using MidaTo.Android.Adapters.Forms;
using MidaTo.Android.Pages.Mobile.Forms;
using MidaTo.Android.Pages.Mobile.Projects;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.ViewModels;
using System.Collections.ObjectModel;
using SwipeRefreshLayout = AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages.Popups;

namespace MidaTo.Android
{
    public class SubmittedPhotosOverviewPage : BasePage, View.IOnAttachStateChangeListener
    {
        #region View Objects
        
        private LoadMoreRecyclerView entriesListView;
        private global::Android.Widget.RelativeLayout btnAllSubmittedForms;
        private PhotosSubmittedRecyclerAdapter adapter;
        SwipeRefreshLayout swipeRefreshLayout;

        private bool _isLoading;
        
        MidaToTextView txtButtonAllSubmitedFormsText;
        
        /// <summary>
        /// Glide request manager tied to the activity and handed to the adapter for image loading.
        /// </summary>
        Bumptech.Glide.RequestManager requestManager;
        MidaToTextView txtPhotosLoadMessage;
        private global::Android.Widget.FrameLayout plusButton;

        #endregion
        #region Properties

        private SubmittedPhotosViewModel ViewModel => SubmittedPhotosViewModel.Instance;

        /// <summary>
        /// The same observable collection the adapter is built on, so positions from adapter clicks
        /// index it directly.
        /// </summary>
        private ObservableCollection<PhotoBucket> Photos => ViewModel.SubmittedPhotos;
        #endregion

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.page_projects_index_submitted_photos, null);

            view.AddOnAttachStateChangeListener(this);
            this.plusButton = view.FindViewById<global::Android.Widget.FrameLayout>(Resource.Id.plusButton);

            #region Find Controls
            this.entriesListView = view.FindViewById<LoadMoreRecyclerView>(Resource.Id.SubmittedPhotosProject);
            this.entriesListView.AddItemDecoration(new LoadMoreRecyclerView.SimpleDividerItemDecoration(Activity));

            this.btnAllSubmittedForms = view.FindViewById<global::Android.Widget.RelativeLayout>(Resource.Id.btnAllSubmittedForms);


            this.swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.questions_container_swipe_refresh_layout);
           
            this.txtButtonAllSubmitedFormsText = view.FindViewById<MidaToTextView>(Resource.Id.btnAllSubmittedFormsText);
            
            this.txtPhotosLoadMessage = view.FindViewById<MidaToTextView>(Resource.Id.txtPhotosLoadMessage);

            requestManager = Glide.With(Activity);
            #endregion
            #region Initialize

            //Initialize all elements
            this.Initialize();
            #endregion
            return view;
        }

        private void Initialize()
        {
            this.InitializeBtnAllSubmittedForms();
            this.InitializeEntries();
        }
        private void InitializeEntries()
        {
            // An empty load message means there are entries to show. Otherwise the list is hidden
            // and the message text shown, for example when the view model has nothing to display.
            if (string.IsNullOrEmpty(this.ViewModel.LoadPhotosMessage))
            {
                this.entriesListView.Visibility = ViewStates.Visible;
                txtPhotosLoadMessage.Text = "";
                txtPhotosLoadMessage.Visibility = ViewStates.Gone;
            }
            else
            {
                this.entriesListView.Visibility = ViewStates.Gone;
                txtPhotosLoadMessage.Text = ViewModel.LoadPhotosMessage;
                txtPhotosLoadMessage.Visibility = ViewStates.Visible;

            }

            // Creates a new adapter on every call, so handlers must be moved to it; Reload
            // detaches them before and attaches them after this runs.
            this.adapter = new PhotosSubmittedRecyclerAdapter(requestManager, this.ViewModel.SubmittedPhotos);

            this.entriesListView.SetAdapter(this.adapter);

        }

        private void InitializeBtnAllSubmittedForms()
        {
            // Labels the button "ChangeSelection"; its click opens the filter-change page.
            this.btnAllSubmittedForms.Clickable = true;
            
                string labelButtonAllSubmittedForms = LocalizationManager.Translate("ChangeSelection");

                

                this.txtButtonAllSubmitedFormsText.Text = labelButtonAllSubmittedForms;
           

        }
        public override void OnResume()
        {
            base.OnResume();
            // Sets AdjustNothing only while this page is resumed; OnPause restores AdjustResize
            // for other pages.
            this.Activity.Window.SetSoftInputMode(SoftInput.AdjustNothing);

        }

        public override void OnPause()
        {
            base.OnPause();
            this.Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }

        #region Event
        protected override void AssignEvents()
        {
            this.plusButton.Click += this.PlusButtonOnClick;
            this.btnAllSubmittedForms.Click += this.AllSubmittedForms_Click;
            this.swipeRefreshLayout.Refresh += this.SwipeRefreshLayout_Refresh;
            adapter.OnItemClicked += Item_Click;
            adapter.OnPhotoClicked += Photo_Click;
        }

        protected override void UnassignEvents()
        { 
            this.plusButton.Click -= this.PlusButtonOnClick;
            this.btnAllSubmittedForms.Click -= this.AllSubmittedForms_Click;
            this.swipeRefreshLayout.Refresh -= this.SwipeRefreshLayout_Refresh;
            adapter.OnItemClicked -= Item_Click;
            adapter.OnPhotoClicked -= Photo_Click;
        }



        private void AllSubmittedForms_Click(object sender, System.EventArgs e)
        {

            NavigationManager.Forward(typeof(SubmittedPhotosChangeFilterPage), false, null, false);
        }

        private void SwipeRefreshLayout_Refresh(object sender, System.EventArgs e)
        {
            this.Reload();
        }

        /// <summary>
        /// Passes true to GetSubmittedPhotosAsync, the same flag AddImagesCallback uses. Handlers
        /// are detached for the duration. On failure they are reattached to the existing adapter.
        /// On success Initialize rebuilds the adapter first, the list scrolls to the top, and the
        /// handlers are then attached to the new adapter.
        /// </summary>
        public async void Reload()
        {
            this.UnassignEvents();

            this.entriesListView.Enabled = false;
            var result = await this.ViewModel.GetSubmittedPhotosAsync(true);
            this.swipeRefreshLayout.Refreshing = false;
            this.entriesListView.Enabled = true;

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                this.AssignEvents();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
            }
            else
            {
                this.Initialize();
                this.entriesListView.ScrollToPosition(0);
                this.AssignEvents();
            }
        }

        /// <summary>
        /// Opens the gallery viewer with the bucket picture's URL and status at the tapped
        /// position.
        /// </summary>
        private async void Photo_Click(int position)
        {
            NavigationManager.ForwardToGalleryPhotoViewPage(Photos[position].Picture.Url, true, Photos[position].Picture.Status);
        }
        private async void Item_Click(int position)
        {

            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            // Loads the tapped bucket as the view model's current item; the details view is built
            // from CurrentItem only after a 200 OK result.
            var result = await ViewModel.SetCurrentItemAsync(this.Photos[position]);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
                return;
            }

            ProgressManager.End();
            new SubmittedPhotoDetailsView(this.Activity, this.ViewModel.CurrentItem).Show();
        }
        private async void PlusButtonOnClick(object sender, System.EventArgs e)
        {
            // Creates a new photo bucket first; on a non-OK result the page alerts and stays put.
            var result = await ProjectsViewModel.Instance.CreatePhotoBucketAsync();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.ShowFromNavigation(result);
                return;
            }
            var action = new System.Action(AddImagesCallback);
            // Set before navigating so the submit page starts in its initial state.
            ProjectSubmitPhotosPage.InitialStart = true;
            NavigationManager.Forward(typeof(ProjectSubmitPhotosPage), false, action);
        }

        /// <summary>
        /// Runs when the submit page invokes the callback; it shows a progress display with no text
        /// while photos reload and ends it when the call completes.
        /// </summary>
        private async void AddImagesCallback()
        {
            ProgressManager.Message(string.Empty, false);
            await this.ViewModel.GetSubmittedPhotosAsync(true);
            ProgressManager.End();
        }


        #region View.IOnAttachStateChangeListener
        public void OnViewAttachedToWindow(View attachedView)
        {

        }

        public void OnViewDetachedFromWindow(View detachedView)
        {

        }

        #endregion
        #endregion
    }
}

/*
 * Edits the trip-log additions held by the shared TriplogViewModel instance, in a list whose
 * footer carries a comment view and a save button. On success, saving navigates back; on failure
 * it shows the error inline or in an alert. Cancelling resets the additions through the view
 * model. Push updates of addition values refresh the list. The soft-input mode is pan while the
 * page exists and goes back to resize when it is destroyed.
 */
using global::Android.OS;
using MidaTo.Shared.ViewModels;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models.Results;
using System.Threading.Tasks;
using MidaTo.Shared;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class TripLogAdditionsPage : Pages.BaseCancalablePage
    {
        private ListView listView;
        private View footerView;
        private MidaToTextView commentTextView;
        private TripLogAdditionsListAdapter adapter;
        private MidaToButton saveButton;

        protected TriplogViewModel ViewModel => TriplogViewModel.Instance;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // With pan, the keyboard slides the content up instead of resizing the window;
            // OnDestroy switches back to AdjustResize.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustPan);

            View view = inflater.Inflate(Resource.Layout.MyTripOptionalsEditPage, null);
            listView = view.FindViewById<ListView>(Resource.Id.ListView);
            footerView = inflater.Inflate(Resource.Layout.MyTripOptionalsEditPageFooter, null);
            commentTextView = footerView.FindViewById<MidaToTextView>(Resource.Id.CommentTextView);
            saveButton = footerView.FindViewById<MidaToButton>(Resource.Id.SaveButton);
            // As a footer, the comment view and save button scroll with the list and sit after the
            // last addition.
            listView.AddFooterView(footerView);

            KeyboardManager.HideEditorOnTouch(view);
            KeyboardManager.HideEditorOnTouch(listView);

            Initialize();

            return view;
        }

        protected void Initialize()
        {
            adapter = new TripLogAdditionsListAdapter(Activity, ViewModel.Additions);
            listView.Adapter = adapter;

            // ResetAdditions runs synchronously, so each callback wraps its result in an already
            // completed task to fit the asynchronous callback shape; the forced variant passes
            // force: true.
            TryCancelModelCallback = () =>
            {
                TaskCompletionSource<BaseResult> callback = new TaskCompletionSource<BaseResult>();

                BaseResult result = ViewModel.ResetAdditions();

                callback.SetResult(result);

                return callback.Task;

            };
            ForceCancelModelCallback = () =>
            {
                TaskCompletionSource<BaseResult> callback = new TaskCompletionSource<BaseResult>();

                BaseResult result = ViewModel.ResetAdditions(force: true);

                callback.SetResult(result);

                return callback.Task;
            };
        }

        protected override void AssignEvents()
        {
            ViewModel.PulseUpdate += ViewModel_PulseUpdate;
            saveButton.Click += SaveButtonOnClick;
        }

        /// <summary>
        /// Must remove exactly the handlers AssignEvents added; otherwise the singleton view model
        /// keeps holding a reference to this page.
        /// </summary>
        protected override void UnassignEvents()
        {
            ViewModel.PulseUpdate -= ViewModel_PulseUpdate;
            saveButton.Click -= SaveButtonOnClick;
        }

        protected void SaveButtonOnClick(object sender, System.EventArgs e)
        {
            BaseResult result = ViewModel.SaveAdditions();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                // When quantities or comments are missing, the error appears in the footer's
                // comment view; any other failure pops an alert.
                if (ViewModel.MissingAdditionsQuantityCount > 0 || ViewModel.MissingAdditionsCommentCount > 0)
                {
                    commentTextView.Text = result.Error;
                }
                else
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }
            }
            else
            {
                NavigationManager.Backward();
            }
        }

        private void ViewModel_PulseUpdate(Shared.Models.PushNotifications.NotificationType messageType)
        {
            // Update addition value
            if (messageType == Shared.Models.PushNotifications.NotificationType.AdditionValuesUpdate && Activity != null)
            {
                // A null Activity means the page is no longer attached, so the update is ignored;
                // otherwise the keyboard is hidden before the rows are refreshed from the view
                // model.
                KeyboardManager.HideEditor(Activity);
                adapter.UpdateAll(ViewModel.Additions);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }
    }
}

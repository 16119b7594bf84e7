/*
 * Page listing the unit additions of WorkHoursViewModel.Instance, with a footer holding a comment
 * text and a save button. Saving asks the view model to store the additions and then either shows
 * its error or returns one page back. The two cancel callbacks reset the additions through the
 * view model. A PulseUpdate service-action notification reloads the list from the view model.
 */
using System;
using System.Threading.Tasks;
using global::Android.App;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;

using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
using Debug = System.Diagnostics.Debug;
using MidaTo.Android.Pages;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class WorkhoursUnitAdditionsPage : BaseCancalablePage
    {
        // 'ListView'
        private ListView listView;
        // 'Footer' view
        private View footerView;

        private MidaToTextView commentTextView;

        private WorkhoursUnitAdditionsListAdapter adapter;

        private MidaToButton saveButton;

        public WorkHoursViewModel ViewModel => WorkHoursViewModel.Instance;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Selecting keyboard nabar mode
            Activity.Window.SetSoftInputMode(SoftInput.AdjustPan);

            // Set contentView
            View view = inflater.Inflate(Resource.Layout.page_workhours_unit_additions, null);

            // Get UI references
            listView = view.FindViewById<ListView>(Resource.Id.listView);
            // The footer is inflated separately and added to the list, so the comment and save
            // button scroll with the rows. It is added before Initialize assigns the adapter,
            // which older Android versions require for footers.
            footerView = inflater.Inflate(Resource.Layout.page_workhours_unit_additions_footer, null);

            commentTextView = footerView.FindViewById<MidaToTextView>(Resource.Id.commentTextView);
            saveButton = footerView.FindViewById<MidaToButton>(Resource.Id.saveButton);

            listView.AddFooterView(footerView);

            KeyboardManager.HideEditorOnTouch(view);
            KeyboardManager.HideEditorOnTouch(listView);

            // Setup
            Initialize();

            return view;
        }

        protected void Initialize()
        {
            adapter = new WorkhoursUnitAdditionsListAdapter(Activity, ViewModel.UnitAdditions, ViewModel);

            // Set ListView Adapter
            listView.Adapter = adapter;

            // Cancalable
            TryCancelModelCallback = () =>
            {
                // ResetAdditions runs synchronously; the TaskCompletionSource only wraps its
                // result in an already completed Task for the base page.
                TaskCompletionSource<BaseResult> tcs = new TaskCompletionSource<BaseResult>();
                var result = ViewModel.ResetAdditions(false);

                // The addition type is cleared only when the reset succeeds; otherwise the failed
                // result is returned as is and the type stays unchanged.
                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    ViewModel.AdditionType = Shared.Models.WorkHours.AdditionType.None;
                }

                tcs.SetResult(result);
                return tcs.Task;
            };

            // Cancalable
            ForceCancelModelCallback = () =>
            {
                TaskCompletionSource<BaseResult> tcs = new TaskCompletionSource<BaseResult>();
                // In the forced variant, the addition type is cleared whatever status the reset
                // returns.
                var result = ViewModel.ResetAdditions(true);
                ViewModel.AdditionType = Shared.Models.WorkHours.AdditionType.None;

                tcs.SetResult(result);
                return tcs.Task;
            };
        }

        protected override void AssignEvents()
        {
            ViewModel.PulseUpdate += ViewModel_PulseUpdate;
            saveButton.Click += SaveButtonOnClick;
        }

        protected override void UnassignEvents()
        {
            ViewModel.PulseUpdate -= ViewModel_PulseUpdate;
            saveButton.Click -= SaveButtonOnClick;
        }

        protected void SaveButtonOnClick(object sender, EventArgs e)
        {
            var saveResult = ViewModel.SaveAdditions();
            if (saveResult.StatusCode != System.Net.HttpStatusCode.OK)
            {
                // Missing quantity or comment counts are shown inline in the footer's comment
                // text; any other failure opens an alert instead.
                if (ViewModel.MissingAdditionsQuantityCount > 0 || ViewModel.MissingAdditionsCommentCount > 0)
                {
                    commentTextView.Text = saveResult.Error;
                }
                else
                {
                    AlertManager.Show(saveResult.Title, saveResult.Error, LocalizationManager.Translate("Ok"), null, false);
                }

                return;
            }

            // Cleared before navigating back one page, so the view model leaves addition mode only
            // on a successful save.
            ViewModel.AdditionType = Shared.Models.WorkHours.AdditionType.None;

            NavigationManager.Backward(false, 1);
        }

        private void ViewModel_PulseUpdate(NotificationType messageType)
        {
            // Ignores other notification types and calls that arrive after the page has lost its
            // Activity, which HideEditor needs.
            if (messageType != NotificationType.PulseUpdate_ServiceAction || Activity == null)
            {
                return;
            }

            KeyboardManager.HideEditor(Activity);

            // Reloads all rows from the view model's current list after the keyboard is hidden.
            adapter.UpdateAll(ViewModel.UnitAdditions);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // Restores AdjustResize on the hosting Activity's window, undoing the AdjustPan set in
            // OnCreateView.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }
    }
}

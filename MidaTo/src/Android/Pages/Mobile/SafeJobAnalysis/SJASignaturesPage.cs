/*
 * Lists the current SJA's participants with their signatures, plus a request-signatures section
 * whose layout depends on the item's RequestSignaturesState. A sign tap goes through
 * AdapterOnSignButtonClicked and HandleClick, which records the row in currentPosition and opens
 * either the signature viewer (restricted mode) or the signature drawing page. A signature path
 * returned in OnActivityResult is passed to ExecuteAsync, which attaches it to the participant at
 * currentPosition, uploads it and refreshes the list. Pull-to-refresh reloads the item and its
 * overview, and remote-completion notifications re-apply restricted mode. The request button
 * either signs for the current user, requests signatures directly, or shows a confirmation popup
 * first.
 */
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using MidaTo.Android.Adapters.SafeJobAnalysis;
using MidaTo.Android.Helpers;
using MidaTo.Android.Interfaces;
using MidaTo.Android.Pages.Popups;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.SafeJobAnalysis;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.SafeJobAnalysis
{
    public class SJASignaturesPage : BaseScrollBottomReachedPage, IActionExecutable
    {
        /// <summary>
        /// This is read live from the current item's ReviewViewOnly and is false when no item is
        /// current. In this mode a sign tap only shows an existing signature.
        /// </summary>
        public bool RestrictedMode => viewModel.CurrentItem?.ReviewViewOnly ?? false;

        private SJAViewModel viewModel => SJAViewModel.Instance;

        /// <summary>
        /// This falls back to HideAll when no item is current, which hides the whole request
        /// section.
        /// </summary>
        private SJARequestSignaturesState RequestSignaturesState => viewModel.CurrentItem?.RequestSignaturesState ?? SJARequestSignaturesState.HideAll;

        private RelativeLayout headerView;
        private SwipeRefreshLayout swipeRefreshLayout;
        private ListView listView;
        private LayoutInflater inflater;
        private SJASignaturesAdapter adapter;

        private View listViewHeader;

        private LinearLayout requestSignaturesContainer;
        private MidaToButton requestSignaturesButton;

        private LinearLayout pullToRefreshHintView;

        private MidaToTextView requestSignsDescriptionTextView;

        /// <summary>
        /// The popup is recreated on each Initialize, which means on every resume.
        /// </summary>
        private SJARequestSignaturesPopup requestSignaturesPopup;

        public SJASignaturesPage()
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.inflater = inflater;

            var view = inflater.Inflate(MidaTo.Android.Resource.Layout.sja_signatures_page, null);
            // The header lives in the host activity, not in this fragment's view, and it anchors
            // the toasts shown after a signature request. It is null if the fragment has no
            // activity.
            headerView = Activity?.FindViewById<RelativeLayout>(MidaTo.Android.Resource.Id.headerView);
            swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(MidaTo.Android.Resource.Id.swipeRefreshView);
            listView = view.FindViewById<ListView>(MidaTo.Android.Resource.Id.listView);
            // The header is inflated against the list without attaching and then added as a list
            // header, so the pull-to-refresh hint inside it scrolls with the rows.
            listViewHeader = inflater.Inflate(MidaTo.Android.Resource.Layout.sja_signatures_page_list_view_header, listView, false);
            listView.AddHeaderView(listViewHeader);
            requestSignaturesContainer = view.FindViewById<LinearLayout>(MidaTo.Android.Resource.Id.requestSignaturesContainer);
            pullToRefreshHintView = listViewHeader.FindViewById<LinearLayout>(MidaTo.Android.Resource.Id.pullToRefreshHintView);
            requestSignsDescriptionTextView = view.FindViewById<MidaToTextView>(MidaTo.Android.Resource.Id.requestSignsDescriptionTextView);
            requestSignaturesButton = view.FindViewById<MidaToButton>(MidaTo.Android.Resource.Id.requestSignaturesButton);
            return view;
        }

        public override void OnResume()
        {
            // Initialize creates the adapter and popup that AssignEvents subscribes to, so it has
            // to run before those handlers are attached.
            Initialize();
            base.OnResume();
        }

        public async override void OnActivityResult(int requestCode, int resultCode, global::Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only results for request code 2135 that carry a non-empty SIGNATURE_URI extra are
            // applied; all other results are ignored.
            if (requestCode == 2135 && data != null)
            {
                string signaturePath = data.GetStringExtra("SIGNATURE_URI");

                if (!string.IsNullOrEmpty(signaturePath))
                {
                    await ExecuteAsync(new object[] { signaturePath });
                }
            }
        }

        protected override void AssignEvents()
        {
            adapter.SignButtonClicked += AdapterOnSignButtonClicked;
            swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
            requestSignaturesButton.Click += RequestSignaturesButtonOnClick;
            requestSignaturesPopup.ContinueClickedCallback += ContinueClickedCallback;

            // This subscribes on the shared view model, so UnassignEvents has to remove it or a
            // paused page would keep reacting.
            viewModel.SJARemotelyCompleted += ViewModelOnSJARemotelyCompleted;
        }

        protected override void UnassignEvents()
        {
            adapter.SignButtonClicked -= AdapterOnSignButtonClicked;
            swipeRefreshLayout.Refresh -= SwipeRefreshLayout_Refresh;
            requestSignaturesButton.Click -= RequestSignaturesButtonOnClick;
            requestSignaturesPopup.ContinueClickedCallback -= ContinueClickedCallback;

            viewModel.SJARemotelyCompleted -= ViewModelOnSJARemotelyCompleted;
        }

        private void Initialize()
        {
            if (adapter == null)
            {
                // The adapter is created once, and with no current item it starts on an empty
                // list.
                adapter = new SJASignaturesAdapter(Activity, viewModel.CurrentItem?.Participants ?? new List<INamed>());
            }

            // The modes are re-read on every resume, since the current item may have changed while
            // the page was hidden.
            adapter.RestrictedMode = RestrictedMode;

            if (viewModel.CurrentItem != null)
            {
                adapter.SignOnlyMode = viewModel.CurrentItem.SignOnlyMode;
            }

            listView.Adapter = adapter;

            requestSignaturesPopup = new SJARequestSignaturesPopup(Activity);

            SetRequestSignaturesSection();
            bottomReached = true;
        }

        private void SetRequestSignaturesSection()
        {
            // Maps the state to visibility. HideAll hides the section and the hint.
            // ShowAddSignature shows only the button, labelled AddYourSignature. ShowNotRequested
            // shows the button and the explanation. ShowRequested hides the button and shows the
            // description and the pull-to-refresh hint. Any other value leaves the views as they
            // are.
            switch (RequestSignaturesState)
            {
                default: break;
                case SJARequestSignaturesState.HideAll:
                    requestSignaturesContainer.Visibility = ViewStates.Gone;
                    pullToRefreshHintView.Visibility = ViewStates.Gone;
                    break;
                case SJARequestSignaturesState.ShowAddSignature:
                    pullToRefreshHintView.Visibility = ViewStates.Gone;
                    requestSignaturesContainer.Visibility = ViewStates.Visible;
                    requestSignaturesButton.Visibility = ViewStates.Visible;
                    requestSignsDescriptionTextView.Visibility = ViewStates.Gone;
                    requestSignaturesButton.Text = LocalizationManager.Translate("AddYourSignature");
                    break;
                case SJARequestSignaturesState.ShowNotRequested:
                    requestSignaturesContainer.Visibility = ViewStates.Visible;
                    pullToRefreshHintView.Visibility = ViewStates.Gone;
                    requestSignaturesButton.Visibility = ViewStates.Visible;
                    requestSignsDescriptionTextView.Visibility = ViewStates.Visible;
                    requestSignaturesButton.Text = LocalizationManager.Translate("RequestSignature");
                    requestSignsDescriptionTextView.Text = LocalizationManager.Translate("RequestSignaturesExplanaition");
                    break;
                case SJARequestSignaturesState.ShowRequested:
                    requestSignaturesContainer.Visibility = ViewStates.Visible;
                    pullToRefreshHintView.Visibility = ViewStates.Visible;
                    requestSignaturesButton.Visibility = ViewStates.Gone;
                    requestSignsDescriptionTextView.Visibility = ViewStates.Visible;
                    requestSignsDescriptionTextView.Text = LocalizationManager.Translate("RequestSignaturePopupMessage3");
                    break;
            }
        }

        private void AdapterOnSignButtonClicked(object sender, int position)
        {
            // The tap is ignored when no item is current, when the row is not an SJAParticipant,
            // or when sign-only mode is on and the row is someone other than the current user.
            if (!(viewModel.CurrentItem?.Participants[position] is SJAParticipant participant) || (!participant.IsMe && viewModel.CurrentItem.SignOnlyMode))
            {
                return;
            }

            NavigationManager.CurrentPage = this;
            HandleClick(position);
        }

        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs eventArgs)
        {
            // Handlers are detached and the list disabled during the reload, so taps and further
            // refreshes cannot act on rows that are being replaced.
            UnassignEvents();

            listView.Enabled = false;

            // The item is reloaded by Id and then an overview fetch is forced; only the overview
            // call's result decides whether an error alert appears.
            BaseResult result = await viewModel.SetCurrentItemAsync(new SJAnalysis { Id = viewModel.CurrentItem.Id });

            result = await viewModel.GetOverviewAsync(force: true);

            // The section and list are refreshed even on failure, from whatever the view model now
            // holds.
            SetRequestSignaturesSection();
            adapter.UpdateAll(viewModel.CurrentItem?.Participants ?? new List<INamed>());
            swipeRefreshLayout.Refreshing = false;

            listView.Enabled = true;

            AssignEvents();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
            }
        }

        private async void RequestSignaturesButtonOnClick(object sender, EventArgs e)
        {
            // In ShowAddSignature the button signs for the participant flagged IsMe, reusing the
            // sign-tap path with that row's index.
            if (viewModel.CurrentItem.RequestSignaturesState == SJARequestSignaturesState.ShowAddSignature)
            {
                INamed participant = viewModel.CurrentItem.Participants.FirstOrDefault(t => (t as SJAParticipant).IsMe);
                int position = viewModel.CurrentItem.Participants.IndexOf(participant);
                AdapterOnSignButtonClicked(null, position);
            }
            else if (MidaTo.Shared.Settings.Instance.SJA_RequestSignsDontShowPopup)
            {
                // The popup is skipped once the user has chosen not to see it again; otherwise
                // ContinueClickedCallback sends the request after the popup.
                await RequestSignaturesAsync();
            }
            else
            {
                requestSignaturesPopup.Show();
            }
        }

        async void ContinueClickedCallback(bool dontShowAgain)
        {
            // The don't-show-again choice is saved in shared settings before sending, so later
            // clicks skip the popup.
            if (dontShowAgain)
            {
                MidaTo.Shared.Settings.Instance.SJA_RequestSignsDontShowPopup = true;
            }

            await RequestSignaturesAsync();
        }

        private async Task RequestSignaturesAsync()
        {
            ProgressManager.Message("", false);

            BaseResult result = await viewModel.RequestSignaturesAsync();

            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // Both the success and failure toasts show for 2000 ms, anchored to the activity
                // header.
                ToasterManager.Show(headerView, ToasterType.Successful, LocalizationManager.Translate("RequestSignaturesSuccessMessage"), null, 2000, null);
            }
            else
            {
                ToasterManager.Show(headerView, ToasterType.Alarm, LocalizationManager.Translate("RequestSignaturesTryAgain"), null, 2000, null);
            }

            ProgressManager.End();

            // The section is re-run because a successful request can change
            // RequestSignaturesState.
            SetRequestSignaturesSection();
        }

        private int currentPosition;

        private void HandleClick(int position)
        {
            // The position is saved for ExecuteAsync, which applies the returned signature to this
            // row.
            currentPosition = position;

            // Restricted mode only shows an existing signature, so a participant without one does
            // nothing.
            if (RestrictedMode)
            {
                var participant = viewModel.CurrentItem.Participants[position] as SJAParticipant;

                if (participant != null && participant.Signature != null)
                {
                    NavigationManager.ForwardToSignatureViewPage(participant.Signature.Url, participant.Name);
                }
            }
            else
            {
                // Otherwise this opens the drawing page titled with the participant's name.
                NavigationManager.ForwardToSignatureDrawPage(signature => { SaveCallback(signature, position); }, false, true, viewModel.CurrentItem.Participants[position].Name);
            }
        }

        private void SaveCallback(Signature signature, int position)
        {
        }

        private async void ViewModelOnSJARemotelyCompleted(int sjaid, PushNotification notification)
        {
            ProgressManager.Message(String.Empty, false);

            // Completion can switch the item to view-only, so restricted mode is re-read before
            // the list is rebuilt.
            adapter.RestrictedMode = RestrictedMode;

            SetRequestSignaturesSection();
            adapter.UpdateAll(viewModel.CurrentItem?.Participants ?? new List<INamed>());

            ProgressManager.End();
        }

        public async Task<bool> ExecuteAsync(params object[] args)
        {
            // args[0] is the signature path passed in from OnActivityResult.
            string signaturePath = args[0].ToString();

            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            // If the row at currentPosition is not an SJAParticipant, nothing is changed or
            // uploaded, but the section refresh and progress end still run.
            if (viewModel.CurrentItem.Participants[currentPosition] is SJAParticipant participant)
            {
                if (participant.Signature == null)
                {
                    // A participant without a signature gets a new one holding only the path; an
                    // existing signature also gets Local status and the current time.
                    participant.Signature = new Signature { Url = signaturePath };
                }
                else
                {
                    participant.Signature.Url = signaturePath;
                    participant.Signature.SignatureStatus = ImageStatus.Local;
                    participant.Signature.SignatureDate = DateTime.Now;
                }

                // The upload is addressed by the same currentPosition used above.
                BaseResult result = await viewModel.UploadSignatureAsync(currentPosition);

                // The list is refreshed from the updated participants, or an adapter is built if
                // none exists yet.
                if (adapter != null)
                {
                    adapter.UpdateAll(viewModel.CurrentItem.Participants);
                }
                else
                {
                    adapter = new SJASignaturesAdapter(Activity, viewModel.CurrentItem.Participants);
                }

                // A signature can complete the SJA; once the phase is Completed, the adapter picks
                // up the item's current restricted mode.
                if (viewModel.CurrentItem.Phase == SJAPhase.Completed)
                {
                    adapter.RestrictedMode = RestrictedMode;
                }

                // An HTTP 409 Conflict from the upload shows the invalid-version popup; other
                // failures show nothing here.
                if (result.StatusCode == System.Net.HttpStatusCode.Conflict)
                {
                    SJAInvalidVersionPopup invalidVersionPopup = new SJAInvalidVersionPopup(Activity);
                    invalidVersionPopup.Show(true);
                }
            }

            SetRequestSignaturesSection();

            ProgressManager.End();

            // This always reports true, whatever the upload result.
            return true;
        }
    }
}

/*
 * Shows how many selected registrations were approved and how many were ignored, and its OK button
 * reloads the external hours data and returns to the overview page. The counts come from
 * CurrentItem on the shared ExternalHoursViewModel singleton. The reload resets the filter and
 * fetches the initialization data. For a user who is not impersonated, it also reapplies the
 * project and subproject saved in Settings before loading the overview.
 */
using global::Android.Content;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.ViewModels;
using System;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.ExternalHours
{
    public class ExternalHoursThankYouPage : BasePage
    {
        private MidaToTextView approvedCountTextView;
        private MidaToTextView ignoredCountTextView;
        private MidaToButton okButton;

        private ExternalHoursViewModel viewModel { get { return ExternalHoursViewModel.Instance; } }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.external_hours_thank_you, null);

            approvedCountTextView = view.FindViewById<MidaToTextView>(Resource.Id.approved_count_text_view);
            ignoredCountTextView = view.FindViewById<MidaToTextView>(Resource.Id.ignored_count_text_view);
            okButton = view.FindViewById<MidaToButton>(Resource.Id.ok_button);

            Initialize();

            return view;
        }

        void Initialize()
        {
            // Ignored is the number selected minus the number approved. For example, 5 selected
            // registrations with SelectionCount 3 show 3 approved and 2 ignored.
            approvedCountTextView.Text = string.Format(LocalizationManager.Translate("ApprovedCount"), viewModel.CurrentItem.SelectionCount);
            ignoredCountTextView.Text = string.Format(LocalizationManager.Translate("IgnoredCount"), viewModel.CurrentItem.SelectedWHRegistrations.Count - viewModel.CurrentItem.SelectionCount);
        }

        protected override void AssignEvents()
        {
            okButton.Click += OkButton_Click;
        }

        protected override void UnassignEvents()
        {
            okButton.Click -= OkButton_Click;
        }

        private async void OkButton_Click(object sender, EventArgs e)
        {
            // Any failed call ends the progress message, shows the result as an alert and returns,
            // leaving this page in place. Only the success path reaches the navigation at the end.
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            viewModel.ResetFilter(false);

            Shared.Models.Results.BaseResult result = await viewModel.GetInitializeAsync(false);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.ShowFromNavigation(result);
                return;
            }
            else if (!Settings.Instance.IsImpersonated)
            {
                // The saved filter ids are applied only when the user is not impersonated. The
                // overview is fetched only when ApplyFilter returns true; otherwise navigation
                // goes ahead without fetching it.
                int projectId = Settings.Instance.ExternalHoursFilterProjectId;
                int subProjectId = Settings.Instance.ExternalHoursFilterSubProjectId;

                if (viewModel.ApplyFilter(projectId, subProjectId))
                {
                    result = await viewModel.GetOverviewAsync();

                    if (result.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        ProgressManager.End();
                        AlertManager.ShowFromNavigation(result);
                        return;
                    }
                }
            }

            // The back stack is cleared with EraseBackStack(0), and then the overview page is
            // opened again with the reloaded data.
            NavigationManager.EraseBackStack(0);
            NavigationManager.Forward(typeof(ExternalHoursOverviewPage), false);
        }
    }
}

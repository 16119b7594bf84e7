/*
 * Edits the subtask held in SJAViewModel.Instance.CurrentSubtask one field at a time. OnCreateView
 * finds the section views, and Initialize copies the subtask's values into them and registers the
 * cancel callbacks for the base page. Each ValueChanged handler writes its edit straight back to
 * that same Subtask object, so this page keeps no separate draft. The responsible participant and
 * the hazards are chosen on universal select pages that work through the view model's
 * context-aware collection, selected index and search term, which are set here before navigating.
 * Save asks the view model to store the subtask; on failure it scrolls to the field named in the
 * result and flags it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results.SafeJobAnalysis;
using MidaTo.Shared.Models.SafeJobAnalysis;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.SafeJobAnalysis
{
    public class SJASubTaskPage : BaseCancalablePage
    {
        private MidaToTextView HeaderTextView;

        private FrameLayout closeButton;
        private MidaToButton CancelButton;
        private MidaToButton SaveButton;
        private MidaToFieldMultiLineEditView titleSection;
        private MidaToFieldMultiLineEditView descriptionSection;
        private MidaToFieldMultiLineEditView preventiveMeasuresSection;
        private MidaToFieldMultiLineEditView otherHazardDescriptionSection;
        private MidaToFieldSelectView responsibleSection;
        private MidaToFieldSelectView hazardSection;
        private MidaToFieldSeverityView severitySection;

        private SJAViewModel ViewModel => SJAViewModel.Instance;
        /// <summary>
        /// This is read from the singleton on every access, so if the view model switches its
        /// current subtask, later handlers write to the new one.
        /// </summary>
        private Subtask CurrentItem => SJAViewModel.Instance.CurrentSubtask;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View outerView = inflater.Inflate(Resource.Layout.SJASubtaskPage, null);

            HeaderTextView = outerView.FindViewById(Resource.Id.sJASubtaskPage_headerTextView) as MidaToTextView;
            closeButton = outerView.FindViewById(Resource.Id.sJASubtaskPage_closeButton) as FrameLayout;
            titleSection = outerView.FindViewById(Resource.Id.sJASubtaskPage_titleSection) as MidaToFieldMultiLineEditView;
            descriptionSection = outerView.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.sJASubtaskPage_descriptionSection);
            descriptionSection.SingleLine = false;
            preventiveMeasuresSection = outerView.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.sJASubtaskPage_preventiveMeasuresSection);
            preventiveMeasuresSection.SingleLine = false;
            responsibleSection = outerView.FindViewById(Resource.Id.sJASubtaskPage_responsibleSection) as MidaToFieldSelectView;
            hazardSection = outerView.FindViewById(Resource.Id.sJASubtaskPage_hazardSection) as MidaToFieldSelectView;
            otherHazardDescriptionSection = outerView.FindViewById(Resource.Id.sJASubtaskPage_otherHazardDescriptionSection) as MidaToFieldMultiLineEditView;
            severitySection = outerView.FindViewById(Resource.Id.sJASubtaskPage_severitySection) as MidaToFieldSeverityView;
            CancelButton = outerView.FindViewById(Resource.Id.sJASubtaskPage_cancelButton) as MidaToButton;
            SaveButton = outerView.FindViewById(Resource.Id.sJASubtaskPage_addButton) as MidaToButton;

            this.Initialize();

            return outerView;
        }

        private void Initialize()
        {
            // An Id of 0 marks a subtask that has not been saved yet. It gets a localized header
            // built from the NewFormatted format and the lowercased Subtask word; any other Id
            // shows the serial number.
            this.HeaderTextView.Text = this.CurrentItem.Id == 0
                ? string.Format(ViewModelBase.StringService.NewFormatted, ViewModelBase.StringService.Subtask.ToLower())
                : this.CurrentItem.SerialNumber;

            this.titleSection.Value = this.CurrentItem.Title;
            this.titleSection.IsErasable = true;
            this.titleSection.ValueHint = LocalizationManager.Translate("Enter");

            this.descriptionSection.Value = this.CurrentItem.Description;
            this.descriptionSection.IsErasable = true;
            this.descriptionSection.ValueHint = LocalizationManager.Translate("Enter");
            this.responsibleSection.ValueHint = LocalizationManager.Translate("Select");
            // With no participant the field shows an empty string.
            this.responsibleSection.Value = this.CurrentItem.ResponsibleParticipant != null ? this.CurrentItem.ResponsibleParticipant.Name : string.Empty;

            this.hazardSection.ValueHint = LocalizationManager.Translate("Select");
            // Only the first potential hazard's name is shown, even when the list holds more than
            // one.
            this.hazardSection.Value = this.CurrentItem.PotentialHazards.Count > 0 ? this.CurrentItem.PotentialHazards[0].Name : string.Empty;

            this.otherHazardDescriptionSection.IsErasable = true;
            // The visibility of the other-hazard field comes from the subtask's
            // OtherHazardDescriptionVisible flag. The flag is read only when Initialize runs.
            this.otherHazardDescriptionSection.Visibility = this.CurrentItem.OtherHazardDescriptionVisible ? ViewStates.Visible : ViewStates.Gone;
            this.otherHazardDescriptionSection.Value = this.CurrentItem.OtherHazardDescription;
            this.otherHazardDescriptionSection.ValueHint = LocalizationManager.Translate("Enter");

            this.severitySection.Value = this.CurrentItem.Severity;

            this.preventiveMeasuresSection.Value = this.CurrentItem.PreventiveMeasures;
            this.preventiveMeasuresSection.IsErasable = true;
            this.preventiveMeasuresSection.ValueHint = LocalizationManager.Translate("Enter");

            // TryCancelModelCallback calls CancelCurrentSubtask with its default argument, and
            // ForceCancelModelCallback passes force: true. Both wrap the synchronous result in a
            // completed Task to fit the callback type.
            this.TryCancelModelCallback = () => Task.FromResult(this.ViewModel.CancelCurrentSubtask());
            this.ForceCancelModelCallback = () => Task.FromResult(this.ViewModel.CancelCurrentSubtask(force: true));
        }

        /// <summary>
        /// Every handler added in AssignEvents is removed here, so keep the two lists in step when
        /// you add a field.
        /// </summary>
        protected override void UnassignEvents()
        {
            this.CancelButton.Click -= this.CancelButton_Click;
            this.SaveButton.Click -= this.SaveButton_Click;
            this.closeButton.Click -= this.CloseButton_Click;
            this.hazardSection.RowClicked -= this.HazardSection_RowClicked;
            this.responsibleSection.RowClicked -= this.ResponsibleSection_RowClicked;
            this.titleSection.ValueChanged -= this.TitleSection_ValueChanged;
            this.descriptionSection.ValueChanged -= this.DescriptionSection_ValueChanged;
            this.preventiveMeasuresSection.ValueChanged -= this.PreventiveMeasuresSection_ValueChanged;
            this.otherHazardDescriptionSection.ValueChanged -= this.OtherHazardDescriptionSection_ValueChanged;
            this.severitySection.ValueChanged -= this.SeveritySection_ValueChanged;
        }

        protected override void AssignEvents()
        {
            this.CancelButton.Click += this.CancelButton_Click;
            this.SaveButton.Click += this.SaveButton_Click;
            this.closeButton.Click += this.CloseButton_Click;
            this.hazardSection.RowClicked += this.HazardSection_RowClicked;
            this.responsibleSection.RowClicked += this.ResponsibleSection_RowClicked;
            this.titleSection.ValueChanged += this.TitleSection_ValueChanged;
            this.descriptionSection.ValueChanged += this.DescriptionSection_ValueChanged;
            this.preventiveMeasuresSection.ValueChanged += this.PreventiveMeasuresSection_ValueChanged;
            this.otherHazardDescriptionSection.ValueChanged += this.OtherHazardDescriptionSection_ValueChanged;
            this.severitySection.ValueChanged += this.SeveritySection_ValueChanged;
        }

        private void OtherHazardDescriptionSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text is stored as null rather than an empty string. The title, description and
            // preventive measures handlers follow the same rule.
            this.CurrentItem.OtherHazardDescription = !string.IsNullOrEmpty(this.otherHazardDescriptionSection.Value)
                    ? this.otherHazardDescriptionSection.Value
                    : null;
        }

        private void SeveritySection_ValueChanged(int value)
        {
            // The severity view's integer is stored on the subtask as it is.
            this.CurrentItem.Severity = value;
        }

        private void PreventiveMeasuresSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            this.CurrentItem.PreventiveMeasures = !string.IsNullOrEmpty(this.preventiveMeasuresSection.Value)
                ? this.preventiveMeasuresSection.Value
                : null;
        }

        private void DescriptionSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            this.CurrentItem.Description = !string.IsNullOrEmpty(this.descriptionSection.Value)
                ? this.descriptionSection.Value
                : null;
        }

        private void TitleSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            this.CurrentItem.Title = !string.IsNullOrEmpty(this.titleSection.Value)
                ? this.titleSection.Value
                : null;
        }

        private void ResponsibleSection_RowClicked(object sender, EventArgs e)
        {
            // The select adapter gets the current participant's AlternativeId, or an empty string
            // when none is set. The CurrentParticipants context makes the view model expose the
            // participant list.
            this.UniversalPage(
                -1,
                this.CurrentItem.ResponsibleParticipant == null ? string.Empty : this.CurrentItem.ResponsibleParticipant.AlternativeId,
                context: SJACollectionContext.CurrentParticipants);
        }

        private void HazardSection_RowClicked(object sender, EventArgs e)
        {
            // Opens the multi-select page over the Hazards collection, using a localized page
            // title.
            this.UniversalMultiPage(this.CurrentItem.PotentialHazards.Select(x => x.Id).ToList(), SJACollectionContext.Hazards, LocalizationManager.Translate("PotentialHazard"));
        }

        private void UniversalMultiPage(
            IList<int> ids,
            SJACollectionContext context,
            string pageTitle = "")
        {
            // A context of None leaves in place whatever collection context the view model already
            // has.
            if (context != SJACollectionContext.None)
            {
                this.ViewModel.CollectionContext = context;
            }

            // The adapter is built after the context is set, so ContextAwareCollection already
            // refers to the collection for that context.
            var adapter = new UniversalMultiSelectAdapter(this.Activity, this.ViewModel.ContextAwareCollection);

            Action<int> selectCallback = new Action<int>((position) =>
            {
                // The tapped position is stored as an index into ContextAwareCollection, and the
                // view model resolves the item from it.
                this.ViewModel.ContextAwareSelectedIndex = position;
            });

            // This is an async lambda stored as an Action, so the select page cannot await it. It
            // navigates back only after CommitMultiSelectAsync has finished.
            Action commitChanges = new Action(async () =>
            {
                await this.ViewModel.CommitMultiSelectAsync();
                NavigationManager.Backward();
            });

            // The collection is read after the search term is set, so the select page receives the
            // list as the view model exposes it for that term.
            SearchTermCallback searchTerm = new SearchTermCallback((searchTerm) =>
            {
                this.ViewModel.ContextAwareSearchTerm = searchTerm;
                return this.ViewModel.ContextAwareCollection;
            });

            RefreshCallback refreshCallback = new RefreshCallback(async () =>
            {
                var result = await this.ViewModel.RefreshContextAwareCollectionAsync();
                // A status other than OK shows an alert, but the current collection is still
                // returned, so the page keeps its existing rows.
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(
                            result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
                }

                return this.ViewModel.ContextAwareCollection;
            });

            // A no-op callback is passed to fill the navigation call's parameter.
            Action callbackAction = new Action(() =>
            {
            });
            NavigationManager.ForwardToUniversalMultiSelectPage(
                selectCallback,
                commitChanges,
                adapter,
                searchTerm,
                refreshCallback,
                callbackAction,
                pushListener: this.ViewModel,
                behavior: SelectionBehavior.SingleSelection,
                titleText: pageTitle);
        }

        /// <summary>
        /// Opens the single-select page for the given context. The adapter marks the current choice
        /// through altId.
        /// </summary>
        private void UniversalPage(
            int id,
            string altId,
            SJACollectionContext context = SJACollectionContext.None,
            NotificationType notificationType = NotificationType.None,
            bool allowRefresh = true)
        {
            if (context != SJACollectionContext.None)
            {
                this.ViewModel.CollectionContext = context;
            }

            // This is set on every call, so with the default argument it resets any earlier
            // notification type to None.
            this.ViewModel.CurrentNotificationType = notificationType;

            Action<int> selectCallback = new Action<int>((position) =>
            {
                this.ViewModel.ContextAwareSelectedIndex = position;
            });

            SearchTermCallback termCallback = new SearchTermCallback((searchTerm) =>
            {
                this.ViewModel.ContextAwareSearchTerm = searchTerm;
                return this.ViewModel.ContextAwareCollection;
            });

            // AlternativeId tells the adapter which row to show as currently chosen.
            var adapter = new UniversalSelectAdapter(
                this.Activity,
                this.ViewModel.ContextAwareCollection,
                Resource.Layout.UniversalSelectPageRow)
            {
                AlternativeId = altId
            };

            NavigationManager.ForwardToUniversalSelectPage(
                selectCallback,
                adapter,
                termCallback,
                pushListener: this.ViewModel);
        }

        private async void CloseButton_Click(
            object sender,
            EventArgs e)
        {
            // TryCancel comes from the base page, and the page leaves only when it returns true.
            if (await this.TryCancel())
            {
                NavigationManager.Backward();
            }
        }

        /// <summary>
        /// Goes back through the base page's Backward only when the cancel result is OK; any other
        /// status is shown to the user as an alert.
        /// </summary>
        private async Task CancleSubtaskAsync(bool force = false)
        {
            var canceledResult = this.ViewModel.CancelCurrentSubtask(force);
            if (canceledResult.StatusCode == System.Net.HttpStatusCode.OK)
            {
                await this.Backward();
            }
            else
            {
                AlertManager.Show(canceledResult);
            }
        }

        private async void SaveButton_Click(object sender, EventArgs e)
        {
            // SaveCurrentSubtask returns synchronously. An OK status leaves the page, and any
            // other status keeps the page open and raises the alarm toast below.
            var result = this.ViewModel.SaveCurrentSubtask();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                NavigationManager.Backward();
            }
            else
            {
                ToasterManager.Show(
                    type: ToasterType.Alarm,
                    message: result.Error,
                    callback: () =>
                    {
                        // If the page's root view is not a ScrollView, the callback neither
                        // scrolls nor flags a field.
                        var scrollView = this.View as ScrollView;
                        // Section Top values are relative to their parent, so the table's own Top
                        // is added to get a position inside the scroll content.
                        var scrollViewTop = this.View.FindViewById<MidaToStackTableView>(Resource.Id.statustableView).Top;
                        if (scrollView != null)
                        {
                            View scrollToMemeber = null;
                            // Both responsible-participant errors point at the same section.
                            // Unlisted error types leave scrollToMemeber null, and nothing is
                            // scrolled.
                            switch (result.InvalidMemberType)
                            {
                                case SJASubtaskErrorType.Title:
                                    scrollToMemeber = this.titleSection;
                                    break;
                                case SJASubtaskErrorType.Desctiption:
                                    scrollToMemeber = this.descriptionSection;
                                    break;
                                case SJASubtaskErrorType.Hazards:
                                    scrollToMemeber = this.hazardSection;
                                    break;
                                case SJASubtaskErrorType.OtherHazardDescription:
                                    scrollToMemeber = this.otherHazardDescriptionSection;
                                    break;
                                case SJASubtaskErrorType.Severity:
                                    scrollToMemeber = this.severitySection;
                                    break;
                                case SJASubtaskErrorType.ResponsibleParticipant:
                                    scrollToMemeber = this.responsibleSection;
                                    break;
                                case SJASubtaskErrorType.PreventiveMeasures:
                                    scrollToMemeber = this.preventiveMeasuresSection;
                                    break;
                                case SJASubtaskErrorType.InactiveResponsibleParticipant:
                                    scrollToMemeber = this.responsibleSection;
                                    break;
                                default:
                                    break;
                            }

                            if (scrollToMemeber != null)
                            {
                                // Example: with the table's Top at 200 px, the section's Top at 40
                                // px and 1 dp equal to 2 px, the view scrolls to 238. The next
                                // line calls Alarm through IValidationField, which each mapped
                                // section view must implement.
                                scrollView.SmoothScrollTo(0, scrollViewTop + scrollToMemeber.Top - ValueConverterManager.DpToPx(1));
                                (scrollToMemeber as IValidationField).Alarm(true);
                            }
                        }
                    });
            }
        }

        private async void CancelButton_Click(object sender, EventArgs e)
        {
            // Forces the cancel, then reruns Initialize so the fields reload from whatever
            // CurrentSubtask holds afterwards. The page stays open.
            this.ViewModel.CancelCurrentSubtask(force: true);
            this.Initialize();
        }

        private async Task<IList<INamed>> RefreshCollectionAsync()
        {
            // Shows an alert on a status other than OK, but still returns the collection the view
            // model currently holds.
            var refreshResult = await this.ViewModel.RefreshContextAwareCollectionAsync();
            if (refreshResult.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(
                        refreshResult.Title, refreshResult.Error, LocalizationManager.Translate("Ok"), null);
            }
            return this.ViewModel.ContextAwareCollection;
        }
    }
}

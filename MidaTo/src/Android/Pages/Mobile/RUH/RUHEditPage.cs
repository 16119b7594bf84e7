/*
 * Builds and drives the edit form for the report held by the shared RUHViewModel instance.
 * OnCreateView finds the fixed fields and calls Initialize, which binds each field to a
 * controller, generates one view and controller per dynamic data model, and collects the
 * controllers so AssignEvents and UnassignEvents can hook or unhook them together. Dynamic fields
 * marked IsVisibleRequired go straight into dynamicSection, and the rest go into an expandable
 * details section appended after them. Clear and Send are enabled from viewmodel.ItemChanged and
 * re-evaluated on EditStateChanged. The static DetailsExpanded and ScrollPosition carry the
 * expanded state and scroll offset across detach and reattach.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Controls.Controllers;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.RUH;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

#endregion

namespace MidaTo.Android.Pages.Mobile.RUH
{
    public class RUHEditPage : BaseCancalablePage, View.IOnAttachStateChangeListener
    {
        /// <summary>
        /// Static, so one value is shared by every instance of the page; it is written from
        /// detailsSection on detach and reapplied on attach.
        /// </summary>
        public static bool DetailsExpanded { get; set; }

        /// <summary>
        /// Controllers whose events AssignEvents and UnassignEvents toggle as a group. A new list
        /// replaces this one on every Initialize, so UnassignEvents has to run before Initialize to
        /// reach the old controllers.
        /// </summary>
        private List<BaseControlController> controllers;
        private MidaToTextView headerTextView;
        private MidaToFieldMultiLineEditView displayIdSection;
        private MidaToFieldDualLabelView submissionSection;
        private MidaToFieldDualLabelView eventDateSection;
        private MidaToFieldSelectView projectSection;
        private MidaToFieldSelectView subProjectSection;
        private LinearLayout dynamicSection;
        private MidaToButton clearButton;
        private MidaToButton sendButton;
        private MidaToFieldExpandableView detailsSection;
        private MidaToStackTableView stackTableView;

        /// <summary>
        /// Always returns the RUHViewModel singleton, so this page and the other RUH pages read and
        /// change the same report state.
        /// </summary>
        private RUHViewModel viewmodel
        {
            get { return RUHViewModel.Instance; }
        }
        /// <summary>
        /// Static scroll offset, saved from ScrollY on detach and restored with ScrollTo on attach.
        /// </summary>
        public static int ScrollPosition { get; set; }

        public static bool SubsequentCommentsNav { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.FragmentEditRUH, null);

            // Registers this page for attach and detach callbacks, which save and restore
            // DetailsExpanded and ScrollPosition.
            view.AddOnAttachStateChangeListener(this);

            stackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.stackTableView);
            headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.headerTextView);

            displayIdSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.displayIdSection);
            // Color changes are turned off so the display id keeps the fixed RGB(237, 95, 38)
            // value color set on the next line.
            displayIdSection.AllowColorChange = false;
            displayIdSection.ValueColor = new Color(237, 95, 38);

            submissionSection = view.FindViewById<MidaToFieldDualLabelView>(Resource.Id.submissionSection);
            eventDateSection = view.FindViewById<MidaToFieldDualLabelView>(Resource.Id.eventDateSection);

            projectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.projectSection);
            subProjectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.subProjectSection);

            dynamicSection = view.FindViewById<LinearLayout>(Resource.Id.dynamicSection);

            clearButton = view.FindViewById<MidaToButton>(Resource.Id.clearButton);
            sendButton = view.FindViewById<MidaToButton>(Resource.Id.sendButton);

            // Initialize binds controllers to the views found above, so it has to run after every
            // FindViewById.
            Initialize();

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        private void Initialize()
        {
            // QD reports get the QualityDeviation header, and every other report type gets
            // UnwantedEvent.
            headerTextView.Text = viewmodel.CurrentReportType == Shared.Models.RUH.ReportType.QD
                   ? LocalizationManager.Translate("QualityDeviation")
                   : LocalizationManager.Translate("UnwantedEvent");

            controllers = new List<BaseControlController>();

            var displayIdController = new MidaToFieldMultilineEditController(displayIdSection, viewmodel.DeviationIdControlDataModel);

            var submissionController = new MidaToFieldDualLabelDateController(
                viewmodel.SubmitionDateControlDataModel,
                submissionSection);

            // Only the event date controller is given NavigateToDateTimePage, so only that date
            // field can open the calendar page.
            var eventDateController = new MidaToFieldDualLabelDateController(
                viewmodel.EventDateControlDataModel,
                eventDateSection,
                NavigateToDateTimePage);

            var projectController = new MidaToFieldSelectViewController(projectSection, viewmodel.ProjectControlDataModel);
            var subprojectController = new MidaToFieldSelectViewController(subProjectSection, viewmodel.SubProjectControlDataModel);

            controllers.Add(submissionController);
            controllers.Add(eventDateController);
            controllers.Add(projectController);
            controllers.Add(subprojectController);

            // A new expandable view is built on each Initialize. It collects the dynamic fields
            // that are not IsVisibleRequired.
            detailsSection = new MidaToFieldExpandableView(this.Activity);
            var layoutParam = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            detailsSection.LayoutParameters = layoutParam;

            // Clears views left by any earlier Initialize so that Reload does not add the dynamic
            // fields twice.
            dynamicSection.RemoveAllViews();

            if (viewmodel.DynamicSectionDataModels != null)
            {
                View view;
                BaseControlController controlController;

                foreach (var dataModel in viewmodel.DynamicSectionDataModels)
                {
                    // GenerateSections picks the view and controller from the model's type. For a
                    // type it does not handle, both come back null.
                    GenerateSections(dataModel, out view, out controlController);

                    if (view != null || controlController != null)
                    {
                        var layoutParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                            ViewGroup.LayoutParams.WrapContent);
                        view.LayoutParameters = layoutParams;

                        // Required fields are shown directly in the page, and the others go inside
                        // the collapsible details section.
                        if (dataModel.IsVisibleRequired)
                        {
                            dynamicSection.AddView(view);
                        }
                        else
                        {
                            detailsSection.AddView(view, layoutParams);
                        }

                        // Controllers of both placements join the list, so their events are
                        // assigned whether or not the details section is expanded.
                        controllers.Add(controlController);
                    }
                }

                // The details section is added last, below every required field, and only when
                // DynamicSectionDataModels is not null.
                detailsSection.LabelText = LocalizationManager.Translate("EventAdditionalInfo");
                dynamicSection.AddView(detailsSection);
            }

            SetClearButtonState();
            SetSendButtonState();

            // Cancel callbacks used by the base page. The two differ only in the first argument
            // passed to CancelCurrentItemAsync.
            TryCancelModelCallback = () =>
            {
                return viewmodel.CancelCurrentItemAsync(false, true);
            };

            ForceCancelModelCallback = () =>
            {
                return viewmodel.CancelCurrentItemAsync(true, true);
            };            
        }

        private void SetClearButtonState()
        {
            clearButton.Enabled = viewmodel.ItemChanged;
        }

        private void SetSendButtonState()
        {
            sendButton.Enabled = viewmodel.ItemChanged;
        }

        /// <summary>
        /// Scrolls the page to a field that asked for it, but only when no part of that field is on
        /// screen, which is when GetGlobalVisibleRect returns false. The target is
        /// stackTableView.Top plus the field's Top, plus dynamicSection.Top for views tagged 1 (the
        /// generated dynamic fields), minus 1 dp. For example, with stackTableView.Top 0,
        /// dynamicSection.Top 600, view.Top 120 and 1 dp = 3 px, it scrolls to 717.
        /// </summary>
        private void ElementControlController_ViewScrollRequested(View view)
        {
            bool globalVisible = view.GetGlobalVisibleRect(new Rect());

            if (!globalVisible)
            {
                ScrollView scrollFragment = this.View as ScrollView;


                int scrollViewY = View.FindViewById<MidaToStackTableView>(Resource.Id.stackTableView).Top;
                if (view.Tag != null && (int)view.Tag == 1)
                {
                    scrollViewY += dynamicSection.Top;
                }

                scrollFragment.SmoothScrollTo(0, scrollViewY + view.Top - ValueConverterManager.DpToPx(1));
            }
        }

        /// <summary>
        /// Maps a dynamic data model to a view and its controller by testing the model's type in a
        /// fixed order: boolean, lookup, text, gallery, location, multi-lookup, integer, comment.
        /// The first match wins, and an unmatched model leaves both outputs null. Lookup and
        /// multi-lookup share MidaToFieldSelectView but get different controllers.
        /// </summary>
        private void GenerateSections(Shared.Models.ControlDataModels.IControlDataModel model, out View section, out BaseControlController sectionControlController)
        {
            section = null;
            sectionControlController = null;

            var checkSection = model as Shared.Models.ControlDataModels.BaseBooleanControlDataModel;
            if (checkSection != null)
            {
                section = new MidaToFieldCheckView(Activity);
                sectionControlController = new MidaToFieldCheckViewController((MidaToFieldCheckView)section, checkSection);
            }
            else
            {
                var lookupSection = model as Shared.Models.ControlDataModels.BaseLookupControlDataModel;
                if (lookupSection != null)
                {
                    section = new MidaToFieldSelectView(Activity);
                    sectionControlController = new MidaToFieldSelectViewController((MidaToFieldSelectView)section, lookupSection);
                }
                else
                {
                    var textSection = model as Shared.Models.ControlDataModels.BaseTextControlDataModel;
                    if (textSection != null)
                    {
                        // Title text fields use a single-line editor, and every other text type
                        // uses a multi-line one.
                        if (textSection.Type == Shared.Models.RUH.RUHControlType.Title)
                        {
                            section = new MidaToFieldSingleLineEditView(Activity);
                            sectionControlController = new MidaToFieldSinglelineEditController((MidaToFieldSingleLineEditView)section, textSection);
                        }
                        else
                        {
                            section = new MidaToFieldMultiLineEditView(Activity);
                            sectionControlController = new MidaToFieldMultilineEditController((MidaToFieldMultiLineEditView)section, textSection);
                        }
                    }
                    else
                    {
                        var gallerySection = model as Shared.Models.ControlDataModels.BaseGalleryControlDataModel;
                        if (gallerySection != null)
                        {
                            section = new MidaToFieldGalleryView(Activity);
                            // The gallery controller reports add, delete and save through these
                            // callbacks, which forward to the view model's image methods.
                            Action<ImageMetaData> request = AddPhoto;
                            Action<int> delete = DeletePhoto;
                            Action save = SavePhoto;

                            sectionControlController = new MidaToFieldGalleryController(Activity, (MidaToFieldGalleryView)section, gallerySection, request, delete, save);
                        }
                        else
                        {
                            var gpsSection = model as Shared.Models.ControlDataModels.BaseLocationPointControlDataModel;
                            if (gpsSection != null)
                            {
                                section = new MidaToFieldPositionView(Activity);
                                sectionControlController = new MidaToFieldPositionController((MidaToFieldPositionView)section, gpsSection);
                            }
                            else
                            {
                                var multilookupSection = model as Shared.Models.ControlDataModels.BaseMultiLookupControlDataModel;
                                if (multilookupSection != null)
                                {
                                    section = new MidaToFieldSelectView(Activity);
                                    sectionControlController = new MidaToFieldMultiSelectViewController((MidaToFieldSelectView)section, multilookupSection);
                                }
                                else
                                {
                                    var integerSection = model as Shared.Models.ControlDataModels.BaseIntegerControlDataModel;
                                    if (integerSection != null)
                                    {
                                        // An integer model with MaxValue exactly 5 gets the
                                        // grading severity view. Any other maximum, such as 3 or
                                        // 10, gets the plain severity view.
                                        if (integerSection.MaxValue == 5)
                                        {
                                            section = new MidaToFieldGradingSeverityView(Activity);
                                            sectionControlController = new MidaToSeverityGradingViewController((MidaToFieldGradingSeverityView)section, integerSection);
                                        }
                                        else
                                        {
                                            section = new MidaToFieldSeverityView(Activity);
                                            sectionControlController = new MidaToSeverityViewController((MidaToFieldSeverityView)section, integerSection);
                                        }
                                    }
                                    else
                                    {
                                        var commentSection = model as Shared.Models.ControlDataModels.BaseCommentControlDataModel;
                                        if (commentSection != null)
                                        {
                                            section = new MidaToFieldSelectViewWithButton(Activity);
                                            sectionControlController = new MidaToFieldCommentController((MidaToFieldSelectViewWithButton)section, commentSection);
                                        }                                        
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Currently used for scrolling
            if (section != null)
            {
                // ElementControlController_ViewScrollRequested compares the tag with 1 to decide
                // whether to add dynamicSection.Top to the scroll target.
                section.Tag = 1;
            }          
        }

        /// <summary>
        /// The three photo handlers below only pass gallery actions on to the view model.
        /// </summary>
        private void SavePhoto()
        {
            viewmodel.SaveImages();
        }

        private void DeletePhoto(int index)
        {
            viewmodel.RemoveImage(index);
        }

        private void AddPhoto(ImageMetaData md)
        {
            viewmodel.AppendImage(md);
        }

        /// <summary>
        /// Saves the current report behind a progress message. On OK, an OrigId above 0 means an
        /// existing report was edited: that report is cancelled with (true, false), and after a
        /// 2000 ms toast the page navigates back. Otherwise a new report of the same type is
        /// created, and after the toast the Action passed as the page Parameter runs and the form
        /// reloads. Any other status except ExpectationFailed shows an alert, and ExpectationFailed
        /// shows nothing here.
        /// </summary>
        private async void SendButton_Click(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            var result = await viewmodel.SaveCurrentItemAsync();
            ProgressManager.End();

            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                if (viewmodel.OrigId > 0)
                {
                    await viewmodel.CancelCurrentItemAsync(true, false);
                    ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("ReportUpdated"), () => 
                    {
                        NavigationManager.Backward();
                    }, 2000);
                }
                else
                {
                    // Parameter is the callback given by the page that opened this one. The cast
                    // yields null when no Action was passed, and the ?. call in the toast then
                    // skips it.
                    var CallBack = Parameter as Action;
                    await viewmodel.CreateNewAsync(viewmodel.CurrentReportType);
                    ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("ReportSaved"), () => 
                    {
                        CallBack?.Invoke();
                        Reload();
                    }, 2000);
                }
            }
            else if (result.StatusCode != System.Net.HttpStatusCode.ExpectationFailed)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
        }

        /// <summary>
        /// Rebuilds the form in place. Handlers come off the old controllers first, then Initialize
        /// replaces the controller list and the dynamic views. The scroll reset is posted so it
        /// runs on the UI queue after the rebuild, and handlers are hooked onto the new controllers
        /// last.
        /// </summary>
        public void Reload()
        {
            UnassignEvents();
            Initialize();

            ScrollView scrollFragment = this.View as ScrollView;
            if (scrollFragment != null)
            {
                scrollFragment.Post(new Action(() =>
                {
                    scrollFragment.SmoothScrollTo(0, 0);
                }));
            }

            AssignEvents();
        }

        /// <summary>
        /// TryCancel comes from the base page. The form is rebuilt and the progress message ended
        /// only when it returns true.
        /// </summary>
        private async void ClearButton_Click(object sender, EventArgs e)
        {
            bool canceled = await TryCancel(true);

            if (canceled == true)
            {
                Reload();
                ProgressManager.End();
            }
        }

        private void NavigateToDateTimePage()
        {
            // Writes the date chosen on the calendar page back into the event date data model.
            ResultDateTimeCallback handler = async result =>
            {
                viewmodel.EventDateControlDataModel.DateTime = result;
            };

            // Passes the model's current event date to the calendar page, along with the handler
            // that stores the result.
            NavigationManager.ForwardToUniversalSingleChoiceCalendarWithTimePage(viewmodel.EventDateControlDataModel.DateTime, handler);            
        }

        /// <summary>
        /// Re-evaluates both buttons against ItemChanged whenever the view model reports an edit.
        /// The ref argument is not read.
        /// </summary>
        private void Viewmodel_EditStateChanged(ref bool changed)
        {
            SetClearButtonState();
            SetSendButtonState();
        }
        #region Base Implementation

        /// <summary>
        /// Hooks each controller's own events plus its scroll request, then the buttons and the
        /// view model. UnassignEvents mirrors this. Removing a freshly created delegate there works
        /// because delegates compare equal by target and method.
        /// </summary>
        protected override void AssignEvents()
        {
            for (int i = 0; i < controllers.Count; i++)
            {
                controllers[i].AssignEvents();
                controllers[i].ViewScrollRequested += new OnViewScrollRequested(ElementControlController_ViewScrollRequested);
            }

            clearButton.Click += ClearButton_Click;
            sendButton.Click += SendButton_Click;

            viewmodel.EditStateChanged += Viewmodel_EditStateChanged;
        }

        protected override void UnassignEvents()
        {
            for (int i = 0; i < controllers.Count; i++)
            {
                controllers[i].UnAssignEvents();
                controllers[i].ViewScrollRequested -= new OnViewScrollRequested(ElementControlController_ViewScrollRequested);
            }

            clearButton.Click -= ClearButton_Click;
            sendButton.Click -= SendButton_Click;

            viewmodel.EditStateChanged -= Viewmodel_EditStateChanged;
        }

        #endregion

        /// <summary>
        /// Applies the saved expanded state at once and again on the next UI message. Inside that
        /// posted call it posts the scroll restore, so the saved offset is applied after the
        /// expansion has changed the content height.
        /// </summary>
        public void OnViewAttachedToWindow(View attachedView)
        {
            detailsSection.IsExpanded = RUHEditPage.DetailsExpanded;

            detailsSection.Post(new Action(() =>
            {
                detailsSection.IsExpanded = RUHEditPage.DetailsExpanded;

                attachedView.Post(new Action(() =>
                {
                    attachedView.ScrollTo(0, RUHEditPage.ScrollPosition);
                }));
            }));
        }

        /// <summary>
        /// Stores the expanded state and scroll offset in the static properties, so the next attach
        /// can restore them even on a new page instance.
        /// </summary>
        public void OnViewDetachedFromWindow(View detachedView)
        {
            RUHEditPage.DetailsExpanded = detailsSection.IsExpanded;
            RUHEditPage.ScrollPosition = detachedView.ScrollY;
        }
    }
}

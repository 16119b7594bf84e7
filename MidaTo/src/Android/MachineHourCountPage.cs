/*
 * Edits the machine report held by the MachinesViewModel singleton through a machine picker, an
 * hours field and an odometer field. OnCreateView inflates the layout, caches the field views and
 * calls Initialize, which copies the report into the fields and installs the cancel callbacks. The
 * ValueChanged handlers then write each edit straight back into the report. Choosing a machine
 * hands a set of callbacks to a separate select page, and every one of them works on the shared
 * view model's collection state. Saving awaits the view model, points the user at the invalid
 * field when validation fails, and on success reloads the form from the report.
 */
using System;
using System.Linq.Expressions;

using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.Fragment.App;

using MidaTo.Android.Helpers;
using MidaTo.Android.Pages;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Machines;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models.Machines;

namespace MidaTo.Android
{
    public class MachineHourCountPage : BaseCancalablePage, View.IOnAttachStateChangeListener
    {
        MidaToTextView headerTextView;
        MidaToFieldSelectView machineSection;
        MidaToFieldSingleLineEditView hoursUsedSection;
        MidaToFieldSingleLineEditView odometerSection;
        MidaToStackTableView stackTableView;
        MidaToButton saveButton;

        /// <summary>
        /// Both properties read through to the singleton on every access rather than caching, so
        /// each read and write on this page goes to whichever report the view model holds at that
        /// moment.
        /// </summary>
        protected Shared.ViewModels.MachinesViewModel ViewModel => Shared.ViewModels.MachinesViewModel.Instance;
        protected Shared.Models.Machines.MachineReport CurrentItem => ViewModel.CurrentMachineReport;

        /// <summary>
        /// Static, so the offset outlives the view being destroyed and recreated and is shared by
        /// every instance of this page until Erase sets it back to 0.
        /// </summary>
        public static int ScrollPosition { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.Page_MachineHourCount, null);
            // The page registers itself so its attach and detach handlers can save and restore the
            // scroll offset around the view's time on screen.
            view.AddOnAttachStateChangeListener(this);

            headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.TextView_Header);
            stackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.StackTableView_Main);
            machineSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.SelectView_Machine);
            hoursUsedSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.SingleLineEditView_HoursUsed);
            odometerSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.SingleLineEditView_Odometer);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.Button_Save);

            // No handlers are attached in this method, so the values Initialize writes into the
            // fields cannot reach the ValueChanged handlers from this call.
            Initialize();

            return view;
        }

        /// <summary>
        /// The scroll is posted rather than run directly, so it happens after the view has been
        /// laid out; scrolling earlier could leave a saved offset such as 640 with no content
        /// height to scroll into.
        /// </summary>
        public void OnViewAttachedToWindow(View attachedView)
           => attachedView.Post(() => attachedView.ScrollTo(0, ScrollPosition));

        /// <summary>
        /// Stores the offset at detach so the next attach, even of a freshly inflated view, returns
        /// to the same place.
        /// </summary>
        public void OnViewDetachedFromWindow(View detachedView)
            => ScrollPosition = detachedView.ScrollY;

        /// <summary>
        /// Fills every field from CurrentItem; Reload calls this again to refresh the form after a
        /// save.
        /// </summary>
        protected void Initialize()
        {
            MachineSection();
            HoursUsedSection();
            OdometerSection();

            // The two cancel callbacks differ only in the first argument they pass to
            // CancelCurrentMachineReportAsync.
            TryCancelModelCallback = () => ViewModel.CancelCurrentMachineReportAsync(false, true);
            ForceCancelModelCallback = () => ViewModel.CancelCurrentMachineReportAsync(true, true);
        }

        protected override void AssignEvents()
        {
            machineSection.RowClicked += MachineSection_RowClicked;
            hoursUsedSection.ValueChanged += HoursUsedSection_ValueChanged;
            odometerSection.ValueChanged += OdometerSection_ValueChanged;
            saveButton.Click += SaveButton_Click;

        }
        protected override void UnassignEvents()
        {
            machineSection.RowClicked -= MachineSection_RowClicked;
            hoursUsedSection.ValueChanged -= HoursUsedSection_ValueChanged;
            odometerSection.ValueChanged -= OdometerSection_ValueChanged;
            saveButton.Click -= SaveButton_Click;
        }

        public void Reload()
        {
            // Handlers are detached while Initialize rewrites the field values and reattached only
            // at the end, so the refill is not written back into the report as if the user had
            // typed it.
            UnassignEvents();
            Initialize();
            if (View is ScrollView scrollView)
            {
                // Posted so the scroll to the top runs after the refreshed fields have been laid
                // out.
                scrollView.Post(() => scrollView.SmoothScrollTo(0, 0));
            }
            AssignEvents();
        }

        private void MachineSection()
        {
            // The hint text comes from ViewModel.Get, given an expression for the report's Machine
            // property, and is passed through LocalizationManager.Translate.
            machineSection.ValueHint = LocalizationManager.Translate(ViewModel.Get<Shared.Models.Machines.Machine>(() => CurrentItem.Machine));
            machineSection.Value = CurrentItem.Machine != null ? CurrentItem.Machine.Name : null;
        }

        private void HoursUsedSection()
        {
            // The two numeric fields hint at each other: this one shows the Enter hint only while
            // Kilometers is not positive, so once either reading is present the other stops asking
            // for input.
            hoursUsedSection.ValueHint = CurrentItem.Kilometers > 0 ? null : LocalizationManager.Translate("Enter");
            // Hours is nullable; a null compares as not greater than 0 under lifted comparison, so
            // null, 0 and negative values all give an empty field, while 12 is shown through
            // NumbersManager.Convert<int>.
            hoursUsedSection.Value = CurrentItem.Hours > 0 ? NumbersManager.Convert<int>(CurrentItem.Hours.Value) : string.Empty;
        }

        private void OdometerSection()
        {
            // Mirrors HoursUsedSection: the odometer hint clears as soon as Hours is positive.
            odometerSection.ValueHint = CurrentItem.Hours > 0 ? null : LocalizationManager.Translate("Enter");
            odometerSection.Value = CurrentItem.Kilometers > 0 ? NumbersManager.Convert<int>(CurrentItem.Kilometers.Value) : string.Empty;
        }

        void MachineSection_RowClicked(object sender, EventArgs e)
        {
            // The mode is switched before navigating, since the select page works on this same
            // view model through the callbacks below.
            ViewModel.ViewModelMode = MachinesViewModelMode.Other;

            Action<int> resultCallBack = (int position) =>
            {
                // The select page reports the chosen row as a position; the view model receives
                // only the index, not a machine object.
                ViewModel.ContextAwareSelectedIndex = position;
            };

            SearchTermCallback searchTermCallback = (string searchTerm) =>
            {
                // The context is set to Machines before the term is stored and the collection
                // read, so a search run while categories were showing still filters machines.
                ViewModel.CollectionContext = CollectionContext.Machines;
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };

            RefreshCallback refreshCallback = async () =>
            {
                // Refreshes whichever collection context is current when the select page calls it;
                // this callback does not set the context itself.
                await ViewModel.RefreshContextAwareCollectionAsync();
                return ViewModel.ContextAwareCollection;
            };

            // Category
            MachineSelectPageParameters.FetchCollectionCallback getMachineCategsCallback = () =>
            {
                // Both the notification type and the context are switched before reading, so the
                // collection returned is the category list.
                ViewModel.CurrentNotificationType = NotificationType.MachineCategoriesFetched;
                ViewModel.CollectionContext = CollectionContext.MachineCategories;
                return ViewModel.ContextAwareCollection;
            };

            Action<int> categoryResultCallback = (int position) =>
            {
                // After a category is picked, its index is stored and the view model is switched
                // back to machines, so the next collection read returns machines.
                ViewModel.ContextAwareSelectedIndex = position;
                ViewModel.CollectionContext = CollectionContext.Machines;
                ViewModel.CurrentNotificationType = NotificationType.MachinesFetched;
            };

            SearchTermCallback categorySearchTermCallback = (string searchTerm) =>
            {
                ViewModel.CollectionContext = CollectionContext.MachineCategories;
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };

            // The view model starts in the Machines context when the select page opens, so a read
            // or refresh made before any callback runs sees machines.
            ViewModel.CollectionContext = CollectionContext.Machines;

            RefreshCallback categoryRefreshCallback = async () =>
            {
                await ViewModel.RefreshContextAwareCollectionAsync();
                return ViewModel.ContextAwareCollection;
            };

            MachineSelectPageParameters.FetchCollectionCallback categoryClickedCallback = () =>
            {
                // Passed below as GetMachinesCallback; it puts the view model back in the Machines
                // context and reads that collection.
                ViewModel.CurrentNotificationType = NotificationType.MachinesFetched;
                ViewModel.CollectionContext = CollectionContext.Machines;
                return ViewModel.ContextAwareCollection;
            };

            MachineSelectPageParameters.GetGategory getGategory = () =>
            {
                // Reads MachineCategories at CurrentMachineCategoryIndex twice, so that index must
                // point at an existing category whenever the select page calls this.
                return new MachineCategoryData()
                {
                    CategoryId = ViewModel.MachineCategories[ViewModel.CurrentMachineCategoryIndex].Id,
                    CategoryName = ViewModel.MachineCategories[ViewModel.CurrentMachineCategoryIndex].Name,
                };
            };

            // SelectedId takes the id of CurrentMachineReport.Machine, or the default id when no
            // machine is set on the report yet.
            NavigationManager.ForwardToUniversalMachineSelectPage(new MachineSelectPageParameters()
            {
                SelectedId = ViewModel.CurrentMachineReport.Machine != null ? ViewModel.CurrentMachineReport.Machine.Id : default,
                PushListener = ViewModel,
                GetMachinesCallback = categoryClickedCallback,
                ResultCallback = resultCallBack,
                SearchTermCallback = searchTermCallback,
                RefreshCallback = refreshCallback,
                CategoryCickedCallback = getMachineCategsCallback,
                CategoryResultCallback = categoryResultCallback,
                CategorySearchTermCallback = categorySearchTermCallback,
                CategoryRefreshCallback = categoryRefreshCallback,
                GetSelectedGategory = getGategory,
            });
        }

        void HoursUsedSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            // Emptying the hours field brings back the odometer's Enter hint; any text clears it.
            // The text is then converted and stored as Hours.
            odometerSection.ValueHint = string.IsNullOrEmpty(hoursUsedSection.Value) ? LocalizationManager.Translate("Enter") : null;
            CurrentItem.Hours = NumbersManager.Convert<int>(hoursUsedSection.Value);
        }

        void OdometerSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            // Same pairing in reverse: the odometer text decides the hours hint and is stored as
            // Kilometers.
            hoursUsedSection.ValueHint = string.IsNullOrEmpty(odometerSection.Value) ? LocalizationManager.Translate("Enter") : null;
            CurrentItem.Kilometers = NumbersManager.Convert<int>(odometerSection.Value);
        }

        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            // The button stays disabled while the save is awaited so a second tap cannot start
            // another save; every path below enables it again.
            saveButton.Enabled = false;
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            var result = await ViewModel.SaveCurrentMachineReportAsync() as SaveMachineReportResult;
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                // On any non-OK status the progress message is closed and the button re-enabled
                // before the error is shown, so the form stays usable.
                ProgressManager.End();
                saveButton.Enabled = true;
                // NotAcceptable carries a validation code; the toast's callback scrolls to the
                // field named by that code.
                if (result.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
                {
                    ToasterManager.Show(
                        type: ToasterType.Alarm,
                        message: result.Error,
                        callback: () =>
                        {
                            if (View is ScrollView view)
                            {
                                // The target's Top is added to the stack table's Top to get the
                                // scroll offset; with the table at 120 and the field at 300, the
                                // view scrolls to 420.
                                var scrollToTarget = stackTableView.Top;
                                View target = null;

                                // Only two codes are mapped here, and KilometersOrHoursAreMissing
                                // points at the hours field; any other code leaves target null, so
                                // there is no scroll and no alarm.
                                switch (result.InvalidMemberType)
                                {
                                    case MachineValidationErrorCode.MachineIdIsMissing:
                                        target = machineSection;
                                        break;
                                    case MachineValidationErrorCode.KilometersOrHoursAreMissing:
                                        target = hoursUsedSection;
                                        break;
                                }
                                if (target != null)
                                {
                                    view.SmoothScrollTo(0, scrollToTarget + target.Top);
                                    (target as IValidationField).Alarm(true);
                                }
                            }
                        });
                }
                else
                {
                    // Any other failing status is shown as an alert using the result's own title
                    // and error text.
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }
                return;
            }

            saveButton.Enabled = true;
            ProgressManager.End();

            // The success toast is posted 200 ms later and only if the page still has a view; its
            // callback reloads the fields from the report.
            View?.PostDelayed(
                () =>
                {
                    ToasterManager.Show(
                        type: ToasterType.Successful,
                        message: LocalizationManager.Translate("Updated"),
                        callback: () =>
                        {
                            Reload();
                        });
                }, 200);
        }

        public static void Erase()
        {
            // Resetting the static offset makes the next attach start at the top.
            ScrollPosition = 0;
        }
    }
}

/*
 * Records a machine refuel on the MachinesViewModel singleton's current report: machine, date
 * fueled, fuel and AdBlue liters, odometer, hours and a comment. OnCreateView inflates the layout,
 * caches the field views and runs Initialize, which copies the report into every field and
 * installs the cancel callbacks. From then on each ValueChanged handler writes its field straight
 * back into the report, and the numeric handlers also toggle an Enter hint on a paired field. The
 * machine and date rows open separate pages and receive the choice through callbacks that write
 * into the view model. Saving awaits the view model, scrolls to and marks the invalid field on a
 * validation failure, and on success reloads the form from the report.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.Fragment.App;

using MidaTo.Android.Helpers;
using MidaTo.Android.Pages;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Machines;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models.Machines;

namespace MidaTo.Android
{
    public class MachineRefuelRegistrationPage : BaseCancalablePage, View.IOnAttachStateChangeListener
    {
        MidaToTextView headerTextView;
        MidaToFieldSelectView machineSection;
        MidaToFieldSelectView dateSection;
        MidaToFieldSingleLineEditView fuelLitersSection;
        MidaToFieldSingleLineEditView adBlueLitersSection;
        MidaToFieldSingleLineEditView odometerSection;
        MidaToFieldSingleLineEditView hoursUsedSection;
        MidaToFieldMultiLineEditView commentSection;
        MidaToStackTableView stackTableView;
        MidaToButton saveButton;

        /// <summary>
        /// Evaluated on each access, so every read and write on this page targets the report the
        /// singleton holds at that moment.
        /// </summary>
        protected Shared.ViewModels.MachinesViewModel ViewModel => Shared.ViewModels.MachinesViewModel.Instance;
        protected Shared.Models.Machines.MachineReport CurrentItem => ViewModel.CurrentMachineReport;

        /// <summary>
        /// Static, so the offset survives the view being recreated and is shared by all instances
        /// of this page until Erase clears it.
        /// </summary>
        public static int ScrollPosition { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.Page_MachineRefuelRegistration, null);
            // The page listens to its own root view so the scroll offset is saved on detach and
            // restored on attach.
            view.AddOnAttachStateChangeListener(this);

            headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.TextView_Header);
            stackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.StackTableView_Main);
            machineSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.SelectView_Machine);
            dateSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.SelectView_Date);
            fuelLitersSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.SingleLineEditView_FuelLiters);
            adBlueLitersSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.SingleLineEditView_AdBlueLiters);
            odometerSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.SingleLineEditView_Odometer);
            hoursUsedSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.SingleLineEditView_HoursUsed);
            commentSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.MultiLineEditView_Comment);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.Button_Save);

            // Fields are filled before this method returns and without any handler attached here,
            // so the initial values are not written back into the report.
            Initialize();

            return view;
        }

        public void OnViewAttachedToWindow(View attachedView)
           => attachedView.Post(() => attachedView.ScrollTo(0, ScrollPosition));

        public void OnViewDetachedFromWindow(View detachedView)
            => ScrollPosition = detachedView.ScrollY;

        /// <summary>
        /// The section fillers each read only CurrentItem; the order only sets which field is
        /// written first.
        /// </summary>
        protected void Initialize()
        {
            MachineSection();
            DateSection();
            FuelLitersSection();
            AdBlueLitersSection();
            OdometerSection();
            HoursUsedSection();
            CommentSection();

            // The try and force callbacks pass false and true respectively as the first argument
            // to CancelCurrentMachineReportAsync; the second argument is true in both.
            TryCancelModelCallback = () => ViewModel.CancelCurrentMachineReportAsync(false, true);
            ForceCancelModelCallback = () => ViewModel.CancelCurrentMachineReportAsync(true, true);
        }

        protected override void AssignEvents()
        {
            machineSection.RowClicked += MachineSection_RowClicked;
            dateSection.RowClicked += DateSection_RowClicked;
            fuelLitersSection.ValueChanged += FuelLitersSection_ValueChanged;
            adBlueLitersSection.ValueChanged += AdBlueLitersSection_ValueChanged;
            odometerSection.ValueChanged += OdometerSection_ValueChanged;
            hoursUsedSection.ValueChanged += HoursUsedSection_ValueChanged;
            commentSection.ValueChanged += CommentSection_ValueChanged;
            saveButton.Click += SaveButton_Click;

        }

        protected override void UnassignEvents()
        {
            machineSection.RowClicked -= MachineSection_RowClicked;
            dateSection.RowClicked -= DateSection_RowClicked;
            fuelLitersSection.ValueChanged -= FuelLitersSection_ValueChanged;
            adBlueLitersSection.ValueChanged -= AdBlueLitersSection_ValueChanged;
            odometerSection.ValueChanged -= OdometerSection_ValueChanged;
            hoursUsedSection.ValueChanged -= HoursUsedSection_ValueChanged;
            commentSection.ValueChanged -= CommentSection_ValueChanged;
            saveButton.Click -= SaveButton_Click;
        }

        public void Reload()
        {
            // Handlers are removed while Initialize rewrites the fields and added back last, so
            // refilling the form does not echo into the report through ValueChanged.
            UnassignEvents();
            Initialize();

            if (View is ScrollView scrollView)
            {
                // Posted so the scroll back to the top runs after the refreshed fields are laid
                // out.
                scrollView.Post(() => scrollView.SmoothScrollTo(0, 0));
            }

            AssignEvents();
        }

        private void MachineSection()
        {
            // No hint is set for the machine row here; the value is the machine name, or null when
            // the report has no machine.
            machineSection.Value = CurrentItem.Machine != null ? CurrentItem.Machine.Name : null;
        }

        private void DateSection()
        {
            // DateTime.MinValue stands for no date chosen and gives a null value; any other date
            // is shown through TimeHelper.DisplayDateFormat.
            dateSection.Value = CurrentItem.DateFueled != DateTime.MinValue ? TimeHelper.DisplayDateFormat(CurrentItem.DateFueled) : null;
        }

        private void FuelLitersSection()
        {
            // Fuel and AdBlue hint at each other: this field asks for input only while AdBlue is
            // not positive, so an AdBlue amount of 20 removes the fuel hint.
            fuelLitersSection.ValueHint = CurrentItem.AdBlue > 0 ? null : LocalizationManager.Translate("Enter");
            // Zero or negative liters leave the field null instead of showing 0.
            fuelLitersSection.Value = CurrentItem.Liters > 0 ? NumbersManager.Convert<double>(CurrentItem.Liters) : null;
        }

        private void AdBlueLitersSection()
        {
            adBlueLitersSection.ValueHint = CurrentItem.Liters > 0 ? null : LocalizationManager.Translate("Enter");
            // Mirrors the fuel field: the AdBlue hint disappears as soon as Liters is positive.
            adBlueLitersSection.Value = CurrentItem.AdBlue > 0 ? NumbersManager.Convert<double>(CurrentItem.AdBlue) : null;
        }

        private void OdometerSection()
        {
            // This filler clears the hours field's hint, not the odometer's, so Initialize leaves
            // both odometer and hours without an Enter hint whatever the report holds.
            hoursUsedSection.ValueHint = null;
            // Kilometers is nullable; null, 0 and negatives all fail the lifted comparison and
            // leave the field null.
            odometerSection.Value = CurrentItem.Kilometers > 0 ? NumbersManager.Convert<int>(CurrentItem.Kilometers.Value) : null;
        }

        private void HoursUsedSection()
        {
            hoursUsedSection.ValueHint = null;
            // Same rule as the odometer: only a positive Hours value such as 8 is shown.
            hoursUsedSection.Value = CurrentItem.Hours > 0 ? NumbersManager.Convert<int>(CurrentItem.Hours.Value) : null;
        }

        private void CommentSection()
        {
            // The comment text is copied as is, null included.
            commentSection.Value = CurrentItem.Comments;
        }

        void MachineSection_RowClicked(object sender, EventArgs e)
        {
            // Switched before navigating, because the select page drives this view model through
            // the callbacks built below.
            ViewModel.ViewModelMode = MachinesViewModelMode.Other;
            Action<int> resultCallBack = (int position) =>
            {
                // The chosen row arrives as a position and only that index is handed to the view
                // model.
                ViewModel.ContextAwareSelectedIndex = position;
            };

            SearchTermCallback searchTermCallback = (string searchTerm) =>
            {
                // Forces the Machines context before storing the search term, so the search
                // filters machines even if categories were showing.
                ViewModel.CollectionContext = CollectionContext.Machines;
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };

            RefreshCallback refreshCallback = async () =>
            {
                // Refresh works on whatever context is current; this callback does not set one.
                await ViewModel.RefreshContextAwareCollectionAsync();
                return ViewModel.ContextAwareCollection;
            };

            // Category
            MachineSelectPageParameters.FetchCollectionCallback getMachineCategsCallback = () =>
            {
                // Sets the notification type and the context to categories before reading, so the
                // category list is returned.
                ViewModel.CurrentNotificationType = NotificationType.MachineCategoriesFetched;
                ViewModel.CollectionContext = CollectionContext.MachineCategories;
                return ViewModel.ContextAwareCollection;
            };

            Action<int> categoryResultCallback = (int position) =>
            {
                // Stores the picked category index, then puts the view model back into the
                // Machines context and notification type for the following reads.
                ViewModel.ContextAwareSelectedIndex = position;
                ViewModel.CollectionContext = CollectionContext.Machines;
                ViewModel.CurrentNotificationType = NotificationType.MachinesFetched;
            };

            SearchTermCallback categorySearchTermCallback = (string searchTerm) =>
            {
                // Category searches force the MachineCategories context before the term is
                // applied.
                ViewModel.CollectionContext = CollectionContext.MachineCategories;
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };

            RefreshCallback categoryRefreshCallback = async () =>
            {
                // Same refresh as the machine one; the result depends on the context last set by
                // another callback.
                await ViewModel.RefreshContextAwareCollectionAsync();
                return ViewModel.ContextAwareCollection;
            };

            // Machine
            MachineSelectPageParameters.FetchCollectionCallback categoryClickedCallback = () =>
            {
                // Handed over as GetMachinesCallback; it returns to the Machines context before
                // reading.
                ViewModel.CurrentNotificationType = NotificationType.MachinesFetched;
                ViewModel.CollectionContext = CollectionContext.Machines;
                return ViewModel.ContextAwareCollection;
            };

            MachineSelectPageParameters.GetGategory getGategory = () =>
            {
                // Both fields index MachineCategories with CurrentMachineCategoryIndex, which must
                // be a valid position whenever the select page calls this.
                return new MachineCategoryData()
                {
                    CategoryId = ViewModel.MachineCategories[ViewModel.CurrentMachineCategoryIndex].Id,
                    CategoryName = ViewModel.MachineCategories[ViewModel.CurrentMachineCategoryIndex].Name,
                };
            };

            // With no machine chosen yet, the default Id is passed as the selection.
            NavigationManager.ForwardToUniversalMachineSelectPage(new MachineSelectPageParameters()
            {
                SelectedId = ViewModel.CurrentMachineReport.Machine?.Id ?? default,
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

        private void DateSection_RowClicked(object sender, EventArgs e)
        {
            // The callback only writes the picked date into the report; it does not update the
            // date field itself.
            async Task resultCallback(DateTime result)
            {
                CurrentItem.DateFueled = result;
            };
            // The calendar opens on the stored date, or on today when DateFueled is still
            // MinValue.
            NavigationManager.ForwardToUniversalSingleChoiceCalendarPage(CurrentItem.DateFueled != DateTime.MinValue ? CurrentItem.DateFueled : DateTime.Now, resultCallback);
        }

        private void FuelLitersSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            // Clearing the fuel text brings back the AdBlue hint; any text removes it. The text is
            // then converted to a double and stored as Liters.
            adBlueLitersSection.ValueHint = string.IsNullOrEmpty(fuelLitersSection.Value) ? LocalizationManager.Translate("Enter") : null;
            CurrentItem.Liters = NumbersManager.Convert<double>(fuelLitersSection.Value);
        }

        private void AdBlueLitersSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            // The AdBlue text decides the fuel hint and is stored as AdBlue, mirroring the fuel
            // handler.
            fuelLitersSection.ValueHint = string.IsNullOrEmpty(adBlueLitersSection.Value) ? LocalizationManager.Translate("Enter") : null;
            CurrentItem.AdBlue = NumbersManager.Convert<double>(adBlueLitersSection.Value);
        }

        private void OdometerSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            // Odometer and hours form the second pair: the odometer text decides the hours hint
            // and is stored as Kilometers.
            hoursUsedSection.ValueHint = string.IsNullOrEmpty(odometerSection.Value) ? LocalizationManager.Translate("Enter") : null;
            CurrentItem.Kilometers = NumbersManager.Convert<int>(odometerSection.Value);
        }

        private void HoursUsedSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            // The hours text decides the odometer hint and is stored as Hours.
            odometerSection.ValueHint = string.IsNullOrEmpty(hoursUsedSection.Value) ? LocalizationManager.Translate("Enter") : null;
            CurrentItem.Hours = NumbersManager.Convert<int>(hoursUsedSection.Value);
        }

        private void CommentSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            // Every change copies the full comment text into the report.
            CurrentItem.Comments = commentSection.Value;
        }

        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            // Disabled for the duration of the awaited save so a second tap cannot start another;
            // each path below enables it again.
            saveButton.Enabled = false;
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            var result = await ViewModel.SaveCurrentMachineReportAsync() as SaveMachineReportResult;
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                // On any non-OK status the progress message ends and the button is re-enabled
                // before the error is shown.
                ProgressManager.End();
                saveButton.Enabled = true;
                // NotAcceptable carries a validation code, and the toast's callback uses it to
                // scroll to the matching field.
                if (result.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
                {
                    ToasterManager.Show(
                        type: ToasterType.Alarm,
                        message: result.Error,
                        callback: () =>
                        {
                            if (View is ScrollView view)
                            {
                                // The field's Top is added to the stack table's Top; a table at
                                // 120 and a field at 450 give a scroll offset of 570.
                                var scrollToTarget = stackTableView.Top;
                                View target = null;

                                // Five codes map to fields; here KilometersOrHoursAreMissing
                                // points at the odometer field. Any other code leaves target null,
                                // so there is no scroll and no alarm.
                                switch (result.InvalidMemberType)
                                {
                                    case MachineValidationErrorCode.MachineIdIsMissing:
                                        target = machineSection;
                                        break;
                                    case MachineValidationErrorCode.DateFueledIsRequired:
                                        target = dateSection;
                                        break;
                                    case MachineValidationErrorCode.AmountOfLitersIsInvalid:
                                        target = fuelLitersSection;
                                        break;
                                    case MachineValidationErrorCode.KilometersOrHoursAreMissing:
                                        target = odometerSection;
                                        break;
                                    case MachineValidationErrorCode.CommentIsMissing:
                                        target = commentSection;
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
                    // Other failing statuses are shown as an alert built from the result's title
                    // and error.
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }
                return;
            }

            saveButton.Enabled = true;
            ProgressManager.End();
            // After a 200 ms delay, and only while the page still has a view, a success toast
            // appears and its callback reloads the fields.
            View?.PostDelayed(
                () =>
                {
                    ToasterManager.Show(
                        type: ToasterType.Successful,
                        message: LocalizationManager.Translate("Saved"),
                        callback: () =>
                        {
                            Reload();
                        });
                }, 200);
        }

        public static void Erase()
        {
            // Zeroing the static offset makes the next attach start at the top.
            ScrollPosition = 0;
        }
    }
}

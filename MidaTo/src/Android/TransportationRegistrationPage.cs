/*
 * Android fragment page that edits one goods-transportation record held by the GoodsViewModel
 * singleton: it binds a long form of select and edit fields to the record, writes edits back into
 * it, and saves, clears or cancels it. OnCreateView finds the views and calls Initialize, which
 * captures the current item as source and fills each section from it. AssignEvents and
 * UnassignEvents hook field events to handlers that update source directly; the page unhooks them
 * around reloads, saves and signature erasing. Selection fields open select pages whose callbacks
 * set the ViewModel's context-aware index, while time fields share one picker whose result
 * OnTimeSet routes by the remembered picker type. A static scroll position is saved when the view
 * detaches and restored when it attaches.
 */
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters.Recycler;
using MidaTo.Android.Adapters.UniversalSelectPageAdapters;
using MidaTo.Android.Helpers;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Goods;
using MidaTo.Shared.Models.Transportation;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace MidaTo.Android
{
	/// <summary>
	/// Besides the page base, the class receives the shared time picker's result and hears when its
	/// root view attaches or detaches, which it uses to save and restore the scroll offset.
	/// </summary>
	public class TransportationRegistrationPage : BaseCancalablePage, global::Android.App.TimePickerDialog.IOnTimeSetListener, global::Android.Views.View.IOnAttachStateChangeListener
	{
        #region section fields
        private MidaToButton saveButton;
        private MidaToButton cancelButton;
        private MidaToFieldMultiLineEditView commentSection;
        private MidaToFieldSingleLineEditView noSection;
        private MidaToFieldSelectView dateSection;
        private MidaToFieldSelectView typeSection;
        private MidaToFieldSelectView vehicleSection;
        private MidaToFieldSelectView projectSection;
        private MidaToFieldSelectView trailerSection;
        private MidaToFieldSelectView subprojectSection;
        private MidaToFieldSelectView productCategorySection;
        private MidaToFieldSelectView productSection;
        private MidaToFieldSelectView pickedUpAtListSection;
        private MidaToFieldSelectView deliveredToListSection;
        private MidaToFieldSelectView latencySection;
        private MidaToFieldSelectView workingHoursSection;
        private MidaToFieldSelectView signSection;
        private MidaToFieldSelectViewWithButton pickUpClockSection;
        private MidaToFieldSelectViewWithButton deliveredClockSection;
        private MidaToFieldGalleryView photosSection;
        private MidaToFieldSingleLineEditView numberOfLoadsSection;
        private MidaToFieldSingleLineEditView amountSection;
        private MidaToFieldSingleLineEditView amountTrailerSection;
        private MidaToFieldSingleLineEditView pickedUpAtSection;
        private MidaToFieldSingleLineEditView deliveredToSection;
        private MidaToFieldSingleLineEditView mileageSection;
        private MidaToFieldSingleLineEditView agreedCostSection;
        private MidaToTextView headerTextView;
        private MidaToStackTableView fieldsStackTableView;
        private MidaToTimePickerDialog timePicker;
        /// <summary>
        /// Set by ShowTimePicker before the dialog opens and read by OnTimeSet, so one dialog
        /// serves the pick-up, delivered, latency and working-hours fields.
        /// </summary>
        private TransportationRegistrationTimePickerType currentTimePickerType;
        /// <summary>
        /// Container shown only when the record is signed; see SignedInfoSection.
        /// </summary>
        private FrameLayout signedInfoSection;
        #endregion
        /// <summary>
        /// Singleton
        /// </summary>
        public GoodsViewModel ViewModel => GoodsViewModel.Instance;
        /// <summary>
        /// Reads the captured source rather than the ViewModel, so it reflects the item taken by
        /// the last Initialize call.
        /// </summary>
        public bool IsEditing => source.IsEditing;
        /// <summary>
        /// Re-reads the singleton on every access, unlike source; both refer to the same item after
        /// Initialize unless the ViewModel's current item is replaced later. Yields null if the
        /// current item is not a GoodsTransportation.
        /// </summary>
        public GoodsTransportation CurrentItem => ViewModel.CurrentItem as GoodsTransportation;
        /// <summary>
        /// Snapshot of the current item taken in Initialize; nearly every section setter and
        /// handler reads or writes this object directly, so the form edits the record in place.
        /// </summary>
        private GoodsTransportation source;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated with no parent, so layout parameters from a container are not applied here.
            View view = inflater.Inflate(Resource.Layout.transport_registration_page, null);

            ViewGroup viewGroup = view as ViewGroup;
            if (viewGroup != null)
            {
                // With splitting off, a touch sequence is not split between child views, so a
                // second finger cannot start a tap on another field while one is in progress.
                viewGroup.MotionEventSplittingEnabled = false;
            }
            // Lets OnViewAttachedToWindow and OnViewDetachedFromWindow restore and save
            // ScrollPosition.
            view.AddOnAttachStateChangeListener(this);
            headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.HeaderSection);
            dateSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.DateSection);
            typeSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.TypeSection);
            noSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.NoSection);
            vehicleSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.VehicleSection);
            trailerSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.TrailerSection);
            projectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.ProjectSection);
            subprojectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.SubprojectSection);
            productCategorySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.ProductCategorySection);
            productSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.ProductSection);
            numberOfLoadsSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.NumberOfTripsSection);
            amountSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.AmountSection);
            amountTrailerSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.AmountTrailerSection);
            pickedUpAtSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.PickedUpAtSection);
            pickedUpAtListSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.PickedUpAtListSection);
            pickUpClockSection = view.FindViewById<MidaToFieldSelectViewWithButton>(Resource.Id.PickUpClockSection);
            deliveredToSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.DeliveryToSection);
            deliveredToListSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.DeliveredToListSection);
            deliveredClockSection = view.FindViewById<MidaToFieldSelectViewWithButton>(Resource.Id.DeliveryClockSection);
            latencySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.LatencySection);
            workingHoursSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.WorkingHoursSection);
            mileageSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.MileageSection);
            agreedCostSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.AgreeCostSection);
            commentSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.CommentSection);
            photosSection = view.FindViewById<MidaToFieldGalleryView>(Resource.Id.PhotosSection);
            signSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.SignSection);
            signedInfoSection = view.FindViewById<FrameLayout>(Resource.Id.SignedContainer);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.SaveButton);
            cancelButton = view.FindViewById<MidaToButton>(Resource.Id.CancelButton);
            fieldsStackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.StackFieldsTable);           
            // One dialog is created per view and reused; this page is passed as its listener, so
            // choices arrive in OnTimeSet. The interval set here is replaced by ShowTimePicker on
            // every open.
            timePicker = new MidaToTimePickerDialog(Activity, MidaToTimePickerDialog.ThemeHoloLight, this, 0, 0, true)
            {
                MinutesInterval = 5
            };

            // Runs after all fields are found, since the section setters write to these views.
            Initialize();
            return view;
        }

        /// <summary>
        /// Rebuilds the whole form from the ViewModel's current item; Reload also calls it after
        /// saving, clearing or refreshing the date. source must be assigned first because the
        /// setters after it read it, and SetTrailerSection must run before SetAmountTrailerSection
        /// because the latter reads the ShowTrailer flag it computes.
        /// </summary>
        protected void Initialize()
        {
            source = ViewModel.CurrentItem as GoodsTransportation;
            HeaderStateSection();
            SetDateSection();
            SetTypeSection();
            SetNoSection();
            SetVehicleSection();
            SetTrailerSection();
            SetProjectSection();
            SetSubProjectSection();
            SetProductCategorySection();
            SetProductSection();
            SetNumberOfLoadsSection();
            SetAmountSection();
            SetAmountTrailerSection();
            SetPickedUpAtSection();
            SetPickedUpClockSection();
            SetDeliveredToSection();
            SetDeliveredClockSection();
            SetLatencySection();
            SetWorkingHoursSection();
            SetMileageSection();
            SetAgreedCostSection();
            SetCommentSection();
            SetPhotosSection();
            SetSignSection();
            SignedInfoSection();
            FooterSection();

            // These callbacks are handed to the base page; the two differ only in the second
            // argument passed to CancelCurrentItemAsync.
            TryCancelModelCallback = () => ViewModel.CancelCurrentItemAsync(true, false);
            ForceCancelModelCallback = () => ViewModel.CancelCurrentItemAsync(true, true);
        }

        private void SetDateSection()
        {
            // DateTime.MinValue marks an unset date; in that case today is shown and also written
            // into the record, so a new registration carries today's date unless changed.
            DateTime date = DateTime.Today;
            if (source.Date != DateTime.MinValue)
                date = source.Date;
            else
                source.Date = date;
            dateSection.Value = TimeHelper.DisplayDateFormat(date);
            // A signed record keeps its date; several sections below follow the same IsSigned
            // rule.
            dateSection.Enabled = !source.IsSigned;
        }

        private void SetTypeSection()
        {
            ChangeState(source.ShowType, typeSection);
            if (source.ShowType)
                typeSection.Value = (source.Type != null) ? source.Type.Name : null;
        }

        private void SetNoSection()
        {
            // The number field appears only for a shown type that is not ordinary; its hint is
            // cleared so an empty field shows nothing.
            ChangeState(source.ShowType && !source.Ordinary, noSection);
            noSection.ValueHint = string.Empty;
            if (source.ShowType && !source.Ordinary)
                noSection.Value = (source.DccNumber != null) ? source.DccNumber : null;
        }

        private void SetVehicleSection()
        {
            ChangeState(source.ShowVehicle, vehicleSection);
            if (source.ShowVehicle)
            {
                // The hint text comes from the ViewModel for the Vehicle property and is passed
                // through translation.
                vehicleSection.ValueHint = LocalizationManager.Translate(ViewModel.Get<Machine>(() => source.Vehicle));
                vehicleSection.Value = (source.Vehicle != null) ? source.Vehicle.Name : null;
            }
        }

        private void SetTrailerSection()
        {
            // ShowTrailer is derived here and stored back on the record: a trailer can be picked
            // only when the vehicle field is shown, a vehicle is chosen and the ViewModel has at
            // least one trailer. A null Trailers list makes the comparison false.
            source.ShowTrailer = source.ShowVehicle && source.Vehicle != null && ViewModel.Trailers?.Count > 0;
            ChangeState(source.ShowTrailer, trailerSection);
            trailerSection.ValueHint = null;
            if (source.ShowTrailer)
            {
                trailerSection.Value = (source.Trailer != null) ? source.Trailer.Name : null;
            }
        }

        private void SetProjectSection()
        {
            // Project is always visible; only its hint and value are refreshed.
            projectSection.ValueHint = LocalizationManager.Translate(ViewModel.Get<ProjectBase>(() => source.Project));
            projectSection.Value = (source.Project != null) ? source.Project.Name : null;
        }

        private void SetSubProjectSection()
        {
            // Hidden until a project is chosen, even when the record allows subprojects.
            ChangeState(source.ShowSubProject && source.Project != null, subprojectSection);
            // Picks one of three hints: "Select" when subprojects exist and the item requires one,
            // an empty hint when subprojects exist but are optional, and "NoSubprojectRegistered"
            // when the list is null or empty.
            subprojectSection.ValueHint = ViewModel.CurrentSubprojects != null && ViewModel.CurrentSubprojects.Count > 0 && CurrentItem.MandatorySubProjectSelection ? LocalizationManager.Translate("Select") : ViewModel.CurrentSubprojects != null && ViewModel.CurrentSubprojects.Count > 0 ? string.Empty : LocalizationManager.Translate("NoSubprojectRegistered");
            subprojectSection.Value = (source.SubProject != null) ? source.SubProject.Name : null;
            // The erase button appears only when a subproject is set and RegistrationRules does
            // not make the choice mandatory; this reads the rules singleton while the hint above
            // reads the item's own flag.
            subprojectSection.IsErasable = !RegistrationRules.Instance.MandatorySubProjectSelection && source.SubProject != null;
        }

        private void SetProductCategorySection()
        {
            productCategorySection.Enabled = !source.IsSigned;
            // Prefers the category chosen in the ViewModel, then the product's own category, and
            // falls back to an empty string when neither exists.
            productCategorySection.Value = (ViewModel.CurrentGoodsCategory != null) ? ViewModel.CurrentGoodsCategory.Name : (source.Product != null && source.Product.Category != null) ? source.Product.Category.Name : string.Empty;
        }

        private void SetProductSection()
        {
            productSection.Enabled = !source.IsSigned;
            // With no product the field shows whatever the ViewModel returns for the Product
            // property instead of a name.
            productSection.Value = (source.Product != null) ? source.Product.Name : ViewModel.Get<GoodsItem>(() => source.Product);
        }

        private void SetNumberOfLoadsSection()
        {
            ChangeState(source.ShowNumberOfLoads, numberOfLoadsSection);
            // NumberOfLoads is assigned from ConvertToNullable<int>; a null value makes the >= 0
            // test false, so an empty string is shown.
            if (source.ShowNumberOfLoads)
                numberOfLoadsSection.Value = source.NumberOfLoads >= 0 ? source.NumberOfLoads.ToString() : string.Empty;
            // Both the enabled state and the step up/down control follow the signed flag, read
            // here from CurrentItem rather than source.
            numberOfLoadsSection.Enabled = numberOfLoadsSection.StepUpDownMode = !CurrentItem.IsSigned;
        }

        private void SetAmountSection()
        {
            amountSection.Enabled = !source.IsSigned;
            amountSection.ValueHint = LocalizationManager.Translate(ViewModel.Get<double>(() => source.Amount));
            // double.MinValue marks an unset amount and shows as an empty field; any other value
            // is formatted by NumbersManager.
            amountSection.Value = source.Amount != double.MinValue ? NumbersManager.Convert(source.Amount) : string.Empty;
        }

        private void SetAmountTrailerSection()
        {
            amountTrailerSection.Enabled = !source.IsSigned;
            // The trailer amount field needs the whole chain: vehicle shown, vehicle chosen,
            // trailer shown and trailer chosen. The derived flag is stored on the record and
            // depends on ShowTrailer already set by SetTrailerSection.
            source.ShowAmountTrailer = source.ShowVehicle && source.Vehicle != null && source.ShowTrailer && source.Trailer != null;
            ChangeState(source.ShowAmountTrailer, amountTrailerSection);
            if (source.ShowAmountTrailer)
                amountTrailerSection.Value = source.AmountTrailer.HasValue ? source.AmountTrailer.ToString() : string.Empty;
        }

        private void SetPickedUpAtSection()
        {
            // A free-text field and a list field exist for the pick-up place; each follows its own
            // flag, so both, one or neither may show.
            ChangeState(source.ShowPickedUpAt, pickedUpAtSection);
            ChangeState(source.ShowPickedUpAtList, pickedUpAtListSection);
            if (source.ShowPickedUpAt)
                pickedUpAtSection.Value = source.PickedUpLocationString;
            if (source.ShowPickedUpAtList)
                pickedUpAtListSection.Value = (source.PickedUpLocation != null) ? source.PickedUpLocation.Name : null;
        }

        private void SetPickedUpClockSection()
        {
            // Visibility follows ShowPickedUpClock, but when ShowTime is false the else branch
            // hides the section regardless.
            ChangeState(source.ShowPickedUpClock, pickUpClockSection);
            if (source.ShowTime)
            {
                // The label reads "PickUpClock" when a pick-up place field is visible and falls
                // back to the generic "TimeLabel" when the clock stands alone.
                pickUpClockSection.LabelText = LocalizationManager.Translate(source.ShowPickedUpAt || source.ShowPickedUpAtList ? "PickUpClock" : "TimeLabel");
                pickUpClockSection.Value = source.PickedUpClock.HasValue ? TimeHelper.DisplayTimeFormat(source.PickedUpClock.Value) : null;
            } 
            else
            {
                pickUpClockSection.Visibility = ViewStates.Gone;
            }
        }

        private void SetDeliveredToSection()
        {
            ChangeState(source.ShowDeliveredTo, deliveredToSection);
            ChangeState(source.ShowDeliveredToList, deliveredToListSection);
            if (source.ShowDeliveredTo)
                deliveredToSection.Value = source.DeliveredLocationString;
            if (source.ShowDeliveredToList)
                deliveredToListSection.Value = (source.DeliveredLocation != null) ? source.DeliveredLocation.Name : null;
        }

        private void SetDeliveredClockSection()
        {
            // The delivered time is shown only together with one of the two delivered-to fields;
            // unlike the pick-up clock it has no standalone mode.
            ChangeState(source.ShowDeliveredToClock && (source.ShowDeliveredTo || source.ShowDeliveredToList), deliveredClockSection);
            deliveredClockSection.ValueHint = null;
            if (source.ShowDeliveredToClock)
            {
                if (source.ShowDeliveredTo || source.ShowDeliveredToList)
                    deliveredClockSection.Value = source.DeliveredClock.HasValue ? TimeHelper.DisplayTimeFormat(source.DeliveredClock.Value) : null;
            }
        }

        private void SetLatencySection()
        {
            ChangeState(source.ShowLatency, latencySection);
            latencySection.ValueHint = null;
            // Latency and working hours are durations shown through TimeHelper's double format,
            // not as clock times.
            if (source.ShowLatency)
                latencySection.Value = source.Latency.HasValue ? TimeHelper.DisplayTimeFormatAsDouble(source.Latency.Value) : null;
        }

        private void SetWorkingHoursSection()
        {
            ChangeState(source.ShowWorkHours, workingHoursSection);
            workingHoursSection.ValueHint = null;
            if (source.ShowWorkHours)
                workingHoursSection.Value = source.WorkingHours.HasValue ? TimeHelper.DisplayTimeFormatAsDouble(source.WorkingHours.Value) : null;
        }

        private void SetMileageSection()
        {
            ChangeState(source.ShowMileage, mileageSection);
            if (source.ShowMileage)
                mileageSection.Value = source.Kilometre.HasValue ? source.Kilometre.ToString() : String.Empty;
        }

        private void SetAgreedCostSection()
        {
            ChangeState(source.ShowAgreedCost, agreedCostSection);
            if (source.ShowAgreedCost)
                agreedCostSection.Value = source.AgreedCost.HasValue ? source.AgreedCost.ToString() : String.Empty;
        }

        private void SetCommentSection()
        {
            // The comment field is always shown; ChangeState only changes visibility here since it
            // is not a select view.
            ChangeState(true, commentSection);
            commentSection.Value = source.Comment;
        }

        private void SetPhotosSection()
        {
            // Shows the image count, or nothing when there are no images, so an empty gallery has
            // a blank value.
            int count = source.Images.Count;
            photosSection.Value = count > 0 ? count.ToString() : null;
        }

        private void SetSignSection()
        {
            signSection.ValueHint = null;
            signSection.Enabled = !source.IsSigned;
            // Erasing is offered only for an unsigned record that already has a signature.
            signSection.IsErasable = !source.IsSigned && source.Signature != null;
            signSection.Value = source.Signature != null ? source.Signature.Name : null;
        }

        protected void SignedInfoSection()
        {
            // Shows the signed banner only for a signed record; a null source hides it as well.
            if (source != null && source.IsSigned)
            {
                signedInfoSection.Visibility = ViewStates.Visible;
            }
            else
            {
                signedInfoSection.Visibility = ViewStates.Gone;
            }
        }

        protected void HeaderStateSection()
        {
            headerTextView.Text = LocalizationManager.Translate(source.IsEditing ? "EditTransportRegistration" : "RegisterTransport");
        }

        protected void FooterSection()
        {
            if(IsEditing)
            {
                cancelButton.Text = LocalizationManager.Translate("Cancel");
                saveButton.Text = LocalizationManager.Translate("SaveChanges");
            }
            else
            {
                cancelButton.Text = LocalizationManager.Translate("Clear");
                saveButton.Text = LocalizationManager.Translate("Save");
            }
            // Save is enabled only after the record changed. For a new record Clear stays enabled;
            // while editing, Cancel is enabled and visible only after a change.
            // ViewModel_CurrentItem_EditStateChanged applies the same rule when the change state
            // moves later.
            saveButton.Enabled = source.Changed;
            cancelButton.Enabled = source.Changed || !IsEditing;
            if(IsEditing)
                cancelButton.Visibility = source.Changed ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Each call should follow an UnassignEvents call, otherwise handlers would be attached
        /// twice; Reload, the save failure path and SignSection_Erase_Clicked unassign first.
        /// </summary>
        protected override void AssignEvents()
        {
            dateSection.RowClicked += DateSection_Click;
            typeSection.RowClicked += TypeSection_Click;
            vehicleSection.RowClicked += VehicleSection_Click;
            trailerSection.RowClicked += TrailerSection_Click;
            projectSection.RowClicked += ProjectSection_Click;
            subprojectSection.RowClicked += SubprojectSection_Click;
            subprojectSection.EraseClicked += OnEraseSubProject_Click;
            productCategorySection.RowClicked += ProductCategorySection_Click;
            productSection.RowClicked += ProductSection_Click;
            pickedUpAtListSection.RowClicked += PickedUpAtListSection_Click;
            pickUpClockSection.RowClicked += PickUpClockSection_Click;
            deliveredToListSection.RowClicked += DeliveredToListSection_Click;
            deliveredClockSection.RowClicked += DeliveredClockSection_Click;
            latencySection.RowClicked += LatencySection_Click;
            workingHoursSection.RowClicked += WorkingHoursSection_Click;
            photosSection.RowClicked += PhotosSection_Click;
            noSection.ValueChanged += NoSection_Click;
            pickUpClockSection.ButtonClicked += OnPickUpButtonClicked;
            deliveredClockSection.ButtonClicked += OnDeliveredButtonClicked;
            // Signature handlers are attached only while the record is unsigned, so a signed
            // record's signature cannot be opened or erased.
            if (source != null && !source.IsSigned)
            {
                signSection.RowClicked += SignSection_Click;
                signSection.EraseClicked += SignSection_Erase_Clicked;
            }
            cancelButton.Click += CancelButton_Click;
            saveButton.Click += SaveButton_Click;
            numberOfLoadsSection.ValueChanged += NumberOfLoadsEditText_TextChanged;
            amountSection.ValueChanged += AmountEditText_TextChanged;
            amountTrailerSection.ValueChanged += AmountTrailerEditText_TextChanged;
            mileageSection.ValueChanged += MileageSection_ValueChanged;
            agreedCostSection.ValueChanged += AgreedCostSection_ValueChanged;
            commentSection.ValueChanged += CommentSection_ValueChanged;
            if (source != null)
            {
                source.EditStateChanged += ViewModel_CurrentItem_EditStateChanged;
                // Free-text location handlers are attached only when the free-text field is used
                // and the list variant is not.
                if (source.ShowDeliveredTo && !source.ShowDeliveredToList)
                    deliveredToSection.ValueChanged += DeliveredToSection_ValueChanged;
                if (source.ShowPickedUpAt && !source.ShowPickedUpAtList)
                    pickedUpAtSection.ValueChanged += PickedUpAtSection_ValueChanged;
            }
            // The ViewModel is a singleton, so this subscription holds a reference to the page
            // until UnassignEvents removes it.
            ViewModel.DateRefreshSuggested += ViewModel_DateRefreshSuggested;
        }

        private void ViewModel_DateRefreshSuggested(string title, string message)
        {
            // Yes refreshes the ViewModel's date and reloads the whole form so the new date shows;
            // No tells the ViewModel the suggestion was declined.
            AlertManager.ShowDateRefreshSuggestion(Activity, title, message, LocalizationManager.Translate("Yes"), LocalizationManager.Translate("No"), 
            () => 
            {
                ViewModel.RefreshDate();
                Reload();
            }, 
            () => 
            {
                ViewModel.CancelRefreshDate();
            });
        }

        /// <summary>
        /// Removing a handler that was never attached has no effect in C#, so the signature
        /// handlers can be removed here even when AssignEvents skipped them.
        /// </summary>
        protected override void UnassignEvents()
        {
            dateSection.RowClicked -= DateSection_Click;
            typeSection.RowClicked -= TypeSection_Click;
            vehicleSection.RowClicked -= VehicleSection_Click;
            trailerSection.RowClicked -= TrailerSection_Click;
            projectSection.RowClicked -= ProjectSection_Click;
            subprojectSection.RowClicked -= SubprojectSection_Click;
            subprojectSection.EraseClicked -= OnEraseSubProject_Click;
            productCategorySection.RowClicked -= ProductCategorySection_Click;
            productSection.RowClicked -= ProductSection_Click;
            pickedUpAtListSection.RowClicked -= PickedUpAtListSection_Click;
            pickUpClockSection.RowClicked -= PickUpClockSection_Click;
            deliveredToListSection.RowClicked -= DeliveredToListSection_Click;
            deliveredClockSection.RowClicked -= DeliveredClockSection_Click;
            latencySection.RowClicked -= LatencySection_Click;
            workingHoursSection.RowClicked -= WorkingHoursSection_Click;
            photosSection.RowClicked -= PhotosSection_Click;
            signSection.RowClicked -= SignSection_Click;
            signSection.EraseClicked -= SignSection_Erase_Clicked;
            cancelButton.Click -= CancelButton_Click;
            saveButton.Click -= SaveButton_Click;
            numberOfLoadsSection.ValueChanged -= NumberOfLoadsEditText_TextChanged;
            amountSection.ValueChanged -= AmountEditText_TextChanged;
            amountTrailerSection.ValueChanged -= AmountTrailerEditText_TextChanged;
            mileageSection.ValueChanged -= MileageSection_ValueChanged;
            agreedCostSection.ValueChanged -= AgreedCostSection_ValueChanged;
            commentSection.ValueChanged -= CommentSection_ValueChanged;
            noSection.ValueChanged -= NoSection_Click;
            pickUpClockSection.ButtonClicked -= OnPickUpButtonClicked;
            deliveredClockSection.ButtonClicked -= OnDeliveredButtonClicked;
            if(source != null)
                source.EditStateChanged -= ViewModel_CurrentItem_EditStateChanged;
            ViewModel.DateRefreshSuggested -= ViewModel_DateRefreshSuggested;
        }

        private void OnPickUpButtonClicked(object sender, EventArgs e)
        {
            // The button stamps the current local time of day and redraws the section; the time
            // picker is the other way to set it.
            source.PickedUpClock = DateTime.Now.TimeOfDay;
            SetPickedUpClockSection();
        }

        private void OnDeliveredButtonClicked(object sender, EventArgs e)
        {
            source.DeliveredClock = DateTime.Now.TimeOfDay;
            SetDeliveredClockSection();
        }

        private void OnEraseSubProject_Click(object sender, EventArgs e)
        {
            // Clearing the subproject and redrawing updates the hint and hides the erase button,
            // since IsErasable needs a subproject.
            source.SubProject = null;
            SetSubProjectSection();
        }

        /// <summary>
        /// Called by the record when its changed state moves; applies the same button rule as
        /// FooterSection with the reported flag instead of source.Changed.
        /// </summary>
        public void ViewModel_CurrentItem_EditStateChanged(ref bool changed)
        {
            saveButton.Enabled = changed;
            cancelButton.Enabled = changed || !IsEditing;
            if (IsEditing)
                cancelButton.Visibility = changed ? ViewStates.Visible : ViewStates.Gone;
        }

        private void NumberOfLoadsEditText_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            // A new load count lets the record suggest vehicle and trailer amounts, and both
            // amount sections are then redrawn to show the suggestions.
            source.NumberOfLoads = numberOfLoadsSection.Value.ConvertToNullable<int>();
            source?.SuggestAmountFromMachine();
            source?.SuggestAmountFromTrailer();
            SetAmountSection();
            SetAmountTrailerSection();
        }

        private void AmountEditText_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            // Unlike the other numeric fields this uses Convert rather than ConvertToNullable, so
            // Amount is never set to null.
            source.Amount = amountSection.Value.Convert<double>();
        }

        private void AmountTrailerEditText_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            source.AmountTrailer = amountTrailerSection.Value.ConvertToNullable<double>();
        }

        private void PickedUpAtSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            source.PickedUpLocationString = pickedUpAtSection.Value;
        }

        private void DeliveredToSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            source.DeliveredLocationString = deliveredToSection.Value;
            // Redraws the delivered time as text after the place changes.
            deliveredClockSection.Value = source.DeliveredClock.HasValue ? TimeHelper.DisplayTimeFormat(source.DeliveredClock.Value) : null;
        }

        private void MileageSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            source.Kilometre = mileageSection.Value.ConvertToNullable<double>();
        }

        private void AgreedCostSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            source.AgreedCost = agreedCostSection.Value.ConvertToNullable<double>();
        }

        private void CommentSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            source.Comment = commentSection.Value;
        }

        private void DateSection_Click(object sender, EventArgs e)
        {
            // The callback stores the chosen date on the record; this handler does not redraw
            // dateSection itself.
            ResultDateTimeCallback dateResult = async (result) => source.Date = result;
            // Opens the calendar at the record's date, or today when the date is unset.
            NavigationManager.ForwardToUniversalSingleChoiceCalendarPage((source.Date != DateTime.MinValue) ? source.Date : DateTime.Today.Date, dateResult);
        }

        private void TypeSection_Click(object sender, EventArgs e)
        {
            // UniversalSelectPage is called without a context here, so the context must be set
            // before it; trailer and both location lists follow the same pattern.
            ViewModel.CollectionContext = GoodsRegistrationCollectionContext.ConsumptionType;
            UniversalSelectPage(source.Type != null ? source.Type.Id : -1);
            // Decides the number field's visibility from the type selected at the time of the
            // click, before the select page returns.
            ChangeState(source.ShowType && source.Type != null, noSection);
        }

        private void VehicleSection_Click(object sender, EventArgs e)
        {
            // Resets the category choice so the machine page starts without a chosen category.
            ViewModel.CurrentMachineCategoryIndex = -1;
            ViewModel.CollectionContext = GoodsRegistrationCollectionContext.Vehicle;

            Action<int> resultCallback = (position) =>
            {
                ViewModel.ContextAwareSelectedIndex = position;
            };

            var searchTermCallback = new SearchTermCallback((searchTerm) =>
            {
                // The context is set again before searching so the search applies to vehicles even
                // if another context was set meanwhile.
                ViewModel.CollectionContext = GoodsRegistrationCollectionContext.Vehicle;
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            });

            var refreshCallback = new RefreshCallback(async () =>
            {
                // On a failed refresh an alert shows, but the current collection is still returned
                // so the list stays usable.
                var result = await ViewModel.RefreshContextAwareCollectionAsync();
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }
                return ViewModel.ContextAwareCollection;
            });

            MachineSelectPageParameters.FetchCollectionCallback fetchCategoriesCallBack = () => ViewModel.MachineCategories;
            Action<int> resultCategoryCallback = (position) => 
            { 
                // Records the chosen category by position and sets machine updates as the
                // notification type.
                ViewModel.CurrentMachineCategoryIndex = position;
                ViewModel.CurrentNotificationType = NotificationType.MachineUpdated;
            };

            var searchCategoryTermCallback = new SearchTermCallback((searchTerm) =>
            {
                ViewModel.MachinesCategoriesSearchTerm = searchTerm;
                return ViewModel.MachineCategories;
            });

            var refreshCategoryCallback = new RefreshCallback(async () =>
            {
                var result = await ViewModel.GetMachineCategoriesAsync(true);
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }
                return ViewModel.MachineCategories;
            });

            MachineSelectPageParameters.FetchCollectionCallback fetchMachinessCollectionCallBack = () =>
            {
                ViewModel.CurrentNotificationType = NotificationType.MachineUpdated;
                ViewModel.CollectionContext = GoodsRegistrationCollectionContext.Vehicle;
                return ViewModel.ContextAwareCollection;
            };

            MachineSelectPageParameters.GetGategory getGategory = () =>
            {
                // Indexes MachineCategories with the stored position, so it must only run after
                // resultCategoryCallback has set a valid index; the click handler starts it at -1.
                var catId = ViewModel.MachineCategories[ViewModel.CurrentMachineCategoryIndex].Id;
                return new MachineCategoryData { CategoryId = catId, CategoryName = ViewModel.MachineCategories[ViewModel.CurrentMachineCategoryIndex].Name };
            };

            // -1 stands for no vehicle, matching the id convention the other select calls in this
            // page use.
            var parameters = new MachineSelectPageParameters 
            {
                SelectedId = (ViewModel.CurrentItem as GoodsTransportation).Vehicle != null ? (ViewModel.CurrentItem as GoodsTransportation).Vehicle.Id : -1,
                PushListener = ViewModel,
                GetMachinesCallback = fetchMachinessCollectionCallBack,
                ResultCallback = resultCallback,
                SearchTermCallback = searchTermCallback,
                RefreshCallback = refreshCallback,
                CategoryCickedCallback = fetchCategoriesCallBack,
                CategoryResultCallback = resultCategoryCallback,
                CategorySearchTermCallback = searchCategoryTermCallback,
                CategoryRefreshCallback = refreshCategoryCallback,
                GetSelectedGategory = getGategory
            };
            NavigationManager.ForwardToUniversalMachineSelectPage(parameters);
        }

        private void TrailerSection_Click(object sender, EventArgs e)
        {
            ViewModel.CollectionContext = GoodsRegistrationCollectionContext.Trailer;
            UniversalSelectPage(source.Trailer != null ? source.Trailer.Id : -1);
        }

        private void ProjectSection_Click(object sender, EventArgs e)
        {
            UniversalSelectPage(source.Project != null ? source.Project.Id : -1, GoodsRegistrationCollectionContext.Project, NotificationType.ProjectUpdated);
        }

        private void SubprojectSection_Click(object sender, EventArgs e)
        {
            // The select page opens only when there are subprojects to pick; otherwise the click
            // does nothing.
            if (ViewModel.CurrentSubprojects != null && ViewModel.CurrentSubprojects.Count > 0)
            {
                UniversalSelectPage(source.SubProject != null ? source.SubProject.Id : -1, GoodsRegistrationCollectionContext.Subproject, NotificationType.SubProjectUpdated);
            }
        }

        private void ProductCategorySection_Click(object sender, EventArgs e)
        {
            if (ViewModel.GoodsCategories != null && ViewModel.GoodsCategories.Count > 0)
            {
                // The highlighted id follows the same order as the shown value: ViewModel
                // category, then the product's category, else -1.
                UniversalSelectPage(ViewModel.CurrentGoodsCategory != null ? ViewModel.CurrentGoodsCategory.Id : (source.Product != null && source.Product.Category != null) ? source.Product.Category.Id : -1, GoodsRegistrationCollectionContext.ProductCategory, NotificationType.GoodsCategoryUpdated);
            }
        }

        private void ProductSection_Click(object sender, EventArgs e)
        {
            if (ViewModel.Products != null && ViewModel.Products.Count > 0)
            {
                // The last argument picks the product-specific adapter in UniversalSelectPage.
                UniversalSelectPage(source.Product != null ? source.Product.Id : -1, GoodsRegistrationCollectionContext.Product, NotificationType.GoodsUpdated, true);
            }
        }

        private void PickedUpAtListSection_Click(object sender, EventArgs e)
        {
            ViewModel.CollectionContext = GoodsRegistrationCollectionContext.PickedUp;
            UniversalSelectPage(source.PickedUpLocation != null ? source.PickedUpLocation.Id : -1);
        }

        private void PickUpClockSection_Click(object sender, EventArgs e)
        {
            // Starts the picker at the stored time or, when unset, at the current time of day,
            // with the default one-minute step.
            TimeSpan time = DateTime.Now.TimeOfDay;
            if (source.PickedUpClock.HasValue)
                time = source.PickedUpClock.Value;
            ShowTimePicker(time, TransportationRegistrationTimePickerType.PickUpClock);
        }

        private void DeliveredToListSection_Click(object sender, EventArgs e)
        {
            ViewModel.CollectionContext = GoodsRegistrationCollectionContext.DeliveredTo;
            UniversalSelectPage(source.DeliveredLocation != null ? source.DeliveredLocation.Id : -1);
        }

        private void DeliveredClockSection_Click(object sender, EventArgs e)
        {
            TimeSpan time = DateTime.Now.TimeOfDay;
            if (source.DeliveredClock.HasValue)
                time = source.DeliveredClock.Value;
            ShowTimePicker(time, TransportationRegistrationTimePickerType.DeliveredClock);
        }

        private void LatencySection_Click(object sender, EventArgs e)
        {
            // Durations start at zero rather than the current time, and use a five-minute step.
            TimeSpan time = TimeSpan.Zero;
            if (source.Latency.HasValue)
                time = source.Latency.Value;
            ShowTimePicker(time, TransportationRegistrationTimePickerType.Latency, 5);
        }

        private void WorkingHoursSection_Click(object sender, EventArgs e)
        {
            TimeSpan time = TimeSpan.Zero;
            if (source.WorkingHours.HasValue)
                time = source.WorkingHours.Value;
            ShowTimePicker(time, TransportationRegistrationTimePickerType.WorkingHours, 5);
        }

        private void NoSection_Click(object sender, EventArgs e)
        {
            // Wired to ValueChanged, so it copies the typed number into DccNumber on each change.
            source.DccNumber = noSection.Value;
        }

        private void PhotosSection_Click(object sender, EventArgs e)
        {
            // The gallery works on the ViewModel's image list through these callbacks; both
            // refresh variants call ResetImages synchronously and wrap the result in a completed
            // task, differing only in the force flag.
            Action commitChangesCallback = () => ViewModel.SaveImages();
            Action<ImageMetaData> appendCallback = (result) => ViewModel.AppendImage(result);
            Action<int> removeCallback = (result) => ViewModel.RemoveImage(result);
            Func<Task<BaseResult>> refreshCallback = () => Task.FromResult(ViewModel.ResetImages(false));
            Func<Task<BaseResult>> forceRefresh = () => Task.FromResult(ViewModel.ResetImages(true));
            NavigationManager.ForwardToGalleryPageWRecycler(new GalleryAdapterRecycle(Activity, ViewModel.CurrentItem.Images), appendCallback, removeCallback, commitChangesCallback, refreshCallback, forceRefresh);
        }

        private void SignSection_Click(object sender, EventArgs e)
        {
            // The callback stores the drawn signature on the record.
            NavigationManager.ForwardToSignatureDrawPage((signature) => source.Signature = signature);
        }

        private void SignSection_Erase_Clicked(object sender, EventArgs e)
        {
            // Events are removed while the section is redrawn and then re-added, so AssignEvents
            // re-evaluates the signed condition for the signature handlers without attaching
            // anything twice.
            ViewModel.ResetSignature();
            UnassignEvents();
            SetSignSection();
            AssignEvents();
        }

        /// <summary>
        /// async void because it is an event handler; it is also invoked with null arguments as the
        /// retry action passed to AlertManager.ShowFromRegistration.
        /// </summary>
        private async void SaveButton_Click(object sender, EventArgs e)
        {
            // Handlers stay detached during the save so field edits cannot change the record
            // mid-save; the failure branch reattaches them, and on success Reload reattaches them
            // on the paths that call it.
            UnassignEvents();
            // Picks the uploading message when any image's status is something other than Web or
            // Offline; otherwise the plain saving message.
            ProgressManager.Message(String.Format(ViewModel.CurrentItem.Images.Any(x => x.Status != ImageStatus.Web && x.Status != ImageStatus.Offline) ? ViewModelBase.StringService.SavingUploadingFormatted : ViewModelBase.StringService.SavingFormatted, ViewModelBase.StringService.Transportation), force: true);
            var result = await ViewModel.SaveCurrentItemAsync();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AssignEvents();
                // Button states are restored from the record because FooterSection is not rerun
                // here.
                saveButton.Enabled = source.Changed;
                cancelButton.Enabled = source.Changed || !IsEditing;

                // NotAcceptable is treated as a validation failure: a two-second alarm toast is
                // shown and its callback scrolls to and flags the field named by
                // InvalidMemberType. Other errors go to AlertManager, with a retry action only for
                // new records.
                if (result.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
                {
                    ToasterManager.Show(ToasterType.Alarm, result.Error, () =>
                    {
                        if (View is ScrollView scrollView)
                        {
                            // fieldsStackTableView.Top is measured once and added to the chosen
                            // target's Top below.
                            var fieldTop = fieldsStackTableView.Top;
                            View target = null;
                            switch (result.InvalidMemberType)
                            {
                                case GoodsValidationErrorCode.DateIsRequired:
                                    target = subprojectSection;
                                    break;
                                case GoodsValidationErrorCode.VehicleDoesNotBelongToTheCompany:
                                case GoodsValidationErrorCode.VehicleDoesNotExist:
                                case GoodsValidationErrorCode.InvalidOrMissingVehicleId:
                                    target = vehicleSection;
                                    break;
                                case GoodsValidationErrorCode.TransportationTrailerDoesNotExist:
                                    target = trailerSection;
                                    break;
                                case GoodsValidationErrorCode.ProjectIsMissing:
                                case GoodsValidationErrorCode.ProjectNotFound:
                                    target = projectSection;
                                    break;
                                case GoodsValidationErrorCode.InvalidOrMissingSubProject:
                                case GoodsValidationErrorCode.SubProjectDoesNotBelongToTheProject:
                                case GoodsValidationErrorCode.SubProjectDoesNotExist:
                                    target = subprojectSection;
                                    break;
                                case GoodsValidationErrorCode.GoodsCategoryIsNotFound:
                                    target = productCategorySection;
                                    break;
                                case GoodsValidationErrorCode.GoodsDoesNotBelongToTheCompany:
                                case GoodsValidationErrorCode.GoodsIdIsMissing:
                                case GoodsValidationErrorCode.GoodsIsNotFound:
                                    target = productSection;
                                    break;
                                case GoodsValidationErrorCode.AmountIsMissing:
                                case GoodsValidationErrorCode.CouldNotUpdateAmount:
                                    target = amountSection;
                                    break;
                                case GoodsValidationErrorCode.TransportationTrailerAmountIsMissing:
                                    target = amountTrailerSection;
                                    break;
                                case GoodsValidationErrorCode.TransportationDeliveredIdIsMissing:
                                    target = deliveredToListSection;
                                    break;
                                case GoodsValidationErrorCode.TransportationDeliveredLocationDoesNotExist:
                                    target = deliveredToSection;
                                    break;
                                case GoodsValidationErrorCode.TransportationDeliveredTimeIsRequired:
                                    target = deliveredClockSection;
                                    break;
                                case GoodsValidationErrorCode.TransportationPickedUpIdIsMissing:
                                    target = pickedUpAtListSection;
                                    break;
                                case GoodsValidationErrorCode.TransportationPickedUpLocationDoesNotExist:
                                    target = pickedUpAtSection;
                                    break;
                                case GoodsValidationErrorCode.TransportationPickedUpTimeIsRequired:
                                    target = pickUpClockSection;
                                    break;
                                case GoodsValidationErrorCode.UnknownError:
                                case GoodsValidationErrorCode.UserIsMissing:
                                case GoodsValidationErrorCode.PermissionDenied:
                                case GoodsValidationErrorCode.RequiredParameterIsMissing:
                                case GoodsValidationErrorCode.CannotVerifyOwnership:
                                default:
                                    break;
                            }
                            if (target != null)
                            {
                                // Scrolls so the field sits just under the top edge: with the
                                // table at 300 px, the field's Top at 840 px and one dp equal to 3
                                // px, the view scrolls to 1137. The target is then cast to
                                // IValidationField to show its alarm.
                                scrollView.SmoothScrollTo(0, fieldTop + target.Top - ValueConverterManager.DpToPx(1));
                                (target as IValidationField).Alarm(true);
                            }
                        }
                    }, 2000);
                }
                else
                {
                    if (CurrentItem.IsEditing)
                    {
                        AlertManager.ShowFromRegistrationEdit(result);
                    }
                    else
                    {
                        AlertManager.ShowFromRegistration(result, () => SaveButton_Click(null, null));
                    }
                }
            }
            else
            {
                // Success handling runs 200 ms later on the view's queue; if View is null the
                // null-conditional skips the whole block, including ProgressManager.End.
                View?.PostDelayed(() =>
                {
                    ProgressManager.End();

                    // The navigation popup appears only with two or more follow-up options; with
                    // one or none a success toast is shown instead.
                    if (ViewModel.SubsequentOptions.Count > 1)
                    {
                        var popup = new ActionSuccessNavigationPopup(Activity);
                        popup.Title = LocalizationManager.Translate(IsEditing ? "TransportationUpdated" : "TransportationSaved");
                        foreach (var option in ViewModel.SubsequentOptions)
                            popup.AddButton(option.Name);
                        popup.ItemClickedCallback = (position) =>
                        {
                            // The option at the clicked position decides the follow-up: None goes
                            // back when editing or reloads a fresh form, Workhour opens hour
                            // registration with the save result's project data.
                            switch (ViewModel.SubsequentOptions[position].Target)
                            {
                                case SubsequentNavigationTarget.None:
                                    if (IsEditing)
                                    {
                                        NavigationManager.Backward(false);
                                    }
                                    else
                                    {
                                        Reload();
                                    }
                                    break;
                                case SubsequentNavigationTarget.Workhour:
                                    WorkhourRegistration(result.ProjectParam);
                                    break;
                            }

                        };
                        popup.ShowAsDropDown();
                    }
                    else
                    {
                        if (IsEditing)
                        {
                            ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("TransportationUpdated"), () =>
                            {
                                NavigationManager.Backward(false);
                            }, 2000);
                        }
                        else
                        {
                            // For a new record Reload runs after the toast, rebuilding the form
                            // from the ViewModel's current item.
                            ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("TransportationSaved"), Reload, 2000);
                        }
                    }
                }, 200);
            }
        }

        /// <summary>
        /// Editing: asks the base page to cancel and, when it agrees, goes back and reloads. New
        /// record: the Clear button replaces the current item with a new transportation item and
        /// rebuilds the form.
        /// </summary>
        protected async void CancelButton_Click(object sender, EventArgs e)
        {
            if (IsEditing)
            {
                bool cancel = await TryCancel();
                if (cancel)
                {
                    NavigationManager.Backward(false);
                    Reload();
                    ProgressManager.End();
                }
            }
            else
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
                await ViewModel.CreateNewAsync(GoodsMode.TransportationMode);
                ProgressManager.End();
                Reload();
            }
        }

        /// <summary>
        /// Detaches handlers, rebuilds the sections from the ViewModel's current item, posts a
        /// scroll to the top, then reattaches handlers; this order keeps handlers from firing while
        /// fields are rewritten and from being attached twice.
        /// </summary>
        public void Reload()
        {
            UnassignEvents();
            Initialize();
            if (View is ScrollView scrollView)
            {
                scrollView.Post(() =>
                {
                    scrollView.SmoothScrollTo(0, 0);
                });
            }
            AssignEvents();
        }

        public override void OnResume()
        {
            base.OnResume();

            // The soft keyboard is hidden on both resume and pause using the window's token.
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
            ViewModel.OneMinuteTimeWatchCallback(false);
        }

        public override void OnPause()
        {
            base.OnPause();

            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
        }

        protected void SaveButtonState()
        {
            // Sets only the save label, using the same rule as FooterSection.
            saveButton.Text = LocalizationManager.Translate(source.IsEditing ? "SaveChanges" : "Save");
        }

        /// <summary>
        /// Shows or hides a section and an optional separator together; only select views also get
        /// Enabled, so edit views stay enabled while hidden.
        /// </summary>
        protected void ChangeState(bool isAvailable, View sectionView, View separatorView = null)
        {
            sectionView.Visibility = isAvailable ? ViewStates.Visible : ViewStates.Gone;
            if (separatorView != null)
                separatorView.Visibility = isAvailable ? ViewStates.Visible : ViewStates.Gone;
            if (sectionView is MidaToFieldSelectView)
                ((MidaToFieldSelectView)sectionView).Enabled = isAvailable;
        }

        public void OnTimeSet(global::Android.Widget.TimePicker view, int hourOfDay, int minute)
        {
            // The minute argument is multiplied by the picker's interval: with interval 5 a
            // reported 3 gives 15 minutes, while interval 1 passes minutes through. TimeSpan
            // normalises overflow, so 65 minutes would become 1:05.
            TimeSpan time = new TimeSpan(hourOfDay, minute * timePicker.MinutesInterval, 0);
            // Each case updates both the shown text and the record; the type was stored by
            // ShowTimePicker when the dialog opened.
            switch (currentTimePickerType)
            {
                case TransportationRegistrationTimePickerType.DeliveredClock:
                    deliveredClockSection.Value = TimeHelper.DisplayTimeFormat(time);
                    source.DeliveredClock = time;
                    break;
                case TransportationRegistrationTimePickerType.Latency:
                    latencySection.Value = TimeHelper.DisplayTimeFormatAsDouble(time);
                    source.Latency = time;
                    break;
                case TransportationRegistrationTimePickerType.PickUpClock:
                    pickUpClockSection.Value = TimeHelper.DisplayTimeFormat(time);
                    source.PickedUpClock = time;
                    break;
                case TransportationRegistrationTimePickerType.WorkingHours:
                    workingHoursSection.Value = TimeHelper.DisplayTimeFormatAsDouble(time);
                    source.WorkingHours = time;
                    break;
            }
        }

        /// <summary>
        /// With a context given, the ViewModel's context and notification type are set here; with
        /// None they are left as the caller set them. The chosen position is written to
        /// ContextAwareSelectedIndex, and id marks the currently selected row, -1 meaning none.
        /// </summary>
        protected void UniversalSelectPage(int id, GoodsRegistrationCollectionContext collectionContext = GoodsRegistrationCollectionContext.None, NotificationType notificationType = NotificationType.None, bool useProducts = false)
        {
            if (collectionContext != GoodsRegistrationCollectionContext.None)
            {
                ViewModel.CollectionContext = collectionContext;
                ViewModel.CurrentNotificationType = notificationType;
            }

            Action<int> resultCallback = (position) =>
            {
                ViewModel.ContextAwareSelectedIndex = position;
            };

            var searchTermCallback = new SearchTermCallback((searchTerm) =>
            {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            });

            var refreshCallback = new RefreshCallback(async () =>
            {
                var result = await ViewModel.RefreshContextAwareCollectionAsync();
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }
                return ViewModel.ContextAwareCollection;
            });

            IUpdateAll adapter;
            // Products get their own adapter; every other list uses the generic adapter with the
            // universal_select_cell layout.
            if (useProducts)
                adapter = new UniversalSelectProductsAdapter(Activity, ViewModel.ContextAwareCollection) { SelectedId = id };
            else
                adapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.universal_select_cell) { SelectedId = id };
            NavigationManager.ForwardToUniversalSelectPage(resultCallback, adapter, searchTermCallback, refreshCallback, null, ViewModel);
        }

        protected void ShowTimePicker(TimeSpan setTime, TransportationRegistrationTimePickerType type, int minutesInterval = 1)
        {
            currentTimePickerType = type;
            timePicker.MinutesInterval = minutesInterval;
            // TimeSpan.Hours drops whole days, so a duration of 25 hours opens the picker at 1
            // hour.
            timePicker.UpdateTime(setTime.Hours, setTime.Minutes);
            // The title is cleared on every open since the dialog is shared.
            timePicker.SetTitle(string.Empty);
            timePicker.Show();
        }

        /// <summary>
        /// Loads the work-hours ViewModel, creates an hours item from the follow-up data and opens
        /// the hour registration page; either failure ends progress, shows the error and stays on
        /// this page.
        /// </summary>
        private async void WorkhourRegistration(ProjectParam subsequentParam)
        
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            var viewModel = WorkHoursViewModel.Instance;

            //Get active Registration list
            var result = await viewModel.GetInitializeAsync();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            result = await viewModel.CreateWorkoutItemAsync(HoursRegistrationType.Hours, subsequentParam?.Date, subsequentParam.ProjectId, subsequentParam);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            // The back stack is cleared before going forward, and the hour page's static scroll
            // offset is reset so it opens at the top.
            NavigationManager.EraseBackStack(0);
            HourRegistrationPage.ScrollPosition = 0;
            NavigationManager.Forward(typeof(HourRegistrationPage));
        }

        /// <summary>
        /// Static, so the offset is shared by every instance and survives the page being recreated;
        /// Erase resets it.
        /// </summary>
        public static int ScrollPosition { get; set; }

        public void OnViewAttachedToWindow(View attachedView)
        {
            // Posted so the scroll runs after the attach callback returns rather than during it.
            attachedView.Post(() =>
            {
                attachedView.ScrollTo(0, ScrollPosition);
            });
        }

        public void OnViewDetachedFromWindow(View detachedView)
        {
            // Stores the current vertical offset each time the view detaches, to be restored on
            // the next attach.
            ScrollPosition = detachedView.ScrollY;
        }

        public static void Erase()
        {
            // Resets the saved offset so the next attach starts at the top.
            ScrollPosition = 0;
        }
    }
}
